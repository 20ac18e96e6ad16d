// - - - - - - - - - -
// Namespace Definition
// - - - - - - - - - -
namespace CALRIRIX.GeneralFunctionLibrary.Launcher
{
    // - - - - - -
    // Interfaces
    // - - - - - -

    #region IL2PluginConfig

    /// <summary>
    /// This interface must be implemented by all plugins that contain configuration options.
    /// The ConfigurationOptions property supplies the plugin's own configuration repository
    /// for the Launcher to configure.
    /// </summary>
    public interface IL2PluginConfig
    {
        /// <summary>
        /// Only a getter is exposed, so the plugin owns this repository and the launcher works
        /// through it.
        /// </summary>
        IL2LocalConfigRepositoryPluginHandle ConfigurationOptions { get; }
    }
    #endregion IL2PluginConfig
}
