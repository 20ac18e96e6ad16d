// - - - - - - - - - -
// Namespace Definition
// - - - - - - - - - -
namespace CALRIRIX.GeneralFunctionLibrary.Launcher
{
    //----------------------------------------------------------------//
    // Interface
    //----------------------------------------------------------------//
    public interface IL2LocalConfigRepositoryPluginHandle
    {
        /// <summary>
        /// Raised with the option name and its value, through the same delegate type as the
        /// launcher-side handle's event.
        /// </summary>
        event PluginConfigChangeEventDelegate ConfigChanged;

        /// <summary>
        /// Mirrors the launcher handle's InformPluginOfConfigChange, but carries the change toward
        /// the launcher.
        /// </summary>
        void InformLauncherOfConfigChange(string optionName, string newValue);
        void SubscribeToGlobalConfigOption(string optionName);
        /// <summary>
        /// This overload also takes a per-option callback with the same name-and-value shape as
        /// ConfigChanged.
        /// </summary>
        void SubscribeToGlobalConfigOption(string optionName, PluginConfigChangeEventDelegate optionChangedCallback);
        void AddConfigOption(string optionName, string optionValue);
        void AddConfigOption(string optionName, string optionValue, PluginConfigChangeEventDelegate optionChangedCallback);
        /// <summary>
        /// Options are looked up by name and returned as strings.
        /// </summary>
        string GetOption(string optionName);
    }
}
