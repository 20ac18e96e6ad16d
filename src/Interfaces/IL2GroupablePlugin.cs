using System.Windows.Forms;

// - - - - - - - - - -
// Namespace Definition
// - - - - - - - - - -
namespace CALRIRIX.GeneralFunctionLibrary.Interfaces
{
    // - - - - - -
    // Interfaces
    // - - - - - -

    #region IL2GroupablePlugin

    /// <summary>
    /// Plugins that want to support grouping should implement this interface
    /// </summary>
    public interface IL2GroupablePlugin: IL2ComponentType
    {
        /// <summary>
        /// Return a user control whose title bar will after any docking has occured
        /// </summary>
        UserControl GetControl();

        /// <summary>
        /// Returns true if the plugin is grouped
        /// </summary>
        bool Grouped { get; set; }
    
        /// <summary>
        /// Returns the string of params required for a subgroup to function
        /// </summary>
        string Params { get; }
    }
    #endregion IL2GroupablePlugin
}
