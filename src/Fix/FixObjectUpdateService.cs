using System;
using CALRIRIX.GeneralFunctionLibrary.Logger;


namespace CALRIRIX.GeneralFunctionLibrary.Fix
{
    /// <summary>
    /// FixObjectUpdateService is an api that listens for data on the wire and will call the ProcessMessage with a new object
    /// once a new one has been created.  We listen to 35=W(Fix Snapshot) and 35=X(Fix Incremental) and when we see one 
    /// of those messages we check to see if we have already created a new instance of the object "FixOject". 
    /// 
    /// FixObject gets the Message, and calls Process(message) to update itself.
    /// The returned update is then passed on through FireEvent.
    /// </summary>
    public class FixObjectUpdateService : FixMessageUpdateService
    {
        ///<summary>
        /// Creates the service and subscribes to the requester's updates
        /// </summary>
        protected FixObjectUpdateService(IFixMessageClassFactory factory, IFixMessageRequester requester) : base(factory)
        {
            // Subscribing here means updates can arrive before DoRequest is called; the handler
            // must cope with a partly derived instance.
            _requester = requester;
            _requester.OnFixUpdate += OnRequesterUpdate;
        }

        /// <summary>
        /// Here we request the data, after we've setup our listeners etc...
        /// Mainly to prevent double call
        /// </summary>
        public void DoRequest()
        {
            _requester.RequestData();
        }

        #region Class Fields

        private bool _disposed;
        private readonly Object _syncRoot = new Object();

        protected IFixObject _fixObject;
        protected IFixMessageRequester _requester;

        #endregion

        #region Dispose Support

        /// <summary>
        /// Garbage Collection Support
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_disposed) return;

            if (_requester != null)
            {
                // Cancel and unsubscribe before disposing the requester so no further update
                // reaches OnRequesterUpdate mid-teardown.
                _requester.CancelRequest();
                _requester.OnFixUpdate -= OnRequesterUpdate;
                _requester.Dispose();
                _requester = null;
            }

            // Same lock as OnRequesterUpdate, so the object is not disposed while Process is
            // running on it.
            lock (_syncRoot)
            {
                if (_fixObject != null)
                {
                    (_fixObject as IDisposable)?.Dispose();
                    _fixObject = null;
                }
            }
            base.Dispose(disposing);

            _disposed = true;
        }

        private void OnRequesterUpdate(object sender, EventArgs<FixMessage> e)
        {
            var msg = e.Value;
            // A null primary key means the message is ignored entirely: no instance is created and
            // no event fires.
            var pKey = _factory.GetPrimaryKey(msg);

            if (pKey != null)
            {
                IUpdate retVal;
                lock (_syncRoot)
                {
                    // Only the first keyed message creates the object; every later message updates
                    // that same instance whatever its key.
                    if (_fixObject == null) _fixObject = _factory.CreateInstance(msg);
                    retVal = _fixObject.Process(msg);
                }
                // Called outside the lock, so overrides may run concurrently with another message
                // being processed.
                PostProcessUpdate(msg);

                // A null update from Process means nothing changed, so no event is raised.
                if (retVal != null)
                {
                    if (Logger.Logger.IsDebugEnabled()) Logger.Logger.Log(LogLevel.Debug, "OnRequesterUpdate - Firing Event");
                    FireEvent(retVal);
                }
            }
        }

        protected virtual void PostProcessUpdate(FixMessage message)
        {
        }

        #endregion
    }
}
