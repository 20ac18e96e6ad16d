using System;

namespace CALRIRIX.GeneralFunctionLibrary.ToolbarManager
{
    /// <summary>
    /// A group of toolbar commands, held in ToolbarManager.CommandGroups under its Key. The owners
    /// of groups derive from it and call OnChanged when the content changes.
    /// </summary>
    public class CommandGroup
    {
        public string Key { get; set; }

        public event EventHandler Changed;

        protected void OnChanged()
        {
            Changed?.Invoke(this, EventArgs.Empty);
        }
    }
}
