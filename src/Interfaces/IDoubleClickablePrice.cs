using CALRIRIX.GeneralFunctionLibrary.Delegates;

namespace CALRIRIX.GeneralFunctionLibrary.Interfaces
{
    /// <summary>
    /// Implies that a control can emit IEDoubleClickPrice events
    /// </summary>
    public interface IDoubleClickablePrice
    {
        /// <summary>
        /// The event name differs from the delegate type OnDoubleClickedPriceControl, so
        /// implementers must match it exactly.
        /// </summary>
        event OnDoubleClickedPriceControl OnDoubleClickedControl;
    }
}
