/*
 * Checks the launcher's component registry, which is read from the launcher config file in the
 * working folder, and tests plug-in creation, instance tracking and instance limits. It also
 * covers the database location override read from that file and the data adapter helper.
 * TestPlugin is the type that the config's components create, and the types in the second
 * namespace carry the names the browser entry creates. The registry is one shared instance, so
 * tests that add instances clear them afterwards. The class belongs to the WorkingFolder
 * collection, so xUnit does not run it in parallel with other tests in that collection.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml;
using CALRIRIX.GeneralFunctionLibrary;
using CALRIRIX.GeneralFunctionLibrary.ComponentDatabase;
using CALRIRIX.GeneralFunctionLibrary.DatabaseUtils;
using CALRIRIX.GeneralFunctionLibrary.Launcher;
using log4net.Appender;
using log4net.Config;
using Xunit;

namespace GeneralFunctionLibrary.Tests
{
    /// <summary>
    /// A plug-in that the launcher config names.
    /// </summary>
    public class TestPlugin : IL2DotNetLauncherPlugin, IDisposable
    {
        public string UniqueID { get; set; }
        /// <summary>
        /// Stores the Parameters text as DataID; the test shows that the instances' string indexer
        /// finds an instance by this value.
        /// </summary>
        public PluginParameters PluginParam { set { DataID = value.Parameters; } }
        public string DataID { get; private set; }
        public bool RestoreLocationAfterShutdown { get { return false; } }
        public bool RestoreSizeAfterShutdown { get { return false; } }
        public Point Location { get { return Point.Empty; } }
        public bool RepositionAllowed { get { return true; } }
        /// <summary>
        /// Add and remove do nothing, so subscribers are never told of a close.
        /// </summary>
        public event EventHandler PluginClosed { add { } remove { } }
        public bool Disposed { get; private set; }

        /// <summary>
        /// Tests read this flag to see that removing or clearing an instance disposed the plug-in.
        /// </summary>
        public void Dispose()
        {
            Disposed = true;
        }
    }

    [Collection("WorkingFolder")]
    public class LauncherTests
    {
        public const string LauncherConfigFile = "L2DotNetLauncherConfigFile.xml";

        /// <summary>
        /// The cast fails if the entry's configured type is not TestPlugin or a type derived from
        /// it.
        /// </summary>
        private static TestPlugin Launch(ComponentEntry entry, string dataID)
        {
            var plugin = (TestPlugin)entry.createPlugin();
            plugin.PluginParam = new PluginParameters(dataID);
            return plugin;
        }

        [Fact]
        public void RegistryCreatesPluginsAndTracksTheirInstances()
        {
            ComponentEntryDB registry = ComponentEntryDB.Instance;
            ComponentEntry entry = registry["FULL"];
            // The registry holds exactly the four components in the config; an unknown id gives
            // null, not an exception.
            Assert.Equal(new[] { "BROWSER", "FULL", "NONE", "TWO" }, registry.Select(e => e.ID).OrderBy(id => id));
            Assert.Null(registry["MISSING"]);

            TestPlugin first = Launch(entry, "VOD.L");
            TestPlugin second = Launch(entry, "BARC.L");
            // Add returns the tracking entry, which carries the component id as Type and the given
            // text as LaunchDetails.
            ExecutingComponentEntry firstEntry = entry.Instances.Add("launch VOD.L", first);
            ExecutingComponentEntry secondEntry = entry.Instances.Add("launch BARC.L", second);

            Assert.Equal("FULL", firstEntry.Type);
            Assert.Equal("launch VOD.L", firstEntry.LaunchDetails);
            // An instance can be found by its data id or by its plug-in object, and the registry
            // finds it across all components.
            Assert.Same(secondEntry, entry.Instances["BARC.L"]);
            Assert.Same(firstEntry, entry.Instances[first]);
            Assert.Same(secondEntry, registry.FindExecutingComponent(second));
            Assert.Equal(new[] { firstEntry, secondEntry }, registry.GetAllExecutingComponents());

            // Removal disposes the plug-in, and removing the same entry a second time returns
            // false.
            Assert.True(entry.Instances.Remove(firstEntry));
            Assert.True(first.Disposed);
            Assert.False(entry.Instances.Remove(firstEntry));
            Assert.Null(registry.FindExecutingComponent(first));

            // A walk over the running instances is not broken by an instance added during it.
            foreach (ExecutingComponentEntry running in entry.Instances)
                entry.Instances.Add("launch HSBA.L", Launch(entry, "HSBA.L"));
            // One instance was running before the loop and one was added in its body, so the body
            // ran once.
            Assert.Equal(2, entry.Instances.Count);

            // Clearing disposes every remaining plug-in across all components.
            registry.ClearAllExecutingComponents();
            Assert.True(second.Disposed);
            Assert.Empty(registry.GetAllExecutingComponents());
            Assert.Null(entry.Instances["BARC.L"]);
        }

        [Fact]
        public void ComponentsAreReadWithTheirOptionalElementsOrDefaults()
        {
            ComponentEntry full = ComponentEntryDB.Instance["FULL"];
            // The config names the full path of the test assembly.
            Assert.Equal(typeof(TestPlugin).FullName, full.TypeName);
            Assert.Equal(typeof(TestPlugin).Assembly.Location, full.AssemblyName);
            Assert.Equal("FULL parameters", full.AdditionalParameters);
            Assert.Equal("Tests.ConfigTab", full.ConfigTab);
            // PassParamsToExisting stays as text; an entry without the optional elements reads
            // FALSE for it and an empty ConfigTab.
            Assert.Equal("TRUE", full.PassParamsToExisting);
            Assert.True(full.HasInstrumentAsParameters);
            Assert.True(full.IsSingleton);

            ComponentEntry plain = ComponentEntryDB.Instance["TWO"];
            Assert.Equal(string.Empty, plain.ConfigTab);
            Assert.Equal("FALSE", plain.PassParamsToExisting);
            Assert.False(plain.HasInstrumentAsParameters);
            Assert.False(plain.IsSingleton);
        }

        [Fact]
        public void MaximumInstancesLimitsTheInstances()
        {
            ComponentEntry unlimited = ComponentEntryDB.Instance["FULL"];
            ComponentEntry two = ComponentEntryDB.Instance["TWO"];
            ComponentEntry none = ComponentEntryDB.Instance["NONE"];
            try
            {
                // FULL has no instance limit, so all three instances are accepted.
                Assert.False(unlimited.HasInstanceLimit);
                for (int i = 0; i < 3; i++)
                    Assert.NotNull(unlimited.Instances.Add("", Launch(unlimited, "U" + i)));

                Assert.True(two.HasInstanceLimit);
                // TWO allows two instances: the third Add returns null instead of throwing, and
                // the count stays at two.
                Assert.Equal(2, two.OriginalMaxInstances);
                Assert.NotNull(two.Instances.Add("", Launch(two, "A")));
                Assert.NotNull(two.Instances.Add("", Launch(two, "B")));
                Assert.False(two.CanAddInstance);
                Assert.Null(two.Instances.Add("", Launch(two, "C")));
                Assert.Equal(2, two.Instances.Count);

                // NONE has a limit but no room, so even its first Add is refused.
                Assert.True(none.HasInstanceLimit);
                Assert.Null(none.Instances.Add("", Launch(none, "N")));
            }
            finally
            {
                // Runs even if an assertion fails, because the registry is shared with the other
                // tests.
                ComponentEntryDB.Instance.ClearAllExecutingComponents();
            }
        }

        [Fact]
        public void MaximumInstancesThatIsNotANumberThrows()
        {
            var doc = new XmlDocument();
            // MAXIMUMINSTANCES holds text that is not a number, which the constructor rejects.
            doc.LoadXml("<Component><ID>X</ID><TYPE>T</TYPE><ASSEMBLY>A.dll</ASSEMBLY><PARAMETERS/><MAXIMUMINSTANCES>many</MAXIMUMINSTANCES></Component>");

            Assert.Throws<ArgumentOutOfRangeException>(() => new ComponentEntry(doc.DocumentElement));
        }

        [Fact]
        public void BrowserEntryCreatesTheChromiumControlUnlessLdap()
        {
            ComponentEntry browser = ComponentEntryDB.Instance["BROWSER"];
            try
            {
                // The type created depends on the static IsLdap flag, which is reset in finally
                // because other tests share it.
                Assert.Equal("CALRIRIX.IECtrl.ChromiumControl", browser.createPlugin().GetType().FullName);
                ComponentEntry.IsLdap = true;
                Assert.Equal("CALRIRIX.IECtrl.IEForm", browser.createPlugin().GetType().FullName);
            }
            finally
            {
                ComponentEntry.IsLdap = false;
            }
        }

        [Fact]
        public void LoadAllAssembliesCompletes()
        {
            // Passes as long as loading the configured assemblies throws nothing.
            ComponentEntryDB.Instance.loadAllAssemblies();
        }

        [Fact]
        public void DatabaseLocationOverrideIsReadFromTheLauncherConfig()
        {
            // The config text is saved here and written back in finally, because the other tests
            // read this file.
            string launcherConfig = File.ReadAllText(LauncherConfigFile);
            var log = new MemoryAppender();
            // A memory appender on the helper assembly's log repository captures what the override
            // lookup logs.
            BasicConfigurator.Configure(log4net.LogManager.GetRepository(typeof(DatabaseHelperMethods).Assembly), log);
            try
            {
                File.WriteAllText(LauncherConfigFile, "<DotNetLauncher><Settings><DBRootDirectory>C:\\Data</DBRootDirectory></Settings></DotNetLauncher>");
                // A trailing backslash is added when missing and is not doubled when already
                // there.
                Assert.Equal("C:\\Data\\", DatabaseHelperMethods.RetrieveDBLocationOverride());

                File.WriteAllText(LauncherConfigFile, "<DotNetLauncher><Settings><DBRootDirectory>C:\\Data\\</DBRootDirectory></Settings></DotNetLauncher>");
                Assert.Equal("C:\\Data\\", DatabaseHelperMethods.RetrieveDBLocationOverride());

                File.WriteAllText(LauncherConfigFile, "<DotNetLauncher><Settings/></DotNetLauncher>");
                // Without a DBRootDirectory element the result is an empty string and nothing is
                // logged.
                Assert.Equal(string.Empty, DatabaseHelperMethods.RetrieveDBLocationOverride());
                Assert.Empty(log.PopAllEvents());

                File.Delete(LauncherConfigFile);
                // A missing file also gives an empty string, but logs the FileNotFoundException
                // with the message shown.
                Assert.Equal(string.Empty, DatabaseHelperMethods.RetrieveDBLocationOverride());
                Assert.Contains(log.PopAllEvents(), e => e.RenderedMessage == "Error Reading ConfigFile" && e.ExceptionObject is FileNotFoundException);
            }
            finally
            {
                log4net.LogManager.ResetConfiguration(typeof(DatabaseHelperMethods).Assembly);
                File.WriteAllText(LauncherConfigFile, launcherConfig);
            }
        }

        [Fact]
        public void DataAdapterWritesChangesBack()
        {
            // The database file is in the working folder, given by its full path.
            string connectionString = "Data Source=" + Path.GetFullPath("Adapter.s3db");
            using (DbConnection conn = DatabaseHelperMethods.GetDbConnection(connectionString))
            {
                conn.Open();
                using (DbCommand cmd = conn.CreateCommand())
                {
                    // Rebuilds the table on each run so the test starts from two known rows.
                    cmd.CommandText = "DROP TABLE IF EXISTS Items; CREATE TABLE Items (Id INTEGER PRIMARY KEY, Name TEXT);"
                        + " INSERT INTO Items VALUES (1, 'one'); INSERT INTO Items VALUES (2, 'two');";
                    cmd.ExecuteNonQuery();
                }
            }

            // Maps the adapter's default table name to Items, so Fill names the DataTable Items.
            DbDataAdapter adapter = DatabaseHelperMethods.GetDbAdapter("SELECT Id, Name FROM Items", connectionString,
                new System.Data.Common.DataTableMapping("Table", "Items"));
            // AddWithKey brings in the Id primary key, so Rows.Find can look rows up by it.
            adapter.MissingSchemaAction = MissingSchemaAction.AddWithKey;
            var data = new DataSet();
            adapter.Fill(data);
            DataTable items = data.Tables["Items"];
            items.Rows.Find(1L)["Name"] = "uno";
            items.Rows.Find(2L).Delete();
            items.Rows.Add(3L, "three");
            // Update writes back the edit, the deletion and the insert; reading again gives 1=uno
            // and 3=three, and row 2 is gone.
            adapter.Update(data, "Items");

            using (DbConnection conn = DatabaseHelperMethods.GetDbConnection(connectionString))
            {
                conn.Open();
                using (DbCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = "SELECT Id || '=' || Name FROM Items ORDER BY Id";
                    using (DbDataReader reader = cmd.ExecuteReader())
                    {
                        Assert.True(reader.Read());
                        Assert.Equal("1=uno", reader.GetString(0));
                        Assert.True(reader.Read());
                        Assert.Equal("3=three", reader.GetString(0));
                        Assert.False(reader.Read());
                    }
                }
            }
        }
    }
}

namespace CALRIRIX.IECtrl
{
    /// <summary>
    /// The browser plug-in's two types, as its assembly holds them.
    /// </summary>
    public class IEForm : global::GeneralFunctionLibrary.Tests.TestPlugin
    {
    }

    /// <summary>
    /// Created by the browser entry while IsLdap is false.
    /// </summary>
    public class ChromiumControl : global::GeneralFunctionLibrary.Tests.TestPlugin
    {
    }
}
