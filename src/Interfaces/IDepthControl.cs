// - - - - - - - - - -
// Namespace Definition
// - - - - - - - - - -
namespace CALRIRIX.GeneralFunctionLibrary.Interfaces
{
    // - - - - - -
    // Interfaces
    // - - - - - -

    #region IDepthControl

    /// <summary>
    /// The contract that all depth controls follow.
    /// </summary>
    public interface IDepthControl: IDoubleClickablePrice
    {
        /// <summary>
        /// CanAggregate is a capability flag, and setting Aggregated is only meaningful when it is
        /// true.
        /// </summary>
        bool CanAggregate { get; }
        bool Aggregated { get; set; }
    }

    #endregion IDepthControl
}
