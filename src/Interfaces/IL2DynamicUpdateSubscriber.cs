using System;

// - - - - - - - - - -
// Namespace Definition
// - - - - - - - - - -
namespace CALRIRIX.GeneralFunctionLibrary.Interfaces
{
    /// <summary>
    /// Subscribing an Object of Type IL2DynamicUpdatePublisher will allow your class to be known when the InstrumentVersionChanged method is triggered
    /// </summary>
    public interface IL2DynamicUpdateSubscriber
    {
        /// <summary>
        /// This takes no arguments, so a subscriber has to fetch the new instrument state itself.
        /// </summary>
        void OnInstrumentVersionChanged();
    }
}
