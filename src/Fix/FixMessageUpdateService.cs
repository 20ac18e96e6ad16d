/*
 * Delivers updates to UpdateEvent subscribers on a pool thread through an EventSerializer, so
 * handlers run in order and not on the caller's thread. Subclasses override ProcessFixMessge to
 * build an IUpdate, whose base returns null, and pass it to FireEvent; the FinalUpdate hook then
 * runs on the calling thread. Dispose releases the owned factory and drops the subscribers and the
 * serializer.
 */
using System;
using CALRIRIX.GeneralFunctionLibrary.Delegates;
using CALRIRIX.GeneralFunctionLibrary.Logger;

namespace CALRIRIX.GeneralFunctionLibrary.Fix
{
    using System.Diagnostics.Contracts;

    public class FixMessageUpdateService : IDisposable
    {
        protected readonly object _eventPadlock = new object();
        protected readonly object _factoryLock = new object();
        protected IFixMessageClassFactory _factory;
        private bool _disposed;
        private SingleParamDelegate<IUpdate> _updateEventDelegate;
        private EventSerializer _eventFirer = new EventSerializer();

        /// <summary>
        /// Creates a new instance of a FixMessageService
        /// </summary>
        /// <param name="factory"></param>
        public FixMessageUpdateService(IFixMessageClassFactory factory)
        {
            lock(_factoryLock)
            {
                _factory = factory;
            }
        }

        #region IDisposable Members

        //Implement IDisposable.
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Runs once; _disposed is set even when disposing is false, though only the true path
        /// releases anything.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed) return;

            if (disposing)
            {
                lock(_factoryLock)
                {
                    if (_factory != null)
                    {
                        _factory.Dispose();
                        _factory = null;
                    }
                }
                
                lock(_eventPadlock)
                {
                    // The delegate is cleared in the same lock as the serializer, so FireEvent
                    // after disposal sees a null handler and never uses the null serializer.
                    _updateEventDelegate = null;

                    if (_eventFirer != null)
                    {
                        _eventFirer.Stop();
                        _eventFirer = null;
                    }
                }
            }
            _disposed = true;
        }

        #endregion

        #region FixMessageUpdateEvents

        public event SingleParamDelegate<IUpdate> UpdateEvent
        {
            add
            {
                lock(_eventPadlock)
                {
                    _updateEventDelegate += value;
                }
            }
            remove
            {
                lock(_eventPadlock)
                {
                    // Removing from an empty list would leave it null anyway; the check just skips
                    // the work.
                    if(_updateEventDelegate != null)
                        _updateEventDelegate -= value;
                }
            }
        }

        protected void FireEvent(IUpdate update)
        {
            SingleParamDelegate<IUpdate> handler;
            EventSerializer eventFirer;

						// The subscriber list is captured at fire time; later changes do not
						// affect this update. The serializer is taken with it, so a dispose meanwhile
						// leaves both set or both null.
						lock(_eventPadlock) { handler = _updateEventDelegate; eventFirer = _eventFirer; }

            if(handler != null)
            {
                // The closure holds this update and the captured subscribers. The serializer sees
                // it as one target, so if subscriber two of three throws, subscriber three is
                // skipped for this update.
                EventSerializerDelegate d = delegate()
                      {
                              Delegate[] invocationList = handler.GetInvocationList();
                              foreach (SingleParamDelegate<IUpdate> m in invocationList)
                              {
                                      m(update);
                              }
                      };
                eventFirer.AddMessage(d);
            }
            else
            {
                if (Logger.Logger.IsDebugEnabled())
                    Logger.Logger.Log(LogLevel.Debug, "FixMessageService::FireEvent - handler is null.");
            }
            // Runs whether or not anyone subscribed, and may run before the queued handlers do.
            FinalUpdate(update);
        }

				public virtual void FinalUpdate(IUpdate update) {}

        #endregion

        public virtual IUpdate ProcessFixMessge(FixMessage message)
        {
            return null;
        }
    }
}
