using System.Reflection;
using System.Windows.Forms;

// - - - - - - - - - -
// Namespace Definition
// - - - - - - - - - -
namespace CALRIRIX.GeneralFunctionLibrary.Launcher
{
    // - - - - - -
    // Delegates
    // - - - - - -
    public delegate void ConfigWindowClosedDelegate();

    // - - - - - -
    // Interfaces
    // - - - - - -

    #region IL2ConfigurationPlugin

    /// <summary>
    /// This interface is implemented by the configuration plugin. It is what the launcher
    /// will ultimately call to configure the plugin. 
    /// </summary>
    public interface IL2ConfigurationPlugin
    {
        #region Methods

        /// <summary>
        /// The tab is supplied as an Assembly plus a location string rather than as a control
        /// instance.
        /// </summary>
        void AddTab(Assembly tabName, string tabLocation);

        /// <summary>
        /// Option values travel as strings, so each receiver parses them into its own types.
        /// </summary>
        void SetOption(string optionName, string optionValue);
        #endregion

        #region Events

        /// <summary>
        /// Raised with an option name and its new value whenever a hosted tab reports a change.
        /// </summary>
        event PluginConfigChangeEventDelegate PluginConfigChanged;
        event ConfigWindowClosedDelegate PluginClosed;

        #endregion Events
    }

    #endregion IL2ConfigurationPlugin
}
