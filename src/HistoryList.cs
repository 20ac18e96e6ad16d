using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace CALRIRIX.GeneralFunctionLibrary
{
    /// <summary>
    /// Most recently used list keyed by HistoryItem.Key; pinned items always enumerate before
    /// unpinned ones.
    /// </summary>
    public sealed class HistoryList : IEnumerable<HistoryItem>
    {
        private int _maxSize;
        private readonly List<HistoryItem> _pinnedItems = new List<HistoryItem>();
        private readonly List<HistoryItem> _unpinnedItems = new List<HistoryItem>();

        // synchronizer
        private object _syncRoot = new object();

        // constructor
        public HistoryList(int max_size)
        {
            // No range check; with zero or less, each new Add keeps dropping the oldest unpinned
            // item.
            _maxSize = max_size;
        }

        public object SyncRoot
        {
            [SuppressMessage("Microsoft.Security", "CA2106:SecureAsserts", Justification = "no demand for a getter")]
            get
            {
                return _syncRoot;
            }

            // Replacing the lock object while another caller holds the old one lets both proceed,
            // so swap it before sharing the list.
            [SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes", Justification = "external locking mechanism for api consumers needs to be replaceable")]
            set
            {
                _syncRoot = value;
            }
        }

        // events
        public event System.EventHandler Changed;

        // pinning methods
        public void Add(HistoryItem newItem)
        {
            // check if the item already exists in pinned items
            var index = _pinnedItems.FindIndex(item => item.Key == newItem.Key);
            // The incoming item replaces the stored one with the same key, so newer data wins.
            if (index >= 0)
            {
                // move the item to the top of the list
                _pinnedItems.RemoveAt(index);
                _pinnedItems.Insert(0, newItem);
                // fire events
                if (Changed != null) Changed(this, System.EventArgs.Empty);
                return;
            }
            // check if the item already exists in unpinned items
            index = _unpinnedItems.FindIndex(item => item.Key == newItem.Key);
            if (index >= 0)
            {
                // move the item to the top of the list
                _unpinnedItems.RemoveAt(index);
                _unpinnedItems.Insert(0, newItem);
                // fire events
                if (Changed != null) Changed(this, System.EventArgs.Empty);
                return;
            }
            // insert the item and make sure the total size isn't too big
            _unpinnedItems.Insert(0, newItem);
            // Pinned items count toward the limit but are never trimmed; with 3 pinned and MaxSize
            // 5, only 2 unpinned survive, and with more pinned than MaxSize the new item itself is
            // removed.
            if (Count > _maxSize)
                _unpinnedItems.RemoveAt(_unpinnedItems.Count - 1);
            // fire events
            if (Changed != null) Changed(this, System.EventArgs.Empty);
        }

        /// <summary>
        /// Pinning an already pinned key leaves the pinned entry as it is.
        /// </summary>
        public void Pin(HistoryItem pinItem)
        {
            // see if the item is already in the unpinned items list
            var index = _unpinnedItems.FindIndex(item => item.Key == pinItem.Key);
            if (index >= 0)
            {
                // remove the item from the list
                _unpinnedItems.RemoveAt(index);
            }
            // add the item in the proper location
            if (!IsPinned(pinItem))
                _pinnedItems.Add(pinItem);

            // fire events
            if (Changed != null) Changed(this, System.EventArgs.Empty);
        }

        /// <summary>
        /// Puts the item at the top of unpinned even when the key was not pinned, replacing an
        /// unpinned entry with the same key, and does not trim to MaxSize.
        /// </summary>
        public void Unpin(HistoryItem pinItem)
        {
            // see if the item is already in the pinned items list
            var index = _pinnedItems.FindIndex(item => item.Key == pinItem.Key);
            if (index >= 0)
            {
                // remove the item from the list
                _pinnedItems.RemoveAt(index);
            }
            // add the item in the proper location
            _unpinnedItems.RemoveAll(item => item.Key == pinItem.Key);
            _unpinnedItems.Insert(0, pinItem);

            // fire events
            if (Changed != null) Changed(this, System.EventArgs.Empty);
        }

        public void TogglePin(HistoryItem pinItem)
        {
            // see if the item is already in the pinned items list
            var index = _pinnedItems.FindIndex(item => item.Key == pinItem.Key);
            if (index >= 0)
            {
                Unpin(pinItem);
            }
            else
            {
                Pin(pinItem);
            }
        }

        public bool IsPinned(HistoryItem pinItem)
        {
            return _pinnedItems.FindIndex(item => item.Key == pinItem.Key) >= 0;
        }

        // properties
        public int Count
        {
            get { return _pinnedItems.Count + _unpinnedItems.Count; }
        }

        public int PinnedCount => _pinnedItems.Count;

        public int UnpinnedCount => _unpinnedItems.Count;

        /// <summary>
        /// Lowering MaxSize trims nothing until the next new Add, which removes at most one item.
        /// </summary>
        public int MaxSize
        {
            get
            {
                return _maxSize;
            }
            set
            {
                _maxSize = value;
            }
        }

        /// <summary>
        /// Not synchronized; enumerating while another thread modifies the lists throws, so callers
        /// should lock SyncRoot.
        /// </summary>
        public IEnumerator<HistoryItem> GetEnumerator()
        {
            // enumerate pinned items
            foreach (var item in _pinnedItems)
            {
                yield return item;
            }
            // enumerate unpinned items
            foreach (var item in _unpinnedItems)
            {
                yield return item;
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            // enumerate pinned items
            foreach (var item in _pinnedItems)
            {
                yield return item;
            }
            // enumerate unpinned items
            foreach (var item in _unpinnedItems)
            {
                yield return item;
            }
        }
    }
}
