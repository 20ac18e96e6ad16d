#region

using System;
using System.Windows.Forms;
using CALRIRIX.GeneralFunctionLibrary.Logger;

#endregion

namespace CALRIRIX.GeneralFunctionLibrary.Fix {
    /// <summary>
    /// This class tracks FIX message requests and notifies client classes
    /// of matching messages received from the respective requester.
    /// </summary>
    public class FixObjectCollectionUpdateService : FixMessageUpdateService {
        #region Protected Members

        private bool _disposed;

        /// <summary>
        /// A collection of FIX objects
        /// that need process incoming FIX messages.
        /// </summary>
        protected readonly FixObjectCollection _upperCaseCache = new FixObjectCollection();

        /// <summary>
        /// A collection of FIX objects
        /// that need process incoming FIX messages.
        /// </summary>
        protected readonly FixObjectCollection _fixObjects = new FixObjectCollection();

        /// <summary>
        /// The requester that can provide FIX messages 
        /// to the client application.
        /// </summary>
        protected IFixMessageRequester _requester;

        #region  Construction, Destruction, Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="factory">Instance of a
        /// factory to create FIX objects.</param>
        /// <param name="req">Class that requests FIX messages</param>
        protected FixObjectCollectionUpdateService(IFixMessageClassFactory factory, IFixMessageRequester req)
            : base(factory) {
            try {
                _requester = req;
                // Handlers are attached before RequestData so messages delivered during the
                // request are not missed. If they arrive inside RequestData, the virtual
                // OnRequesterUpdate runs before a derived constructor body.
                _requester.OnFixUpdate += OnRequesterUpdate;
                _requester.OnDownloadComplete += _OnDownloadComplete;
                _requester.RequestData();
            } catch (Exception ex) {
                // Failures are logged and swallowed, so the instance can exist without a working
                // requester.
                Logger.Logger.Log(LogLevel.Error, "FixObjectCollectionUpdateService error: " + ex);
            }
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~FixObjectCollectionUpdateService() {
            Dispose(false);
        }

        #endregion


        #endregion

        #region Get/Set Acessors

        /// <summary>
        /// Indicates the download of the entire, initial master file is complete.
        /// </summary>
        public virtual bool DownloadComplete
        {
            get
            {
                return _requester.DownloadComplete;
            }
        }

        #endregion

        #region Methods

        #region Public Methods


        /// <summary>
        /// This event is for the download complete,
        /// if a client needs to be notified.
        /// </summary>
        public event MethodInvoker OnDownloadComplete;

        private bool _firedDownloadComplete;

        /// <summary>
        /// Fire the download complete event, if it hasn't already been fired.
        /// 
        /// Fire it only once.
        /// </summary>
        protected void FireDownloadComplete() {
            // fire download complete only once
            if (!_firedDownloadComplete && OnDownloadComplete != null) {
                // The flag is set before invoking, so a handler that calls back here doesn't fire
                // twice. With no subscriber, the flag stays false and a later call can still fire.
                _firedDownloadComplete = true;
                OnDownloadComplete();
            }
        }

        /// <summary>
        /// Provides the requester, if needed...
        /// </summary>
        public void _OnDownloadComplete() {
            // The requester's signal goes through the once-only flag like any other.
            FireDownloadComplete();
        }

        /// <summary>
        /// Provides a fully populated instance of the 
        /// collection.
        /// </summary>
        public object GetCollection() {
            // This is the live collection, not a copy. Readers should lock on it, as this class
            // does when changing it.
            return _fixObjects;
        }

        #endregion

        #region Protected and Private Methods

        /// <summary>
        /// Method meant for the derived class to process the item.
        /// </summary>
        /// <param name="theObject"></param>
        protected virtual void AddItem(IFixObject theObject) {
        }

        /// <summary>
        /// Allows a derived class to inject any FIX message in the collection
        /// </summary>
        /// <param name="message">an instance of a fix message</param>
        protected void InjectMessage(FixMessage message) {
            // Injected messages take the same path as requester messages.
            OnRequesterUpdate(this, new EventArgs<FixMessage>(message));
        }

        /// <summary>
        /// Method to allow derived classes to process the obj and event,
        /// after <paramref name="exchangeName"></paramref>, <paramref name="instrumentName"></paramref> have been processed.
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="exchangeName"></param>
        /// <param name="instrumentName"></param>
        /// <param name="factoryString"></param>
        /// <param name="instrumentFields"></param>
        /// <returns></returns>
        protected virtual IUpdate privateProcessNode(IFixObject obj, string exchangeName, string instrumentName,
            string factoryString,
            string instrumentFields) {
            return null;
        }

        /// <summary>
        /// Method meant for the derived class to process the item.
        /// </summary>
        /// <param name="theObject"></param>
        protected virtual void RemoveItem(IFixObject theObject) {
        }

        /// <summary>
        /// Method meant for the derived class to process the item.
        /// </summary>
        /// <param name="theObject"></param>
        protected virtual void UpdateItem(IFixObject theObject) {
        }

        #endregion

        /// <summary>
        /// Implementation of dispose.
        /// 
        /// Derived classes may choose to override this
        /// method to implement their own dispose functionality.
        /// </summary>
        /// <param name="disposing">Is the object disposing</param>
        protected override void Dispose(bool disposing) {
            // Repeat calls do nothing.
            if (_disposed)
                return;

            // The finalizer passes false and touches no other managed object, which may already
            // be finalized.
            if (disposing && _fixObjects != null) {
                lock (_fixObjects) {
                    _fixObjects.Clear();
                }
            }

            if (disposing && _requester != null) {
                // Unsubscribe before cancelling, so no further message or signal reaches this
                // object while it is torn down.
                _requester.OnFixUpdate -= OnRequesterUpdate;
                _requester.OnDownloadComplete -= _OnDownloadComplete;
                _requester.CancelRequest();
                _requester.Dispose();
                _requester = null;
            }

            base.Dispose(disposing);

            _disposed = true;
        }


        /// <summary>
        /// This method is called whenever the requester object
        /// receives the desired FIX messages.
        /// </summary>
        protected virtual void OnRequesterUpdate(object sender, EventArgs<FixMessage> e) {
            FixMessage message = e.Value;

            IFixMessageClassFactory fac;
            // Take the factory into a local under its lock so the whole message uses one factory
            // even if it is swapped meanwhile. With no factory, the message is dropped.
            lock (_factoryLock) {
                fac = _factory;
            }
            if (fac != null) {
                string primaryKey = fac.GetPrimaryKey(message);
                // Messages with no primary key are never kept in the collection. They go to
                // ProcessFixMessge below instead.
                if (!string.IsNullOrEmpty(primaryKey)) {
                    IUpdate resultUpdate = null;

                    IFixObject fixObj;
                    bool isNewObject = false;
                    // Lookup and creation share one lock, so two threads can't create two objects
                    // for the same key.
                    lock (_fixObjects) {
                        if (!_fixObjects.TryGetValue(primaryKey, out fixObj)) {
                            // if our business object doesn't exist, then
                            // create our business object and initialize it
                            fixObj = fac.CreateInstance(message);
                            if (fixObj != null) {
                                _fixObjects.Add(primaryKey, fixObj);

                                // Also index the new object by its upper-case key, so "abc1" is
                                // reachable as "ABC1". A key already in upper case needs no second
                                // entry, and the first object to claim an upper-case key keeps it.
                                var upper = primaryKey.ToUpper();
                                if (string.Compare(primaryKey, upper) != 0)
                                {
                                    if (!_upperCaseCache.ContainsKey(upper))
                                    {
                                        _upperCaseCache.Add(upper, fixObj);
                                    }
                                }
                                // Marks the object as newly created. This skips ForceReinsert and
                                // picks AddItem over UpdateItem below.
                                isNewObject = true;
                            }
                        }
                    }

                    if (fixObj != null) {
                        // Validation runs outside the lock. A rejected message raises no event and
                        // calls no derived hook.
                        if (!fac.ValidateUpdateMessage(message, fixObj)) {
                            // A new object whose first message is rejected is not kept, so the
                            // next message for the key creates it and reaches AddItem.
                            if (isNewObject) {
                                RemoveKey(primaryKey, fixObj);
                            }
                            return;
                        }
                        if (!isNewObject) {
                            // For an existing object, the factory may produce an extra message. It
                            // is processed recursively before the current one.
                            var newMessage = fac.ForceReinsert(message, fixObj);
                            if (newMessage != null) {
                                OnRequesterUpdate(this, new EventArgs<FixMessage>(newMessage));
                            }
                        }
                        resultUpdate = fixObj.Process(message);
                        // A final update removes the key from the collection, so a later message
                        // with that key creates a fresh object.
                        if (resultUpdate != null && resultUpdate.FinalObject()) {
                            RemoveKey(primaryKey, fixObj);
                            RemoveItem(fixObj);
                        }
                        else if (isNewObject) {
                            AddItem(fixObj);
                        }
                        else {
                            UpdateItem(fixObj);
                        }
                    }

                    if (resultUpdate != null) {
                        // Subscribers hear of the update only after the derived hook has run.
                        FireEvent(resultUpdate);
                    }
                }
                else {
                    IUpdate result = ProcessFixMessge(message);
                    if (result != null) {
                        FireEvent(result);
                    }
                }
            }
        }

        /// <summary>
        /// Takes the key out of the collection, and out of the upper-case index where this object
        /// holds its upper-case form.
        /// </summary>
        private void RemoveKey(string primaryKey, IFixObject fixObj) {
            lock (_fixObjects) {
                _fixObjects.Remove(primaryKey);
                IFixObject indexed;
                var upper = primaryKey.ToUpper();
                if (_upperCaseCache.TryGetValue(upper, out indexed) && indexed == fixObj) {
                    _upperCaseCache.Remove(upper);
                }
            }
        }

        #endregion
    }
}
