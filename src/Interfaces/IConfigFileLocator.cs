// - - - - - - - - - -
// Namespace Definition
// - - - - - - - - - -
namespace CALRIRIX.GeneralFunctionLibrary.Interfaces
{
    // - - - - - -
    // Interfaces
    // - - - - - -

    #region IConfigFileLocator

    /// <summary>
    /// Define a contract to get the location of the IEControl configuration file. The specific
    /// implementation that can be constructed with this interface is the ConfigFileLocator in
    /// the GeneralFunctionLibrary.
    /// </summary>
    public interface IConfigFileLocator
    {
        // Get the path to the exchange configuration file (for IECentral).
        string GetIEControlConfigPath(string environment);
    }

    #endregion IConfigFileLocator
}
