/*
 * Tracks one operation that a producer finishes once and a consumer awaits. SetOperationResult
 * stores an exception, or in the subclass a value, swaps the status atomically, signals the wait
 * handle and then invokes the callback with this object. GetOperationResult blocks on the handle
 * while the status is pending, then rethrows the stored exception or returns the stored value.
 */
using System;
using System.Threading;
using CALRIRIX.GeneralFunctionLibrary.Logger;

namespace CALRIRIX.GeneralFunctionLibrary.Generics
{
    public class AsyncResult : IAsyncResult
    {
        /// <summary>
        /// Status codes held in _asyncResultStatus; any nonzero value means finished, and which one
        /// it is decides what CompletedSynchronously returns.
        /// </summary>
        private const int OperationPending = 0;
        private const int OperationCompletedSynchronously = 1;
        private const int OperationCompletedAsynchronously = 2;

        private readonly object _asyncWaitHandleLock = new object();

        private readonly AsyncCallback _asyncCallback;
        private readonly object _asyncState;

        /// <summary>
        /// Starts unsignaled so that a waiter blocks until SetOperationResult sets it.
        /// </summary>
        private volatile ManualResetEvent _asyncWaitHandle = new ManualResetEvent(false);
        private int _asyncResultStatus;
        private Exception _exception;

        public AsyncResult(AsyncCallback asyncCallback, object state)
        {
            _asyncCallback = asyncCallback;
            _asyncState = state;
            _asyncResultStatus = OperationPending;
        }

        public object AsyncState
        {
            get { return _asyncState; }
        }
        
        public WaitHandle AsyncWaitHandle
        {
            get { return _asyncWaitHandle; }
        }
        
        public bool CompletedSynchronously
        {
            get { return (Thread.VolatileRead(ref _asyncResultStatus) == OperationCompletedSynchronously); }
        }

        public bool IsCompleted
        {
            get { return (Thread.VolatileRead(ref _asyncResultStatus) != OperationPending); }
        }
        
        public void SetOperationResult(Exception exception, bool completedSynchronously)
        {
            // A second call throws here, before it can touch the first result.
            if (IsCompleted)
                throw new InvalidOperationException("The result of the operation can only be set once.");
            // store the result
            _exception = exception;
            // Exchange writes the new status and returns the old one in one atomic step, so a
            // second call that got past the IsCompleted check still sees 1 or 2 here and throws
            // below.
            int previousOperationStatus =
                Interlocked.Exchange(ref _asyncResultStatus,
                    completedSynchronously
                        ? OperationCompletedSynchronously
                        : OperationCompletedAsynchronously);
            Logger.Logger.LogDebug($"previousOperationStatus {previousOperationStatus}, new _asyncResultStatus {_asyncResultStatus}");

            if (previousOperationStatus != OperationPending)
                throw new InvalidOperationException("The result of the operation can only be set once.");

            // if the user has called GetOperationResult, get them out
            _asyncWaitHandle?.Set();

            // call the asynchronous call back method
            _asyncCallback?.Invoke(this);
        }

        public void GetOperationResult()
        {

            // wait for call to complete and close the wait handle
            Logger.Logger.LogDebug("GetOperationResult()");
            // Lets only one waiter at a time reach WaitOne and Close; a later caller finds
            // IsCompleted true and skips the handle.
            lock (_asyncWaitHandleLock)
            {
                if (!IsCompleted)
                {
                    Logger.Logger.LogDebug("AsyncWaitHandle.WaitOne() Start");
                    AsyncWaitHandle.WaitOne();
                    Logger.Logger.LogDebug("AsyncWaitHandle.WaitOne() End");
                    AsyncWaitHandle.Close();
                }
                
            }

            // rethrow exception
            if (_exception != null) throw _exception;
        }
    }

    public class AsyncResult<T> : AsyncResult
    {
        private T _result;

        public AsyncResult(AsyncCallback asyncCallback, object state) : base(asyncCallback, state) { }

        /// <summary>
        /// Stores the value before the base call, so it is in place before the handle is signaled
        /// and the callback runs; the base call records a null exception.
        /// </summary>
        public void SetOperationResult(T result, bool completedSynchronously)
        {
            if (IsCompleted)
                throw new InvalidOperationException("The result of the operation can only be set once.");
            _result = result;
            SetOperationResult(null, completedSynchronously);
        }

        /// <summary>
        /// Hides the base method, so a call through a base-typed reference returns no value and can
        /// only rethrow.
        /// </summary>
        public new T GetOperationResult()
        {
            base.GetOperationResult();
            return _result;
        }

    }
}
