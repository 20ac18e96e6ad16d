using System;
using System.Drawing;

// - - - - - - - - - -
// Namespace Definition
// - - - - - - - - - -
namespace CALRIRIX.GeneralFunctionLibrary.Launcher
{
    // - - - - - -
    // Interfaces
    // - - - - - -

    #region IL2DotNetLauncherPlugin

    /// <summary>
    /// This is the core interface of the launcher. Every component must implement
    /// this interface.
    /// </summary>
    public interface IL2DotNetLauncherPlugin
    {
        #region Properties

        /// <summary>
        /// An identifier for the Unique start of a L2 Launcher Plugin
        /// </summary>
        string UniqueID { get; set; }

        /// <summary>
        /// Passes plugin parameters
        /// </summary>
        PluginParameters PluginParam { set; }

        /// <summary>
        /// Gets the data identifier
        /// </summary>
        string DataID { get; }

        /// <summary>
        /// Returns true if the location should be restored when a shutdown occurs
        /// </summary>
        bool RestoreLocationAfterShutdown { get; }

        /// <summary>
        /// Returns true if the size should be restored when a shutdown occurs
        /// </summary>
        bool RestoreSizeAfterShutdown { get; }

        /// <summary>
        /// Returns the location where the plugin is docked when the application started
        /// </summary>
        Point Location { get; }

        /// <summary>
        /// Returns true if the plugin is allowed to be repositioned
        /// </summary>
        bool RepositionAllowed { get; }

        #endregion Properties

        #region Events

        /// <summary>
        /// This is the plain EventHandler, unlike the parameterless ConfigWindowClosedDelegate of
        /// the configuration plugin.
        /// </summary>
        event EventHandler PluginClosed;

        #endregion Events
    }
    #endregion IL2DotNetLauncherPlugin
}
