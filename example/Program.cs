using System;
using System.Drawing;
using CALRIRIX.GeneralFunctionLibrary;
using CALRIRIX.GeneralFunctionLibrary.ComponentDatabase;
using CALRIRIX.GeneralFunctionLibrary.Launcher;

namespace CALRIRIX.GeneralFunctionLibrary.Example
{
    /// <summary>
    /// A small plug-in, created by the component registry from this program's own assembly.
    /// </summary>
    public class ExamplePlugin : IL2DotNetLauncherPlugin
    {
        public string UniqueID { get; set; }
        public PluginParameters PluginParam { set { DataID = value.Parameters; } }
        public string DataID { get; private set; }
        public bool RestoreLocationAfterShutdown { get { return false; } }
        public bool RestoreSizeAfterShutdown { get { return false; } }
        public Point Location { get { return Point.Empty; } }
        public bool RepositionAllowed { get { return true; } }
        public event EventHandler PluginClosed { add { } remove { } }
    }

    /// <summary>
    /// Does with the library what a launcher does: reads the launcher config, creates a plug-in,
    /// records it as running and keeps an option in the user's config store.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            // The library leaves logging to its host.
            log4net.Config.BasicConfigurator.Configure();

            ComponentEntry entry = ComponentEntryDB.Instance["EXAMPLE_PLUGIN"];
            IL2DotNetLauncherPlugin plugin = entry.createPlugin();
            plugin.PluginParam = new PluginParameters(entry.AdditionalParameters);
            ExecutingComponentEntry running = entry.Instances.Add(entry.AdditionalParameters, plugin);
            Console.WriteLine("Created plug-in {0} for component {1} (data '{2}'), {3} of {4} allowed instances running",
                plugin.GetType().FullName, running.Type, plugin.DataID, entry.Instances.Count, entry.MaxInstances);

            ConfigDatabase.ConfigDatabase.Instance.ConfigDBSetOption("Example", "LastPlugin", plugin.GetType().Name);
            Console.WriteLine("Option Example.LastPlugin read back: {0}",
                ConfigDatabase.ConfigDatabase.Instance.ConfigDBGetOption("Example", "LastPlugin"));
        }
    }
}
