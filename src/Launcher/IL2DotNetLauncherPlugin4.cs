// - - - - - - - - - -
// Namespace Definition
// - - - - - - - - - -
namespace CALRIRIX.GeneralFunctionLibrary.Launcher
{
    /// <summary>
    /// Adds saving of the plugin layout.
    /// </summary>
    public interface IL2DotNetLauncherPlugin4 : IL2DotNetLauncherPlugin
    {
        /// <summary>
        /// Saves the layout of the plugin.
        /// </summary>
        void SaveLayout();
    }
}
