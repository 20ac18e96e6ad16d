// - - - - - - - - - -
// Namespace Definition
// - - - - - - - - - -

namespace CALRIRIX.GeneralFunctionLibrary.Interfaces
{
    // - - - - - -
    // Interfaces
    // - - - - - -

    #region IL2GroupablePluginCtrl

    /// <summary>
    /// Plugins that want to support grouping should implement this interface
    /// </summary>
    public interface IL2GroupablePluginCtrl: IL2ComponentType
    {
        /// <summary>
        /// Set this before swapping menus with SetGroupedContextMenu or RestoreOriginalContextMenu.
        /// </summary>
        bool    Grouped { get; set; }
        string  Title   { get; }
        
        void    SetGroupedContextMenu();
        void    RestoreOriginalContextMenu();
        
        /// <summary>
        /// PParams exposes the parameters the control was created with.
        /// </summary>
        PluginParameters PParams { get; }
    }
    #endregion IL2GroupablePluginCtrl
}
