using CALRIRIX.GeneralFunctionLibrary.Delegates;

namespace CALRIRIX.GeneralFunctionLibrary.ToolbarManager
{
    /// <summary>
    /// Holds the command groups of the toolbars and tells of groups added, removed and changed,
    /// each by its key.
    /// </summary>
    public static class ToolbarManager
    {
        private static readonly CommandGroupCollection _commandGroups = new CommandGroupCollection();

        public static CommandGroupCollection CommandGroups
        {
            get { return _commandGroups; }
        }

        public static event StringDelegate GroupAdded;
        public static event StringDelegate GroupRemoved;
        public static event StringDelegate GroupChanged;

        internal static void RegisterGroupEvents(CommandGroup group)
        {
            group.Changed += (sender, e) => GroupChanged?.Invoke(group.Key);
        }

        internal static void FireGroupAddedEvent(string key)
        {
            GroupAdded?.Invoke(key);
        }

        internal static void FireGroupRemovedEvent(string key)
        {
            GroupRemoved?.Invoke(key);
        }
    }
}
