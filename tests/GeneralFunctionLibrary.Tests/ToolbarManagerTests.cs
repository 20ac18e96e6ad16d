/*
 * Checks that the toolbar manager's shared command group collection raises the static GroupAdded,
 * GroupChanged and GroupRemoved events with the group's key. The events cover adding, a change a
 * group reports itself, removal by key and clearing. The collection and the events are static, so
 * the test empties the collection first and unsubscribes in finally.
 */
using System;
using System.Collections.Generic;
using CALRIRIX.GeneralFunctionLibrary.Delegates;
using CALRIRIX.GeneralFunctionLibrary.ToolbarManager;
using Xunit;
using Manager = CALRIRIX.GeneralFunctionLibrary.ToolbarManager.ToolbarManager;

namespace GeneralFunctionLibrary.Tests
{
    public class ToolbarManagerTests
    {
        /// <summary>
        /// Exposes the protected OnChanged so the test can make a group report a change.
        /// </summary>
        private sealed class Group : CommandGroup
        {
            public void Change()
            {
                OnChanged();
            }
        }

        [Fact]
        public void CommandGroupsTellOfAddedChangedAndRemovedGroups()
        {
            CommandGroupCollection groups = Manager.CommandGroups;
            groups.Clear();
            var events = new List<string>();
            StringDelegate added = key => events.Add("added " + key);
            StringDelegate removed = key => events.Add("removed " + key);
            StringDelegate changed = key => events.Add("changed " + key);
            Manager.GroupAdded += added;
            Manager.GroupRemoved += removed;
            Manager.GroupChanged += changed;
            try
            {
                var orders = new Group();
                var charts = new Group();
                groups.Add("Orders", orders);
                groups.Add(new KeyValuePair<string, CommandGroup>("Charts", charts));
                // Adding a group sets its Key to the key it was added under.
                Assert.Equal("Orders", orders.Key);

                // A duplicate key throws and leaves the first group in place.
                Assert.Throws<ArgumentException>(() => groups.Add("Orders", new Group()));
                Assert.Same(orders, groups["Orders"]);
                bool containsSame = groups.Contains(new KeyValuePair<string, CommandGroup>("Orders", orders));
                // A different group under the same key does not count as contained.
                bool containsOther = groups.Contains(new KeyValuePair<string, CommandGroup>("Orders", new Group()));
                Assert.True(containsSame);
                Assert.False(containsOther);

                orders.Change();
                Assert.True(groups.Remove("Orders"));
                Assert.False(groups.Remove("Orders"));
                groups.Clear();

                // Clear raises a removed event for each remaining group, and the second Remove of
                // Orders raised nothing.
                Assert.Equal(new[] { "added Orders", "added Charts", "changed Orders", "removed Orders", "removed Charts" }, events);
                Assert.Empty(groups);
            }
            finally
            {
                Manager.GroupAdded -= added;
                Manager.GroupRemoved -= removed;
                Manager.GroupChanged -= changed;
            }
        }
    }
}
