// - - - - - - - - - -
// Namespace Definition
// - - - - - - - - - -
namespace CALRIRIX.GeneralFunctionLibrary.Launcher
{
    /// <summary>
    /// 
    /// This interface was created to add support when launching a plugin to also
    /// including persistant object data to the startup.
    /// 
    /// </summary>
    public interface IL2DotNetLauncherPlugin2 : IL2DotNetLauncherPlugin
    {
        /// <summary>
        /// Creates all of the plugin parameters for the plugin to use. (This should 
        /// be done for a new creation of a plugin.)
        /// </summary>
        PluginParameters CreatePluginParams(object obj, string additionalParameters);

        /// <summary>
        /// Gets the persistance object data
        /// </summary>
        string PersistantObjectData { get; }

        /// <summary>
        /// Updates a previously created PluginParameters instance with a new object
        /// </summary>
        void UpdateParams(object obj);
    }
}
