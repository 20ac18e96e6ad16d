/*
 * Keeps command groups by string key behind the IDictionary interface, wrapping a private
 * Dictionary and reporting changes to the static ToolbarManager. Adding goes through the single
 * Add(string, CommandGroup) path, which rejects duplicate keys, writes the key onto the group and
 * notifies ToolbarManager. Removal and Clear both go through Remove(string), so each successful
 * removal raises the removed event. Lookups and enumeration pass straight to the inner dictionary.
 */
using System;
using System.Collections.Generic;
using CALRIRIX.GeneralFunctionLibrary.Logger;

namespace CALRIRIX.GeneralFunctionLibrary.ToolbarManager
{
    public sealed class CommandGroupCollection:IDictionary<string,CommandGroup>
    {
        private readonly Dictionary<string,CommandGroup> _commandGroups=new Dictionary<string, CommandGroup>();

        /// <summary>
        /// Internal, so instances can only be created from within this assembly.
        /// </summary>
        internal CommandGroupCollection()
        { }
        public void Add(string key, CommandGroup group)
        {
            // A duplicate key is logged and throws before anything changes, so the existing group
            // keeps its key and no event fires.
            if (_commandGroups.ContainsKey(key))
            {
                var errorMessage = "Group with key '" + key + "' already exists in ToolbarManager";
                Logger.Logger.Log(LogLevel.Error, errorMessage);
                throw new ArgumentException(errorMessage);
            }
            _commandGroups.Add(key,group);

            // Set after insertion so the group carries the key it is filed under.
            group.Key = key; 

            ToolbarManager.RegisterGroupEvents(group);
            
            // Runs after the group is stored and handed to RegisterGroupEvents, so a handler can
            // already look the group up by this key.
            ToolbarManager.FireGroupAddedEvent(key);
        }

        public bool ContainsKey(string key)
        {
            return _commandGroups.ContainsKey(key);
        }
        /// <summary>
        /// Keys
        /// </summary>
        public ICollection<string> Keys
        {
            // Returns the inner dictionary's live key collection, so it reflects later adds and
            // removes.
            get { return _commandGroups.Keys; }
        }

        /// <summary>
        /// for removing a group
        /// </summary>
        public bool  Remove(string key)
        {
            bool retValue= _commandGroups.Remove(key);

            // Fires only when a group was actually removed; a missing key just returns false.
            if (retValue) ToolbarManager.FireGroupRemovedEvent(key);

            return retValue;
        }

        
        /// <summary>
        /// TryGetValue
        /// </summary>
        public bool TryGetValue(string key, out CommandGroup value)
        {
            return _commandGroups.TryGetValue(key,out value);
        }
       /// <summary>
       /// Values
       /// </summary>
        public ICollection<CommandGroup> Values
        {
            get { return _commandGroups.Values; }
        }
        /// <summary>
        /// indexator
        /// </summary>
        public CommandGroup this[string key]
        {
            get { return _commandGroups[key]; }
            set { throw new Exception("The method or operation is not implemented.");} 
        }

        public void Add(KeyValuePair<string, CommandGroup> item)
        {
            // Routes through Add(string, CommandGroup) so pair-based adds get the same duplicate
            // check, key assignment and events.
            Add(item.Key, item.Value);
        }
        
        public void Clear()
        {
           //we use this extra dictionary to loop though as we can't get a new enumerator when one already exists
            var _copy=new Dictionary<string,CommandGroup>(_commandGroups); 

            // Each key goes through Remove, so one removed event fires per group.
            foreach (var key in _copy.Keys)
            {
                Remove(key);
            }
        }

        public bool Contains(KeyValuePair<string, CommandGroup> item)
        {
            CommandGroup group;
            if (!_commandGroups.TryGetValue(item.Key, out group)) return false;

            // Compares by reference, so a distinct group instance under the same key counts as not
            // contained.
            return (object)group == (object)item.Value;
        }

        public void CopyTo(KeyValuePair<string, CommandGroup>[] array, int arrayIndex)
        {
            throw new Exception("The method or operation is not implemented.");
        }
        public int Count
        {
            get { return _commandGroups.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; } 
        }

        public bool Remove(KeyValuePair<string, CommandGroup> item)
        {
            // Removes by key alone; unlike Contains, the pair's value is not checked.
            return Remove(item.Key);
        }

        public IEnumerator<KeyValuePair<string, CommandGroup>> GetEnumerator()
        {
            return _commandGroups.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _commandGroups.GetEnumerator();
        }
    }


}
