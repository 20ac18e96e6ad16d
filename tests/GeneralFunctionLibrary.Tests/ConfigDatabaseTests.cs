/*
 * Drives the cached ConfigDatabase and the uncached ConfigDatabaseLegacy against the same user
 * database, covering options per namespace, window layouts, toolbar layouts and the streaming
 * figure lists. Both stores read one table per option namespace, so a value written through one
 * reads back through the other. Some tests alter those tables directly through Store.GetConnection
 * to make reads and writes fail. Each test uses its own namespace or clears layouts first, because
 * the singleton store keeps data from earlier tests.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Drawing;
using System.Transactions;
using CALRIRIX.GeneralFunctionLibrary.ConfigDatabase;
using CALRIRIX.GeneralFunctionLibrary.Layout;
using CALRIRIX.GeneralFunctionLibrary.StreamingFigures;
using Xunit;

namespace GeneralFunctionLibrary.Tests
{
    /// <summary>
    /// xUnit never runs tests of one collection in parallel, which these tests need because they
    /// share one database.
    /// </summary>
    [Collection("WorkingFolder")]
    public class ConfigDatabaseTests
    {
        private static ConfigDatabase Store
        {
            get { return ConfigDatabase.Instance; }
        }

        [Fact]
        public void OptionsAreSetUpdatedReadListedAndRemoved()
        {
            Assert.True(Store.ConfigDBSetOption("OptionsJob", "Colour", "red"));
            Assert.True(Store.ConfigDBSetOption("OptionsJob", "Size", "10"));
            // Setting an existing option again also returns true and replaces the value instead of
            // adding a name; the list below still has two names.
            Assert.True(Store.ConfigDBSetOption("OptionsJob", "Colour", "blue"));

            Assert.Equal("blue", Store.ConfigDBGetOption("OptionsJob", "Colour"));
            // The legacy store reads the same table, so it sees the value the cached store wrote.
            Assert.Equal("blue", ConfigDatabaseLegacy.Instance.ConfigDBGetOption("OptionsJob", "Colour"));
            // Names come back in the order first set: updating Colour did not move it after Size.
            Assert.Equal(new[] { "Colour", "Size" }, Store.ConfigDBGetAllOptions("OptionsJob"));

            Store.ConfigDBRemoveOption("OptionsJob", "Colour");
            Assert.Null(Store.ConfigDBGetOption("OptionsJob", "Colour"));
            Assert.Equal("10", Store.ConfigDBGetOption("OptionsJob", "Size"));

            // Removing all options of a namespace leaves reads returning null and the name list
            // empty rather than null.
            Store.ConfigDBRemoveAllOptions("OptionsJob");
            Assert.Null(Store.ConfigDBGetOption("OptionsJob", "Size"));
            Assert.Empty(Store.ConfigDBGetAllOptions("OptionsJob"));
        }

        [Fact]
        public void NamespaceNeverSetReadsNull()
        {
            // A namespace never written reads as null and an empty list instead of throwing.
            Assert.Null(Store.ConfigDBGetOption("NeverSet", "Anything"));
            Assert.Empty(Store.ConfigDBGetAllOptions("NeverSet"));
        }

        [Fact]
        public void ReadThatFailsIsNotCached()
        {
            // Written through the legacy store, which has no cache, so the cached store has not
            // seen this value yet.
            Assert.True(ConfigDatabaseLegacy.Instance.ConfigDBSetOption("ReadFails", "Colour", "red"));
            RenameTable("ReadFails", "ReadFailsAway");
            // With the table renamed away the read fails and yields null; had that null been
            // cached, the read after the rename back would still give null.
            Assert.Null(Store.ConfigDBGetOption("ReadFails", "Colour"));
            RenameTable("ReadFailsAway", "ReadFails");

            Assert.Equal("red", Store.ConfigDBGetOption("ReadFails", "Colour"));
        }

        private static void RenameTable(string from, string to)
        {
            using (SQLiteConnection conn = Store.GetConnection())
            using (SQLiteCommand cmd = conn.CreateCommand())
            {
                // The table names are joined into the SQL text, which holds only for plain
                // identifiers such as these fixed test names.
                cmd.CommandText = "ALTER TABLE " + from + " RENAME TO " + to;
                cmd.ExecuteNonQuery();
            }
        }

        [Fact]
        public void CacheKeepsNamespaceAndOptionApart()
        {
            Assert.True(Store.ConfigDBSetOption("CacheAb", "c", "value"));

            // Namespace and option joined would both read CacheAbc; the null here shows the cache
            // key keeps the two parts apart.
            Assert.Null(Store.ConfigDBGetOption("CacheA", "bc"));
            Assert.Equal("value", Store.ConfigDBGetOption("CacheAb", "c"));
        }

        [Fact]
        public void FailedWriteIsNotCached()
        {
            // A table with a third column refuses the two-value insert, and the aborted inner
            // transaction aborts the call's own.
            using (SQLiteConnection conn = Store.GetConnection())
            using (SQLiteCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = "CREATE TABLE IF NOT EXISTS ThreeColumns (OptionName TEXT PRIMARY KEY, Value TEXT, Extra TEXT)";
                cmd.ExecuteNonQuery();
            }

            // ThrowsAny accepts TransactionException or any type derived from it.
            Assert.ThrowsAny<TransactionException>(() => Store.ConfigDBSetOption("ThreeColumns", "Name", "value"));

            // Null shows that the value reached neither the table nor the cache.
            Assert.Null(Store.ConfigDBGetOption("ThreeColumns", "Name"));
        }

        /// <summary>
        /// One main-window node and one on-top node with parameters, reused by the layout tests.
        /// </summary>
        private static readonly LayoutNode[] Nodes =
        {
            new LayoutNode("MAIN_WINDOW", false, "main", new Rectangle(10, 20, 1024, 768)),
            new LayoutNode("Depth", true, "VOD.L", new Rectangle(30, 40, 200, 500)),
        };

        /// <summary>
        /// Compares four properties pairwise in list order, so the stored node order matters as
        /// well as the values.
        /// </summary>
        private static void AssertLayout(IList<LayoutNode> expected, IList<LayoutNode> actual)
        {
            Assert.Equal(expected.Count, actual.Count);
            for (int i = 0; i < expected.Count; i++)
            {
                Assert.Equal(expected[i].WindowName, actual[i].WindowName);
                Assert.Equal(expected[i].OnTop, actual[i].OnTop);
                Assert.Equal(expected[i].Parameters, actual[i].Parameters);
                Assert.Equal(expected[i].Bounds, actual[i].Bounds);
            }
        }

        [Fact]
        public void LayoutsAreSavedReadListedAndDeleted()
        {
            // Layouts outlive each test, so every layout test starts from none.
            Store.DeleteAllLayouts();
            Store.UpdateLayout("Trading", Nodes);
            Store.UpdateLayout("Charts", new[] { Nodes[1] });

            AssertLayout(Nodes, Store.GetLayoutNodes("Trading"));
            // Layout names come back in the order the layouts were saved.
            Assert.Equal(new[] { "Trading", "Charts" }, Store.GetLayoutNames());

            // Deleting one layout leaves the other untouched, and a deleted layout reads as an
            // empty list.
            Store.DeleteLayout("Trading");
            Assert.Empty(Store.GetLayoutNodes("Trading"));
            Assert.Equal(new[] { "Charts" }, Store.GetLayoutNames());

            Store.DeleteAllLayouts();
            Assert.Empty(Store.GetLayoutNames());
        }

        [Fact]
        public void LayoutsSavedBeforeAndAfterTheDefaultMainWindowReadBackAsSaved()
        {
            Store.DeleteAllLayouts();
            Store.UpdateLayout("Before", new[] { Nodes[1] });
            // The default layout is saved between two others so the reads check layouts on both
            // sides of it.
            Store.UpdateLayout(LayoutNode.DEFAULT_LAYOUT_NAME, Nodes);
            Store.UpdateLayout("After", new[] { Nodes[1] });

            AssertLayout(new[] { Nodes[1] }, Store.GetLayoutNodes("Before"));
            AssertLayout(Nodes, Store.GetLayoutNodes(LayoutNode.DEFAULT_LAYOUT_NAME));
            AssertLayout(new[] { Nodes[1] }, Store.GetLayoutNodes("After"));
        }

        [Fact]
        public void ResavingTheDefaultLayoutKeepsTheOrderOtherLayoutsAreReadWith()
        {
            var tallMainWindow = new LayoutNode("MAIN_WINDOW", false, "main", new Rectangle(0, 0, 600, 800));
            // Runs the same sequence through each store's UpdateLayout, while the reads always use
            // the cached store.
            foreach (Action<string, IEnumerable<LayoutNode>> updateLayout in new Action<string, IEnumerable<LayoutNode>>[] { Store.UpdateLayout, ConfigDatabaseLegacy.Instance.UpdateLayout })
            {
                Store.DeleteAllLayouts();
                // Stored as Width 800 and Height 600, which reads as width-height order.
                updateLayout(LayoutNode.DEFAULT_LAYOUT_NAME, new[] { tallMainWindow });
                updateLayout("Other", new[] { Nodes[1] });
                // Resaving the default layout, now with a 1024 by 768 main window, must not change
                // how Other reads back.
                updateLayout(LayoutNode.DEFAULT_LAYOUT_NAME, Nodes);

                AssertLayout(new[] { Nodes[1] }, Store.GetLayoutNodes("Other"));
                AssertLayout(Nodes, Store.GetLayoutNodes(LayoutNode.DEFAULT_LAYOUT_NAME));
            }
        }

        [Fact]
        public void ToolbarLayoutsAreSavedAndReadBack()
        {
            Store.UpdateMainUIToolbarLayout("Trading", new[]
            {
                new MainUIToolbarData { Name = "Orders", Visible = true, Location = new Point(0, 25) },
                new MainUIToolbarData { Name = "Charts", Visible = false, Location = new Point(300, 0) },
            });
            // A second update of the same layout replaces its whole toolbar set: Charts is gone
            // and Orders holds the new values.
            Store.UpdateMainUIToolbarLayout("Trading", new[]
            {
                new MainUIToolbarData { Name = "Orders", Visible = false, Location = new Point(5, 50) },
            });

            IList<MainUIToolbarData> toolbars = Store.GetMainUIToolbarLayout("Trading");

            MainUIToolbarData toolbar = Assert.Single(toolbars);
            Assert.Equal("Orders", toolbar.Name);
            Assert.False(toolbar.Visible);
            Assert.Equal(new Point(5, 50), toolbar.Location);
            // A layout with no toolbars saved reads as an empty list.
            Assert.Empty(Store.GetMainUIToolbarLayout("Unknown"));
        }

        [Fact]
        public void LegacyStoreKeepsOptionsAndLayoutsWithoutACache()
        {
            ConfigDatabaseLegacy legacy = ConfigDatabaseLegacy.Instance;
            Assert.True(legacy.ConfigDBSetOption("LegacyJob", "Colour", "red"));
            // Setting again through the legacy store also returns true and keeps Colour as its
            // only name.
            Assert.True(legacy.ConfigDBSetOption("LegacyJob", "Colour", "green"));
            Assert.Equal("green", legacy.ConfigDBGetOption("LegacyJob", "Colour"));
            Assert.Equal(new[] { "Colour" }, legacy.ConfigDBGetAllOptions("LegacyJob"));

            // No cache: a change made through the other store is read at once.
            Assert.True(Store.ConfigDBSetOption("LegacyJob", "Colour", "blue"));
            Assert.Equal("blue", legacy.ConfigDBGetOption("LegacyJob", "Colour"));

            legacy.ConfigDBRemoveOption("LegacyJob", "Colour");
            Assert.Null(legacy.ConfigDBGetOption("LegacyJob", "Colour"));
            legacy.ConfigDBRemoveAllOptions("LegacyJob");
            Assert.Empty(legacy.ConfigDBGetAllOptions("LegacyJob"));

            // Layouts and toolbars saved through the legacy store read back through it with the
            // same values.
            legacy.UpdateLayout("LegacyLayout", Nodes);
            AssertLayout(Nodes, legacy.GetLayoutNodes("LegacyLayout"));
            Assert.Contains("LegacyLayout", legacy.GetLayoutNames());
            legacy.DeleteLayout("LegacyLayout");
            Assert.Empty(legacy.GetLayoutNodes("LegacyLayout"));

            legacy.UpdateMainUIToolbarLayout("LegacyLayout", new[] { new MainUIToolbarData { Name = "Orders", Visible = true, Location = new Point(1, 2) } });
            MainUIToolbarData toolbar = Assert.Single(legacy.GetMainUIToolbarLayout("LegacyLayout"));
            Assert.Equal("Orders", toolbar.Name);
            Assert.True(toolbar.Visible);
            Assert.Equal(new Point(1, 2), toolbar.Location);
        }

        [Fact]
        public void StreamingFiguresAreSavedReplacedAndReadApart()
        {
            // A new repository instance reaches the same config database through the singleton.
            IStreamingFiguresRepository repository = new StreamingFiguresRepository();

            repository.SaveDefaultStreamingFigures(new[] { "Cash", "Equity", "Margin" });
            repository.SavePhysicalStreamingFigures(new[] { "PnL" });
            Assert.Equal(new[] { "Cash", "Equity", "Margin" }, repository.GetDefautStreamingFigures());
            Assert.Equal(new[] { "PnL" }, repository.GetPhysicalStreamingFigures());

            // Resaving the default list stores it in the new order and leaves the physical list as
            // it was.
            repository.SaveDefaultStreamingFigures(new[] { "Margin", "Cash" });
            Assert.Equal(new[] { "Margin", "Cash" }, repository.GetDefautStreamingFigures());
            Assert.Equal(new[] { "PnL" }, repository.GetPhysicalStreamingFigures());

            // An empty list clears the table instead of being ignored.
            repository.SavePhysicalStreamingFigures(new string[0]);
            Assert.Empty(repository.GetPhysicalStreamingFigures());
        }
    }
}
