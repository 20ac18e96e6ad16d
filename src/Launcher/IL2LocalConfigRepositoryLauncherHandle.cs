/*
 * Declares the launcher-side handle to a plugin's configuration repository: ConfigChanged events
 * with a name and value, a call to pass a change to the plugin, and an enumeration of every stored
 * entry as key/value pairs.
 */
using System.Collections.Generic;

// - - - - - - - - - -
// Namespace Definition
// - - - - - - - - - -
namespace CALRIRIX.GeneralFunctionLibrary.Launcher
{
    //----------------------------------------------------------------//
    // Interface
    //----------------------------------------------------------------//
    public interface IL2LocalConfigRepositoryLauncherHandle
    {
        event PluginConfigChangeEventDelegate ConfigChanged;

        void InformPluginOfConfigChange(string optionName, string newValue);
        IEnumerable<KeyValuePair<string, string>> GetAllEntries();
    }
}
