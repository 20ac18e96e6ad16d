/*
 * Callback shape for config change events: option name, then option value, both strings.
 */
namespace CALRIRIX.GeneralFunctionLibrary.Launcher
{
    public delegate void PluginConfigChangeEventDelegate(string configOptionName, string configOptionValue);
}
