// - - - - - - - - - -
// Namespace Definition
// - - - - - - - - - -
namespace CALRIRIX.GeneralFunctionLibrary.Launcher
{
    /// <summary>
    /// Adds saving and restoring of the toolbar layout.
    /// </summary>
    public interface IL2DotNetLauncherPlugin3 : IL2DotNetLauncherPlugin
    {
        /// <summary>
        ///  called when the application is being closed. This is the appropriate
        /// location to save the toolbar layout into a string properpty that the
        /// Launcher can obtain via a reflection call
        /// </summary>
        void SaveToolbarLayout(string layoutName);

        /// <summary>
        /// called by the Launcher to restore a toolbar to the layout described by 
        /// the string property
        /// </summary>
        void LoadToolbarLayout(string layoutName);

        /// <summary>
        /// Unlike SaveToolbarLayout, this receives no layout name.
        /// </summary>
        void     OnApplicationShutdown();
    }
}
