// - - - - - - - - - -
// Namespace Definition
// - - - - - - - - - -
namespace CALRIRIX.GeneralFunctionLibrary.Launcher
{
    // - - - - - - -
    // Interface
    // - - - - - - -

    #region IL2ConfigurationTab

    /// <summary>
    /// This interface is implemented by every tab that the configuration plugin will call. It
    /// is a means to change every tab and set the options.
    /// </summary>
    public interface IL2ConfigurationTab
    {
        #region Methods

        /// <summary>
        /// Called once per option, and the name is matched by the tab itself, so unknown names must
        /// be tolerated.
        /// </summary>
        void SetOption(string optionName, string optionValue);

        #endregion Methods

        #region Properties

        /// <summary>
        /// This is the caption the configuration plugin shows for the tab.
        /// </summary>
        string TabText { get; }

        #endregion Properties

        #region Events

        event PluginConfigChangeEventDelegate TabConfigChanged;

        #endregion Events
    }

    #endregion IL2ConfigurationTab
}
