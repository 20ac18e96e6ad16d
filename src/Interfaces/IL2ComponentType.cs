// - - - - - - - - - -
// Namespace Definition
// - - - - - - - - - -
namespace CALRIRIX.GeneralFunctionLibrary.Interfaces
{
    // - - - - - -
    // Interfaces
    // - - - - - -

    #region IL2ComponentType

    /// <summary>
    /// This interface flags a given type as a type that contains the reference to its
    /// own component type. The setter should be used to the supply the serial name of 
    /// a component. The getter should be user to retrieve that same value. 
    /// </summary>
    public interface IL2ComponentType
    {
        // Supply a serial name for a component. 
        string ComponentType { get; set; }
    }
    #endregion IL2ComponentType
}
