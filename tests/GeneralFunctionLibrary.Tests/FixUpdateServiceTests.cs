/*
 * Runs the FIX update services with test versions of the requester, factory, object and update,
 * then checks the order of the add, update and remove callbacks, the updates that reach
 * subscribers, and what disposal does. The test requester raises OnFixUpdate synchronously inside
 * Send, so the callbacks can be checked right after the sends. Subscriber updates arrive on
 * another thread and are awaited through Subscriber. The factory keys each message by tag 55 and
 * refuses 35=X, and the test update marks 35=F as the final object, which the collection service
 * turns into a removal.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using CALRIRIX.GeneralFunctionLibrary;
using CALRIRIX.GeneralFunctionLibrary.Fix;
using Xunit;

namespace GeneralFunctionLibrary.Tests
{
    /// <summary>
    /// The callers' side of the FIX update services: a requester, a factory, the objects and their
    /// updates. Messages are keyed by tag 55; 35=F ends an object; 35=X is not valid as an update.
    /// </summary>
    public class FixUpdateServiceTests
    {
        /// <summary>
        /// Tag 55 is the primary key of every test object.
        /// </summary>
        private static readonly FixTag Symbol = (FixTag)55;

        /// <summary>
        /// Sets tag 35 and, when a key is given, tag 55; a message without tag 55 has no primary
        /// key.
        /// </summary>
        private static FixMessage Message(string msgType, string symbol = null)
        {
            var message = new FixMessage();
            message[FixTag.MsgType] = msgType;
            if (symbol != null) message[Symbol] = symbol;
            return message;
        }

        /// <summary>
        /// Counts requests, cancels and disposals so the tests can see when the services make these
        /// calls; Send and Complete raise their events on the caller's thread.
        /// </summary>
        private sealed class Requester : IFixMessageRequester
        {
            public int Requests, Cancels, Disposals;
            public event EventHandler<EventArgs<FixMessage>> OnFixUpdate;
            public event MethodInvoker OnDownloadComplete;
            public void RequestData() { Requests++; }
            public void CancelRequest() { Cancels++; }
            public bool DownloadComplete { get; set; }
            public void Dispose() { Disposals++; }
            public void Send(FixMessage message) { OnFixUpdate?.Invoke(this, new EventArgs<FixMessage>(message)); }
            public void Complete() { DownloadComplete = true; OnDownloadComplete?.Invoke(); }
        }

        private sealed class Update : IUpdate
        {
            public readonly TestObject Source;
            public readonly string MsgType;
            public Update(TestObject source, string msgType) { Source = source; MsgType = msgType; }
            /// <summary>
            /// Merge always refuses to combine, and Clone returns the same instance.
            /// </summary>
            public bool Merge(IUpdate update) { return false; }
            public IUpdate Clone() { return this; }
            public UpdateType TypeID() { return UpdateType.Fix; }
            public void MakeFinalObject() { }
            public bool SupportFinalObject() { return true; }
            /// <summary>
            /// Only a 35=F message marks the final object.
            /// </summary>
            public bool FinalObject() { return MsgType == "F"; }
        }

        private sealed class TestObject : IFixObject
        {
            public readonly string Key;
            public readonly List<string> Processed = new List<string>();
            public TestObject(string key) { Key = key; }
            public IUpdate Process(FixMessage message)
            {
                Processed.Add(message[FixTag.MsgType]);
                return new Update(this, message[FixTag.MsgType]);
            }
        }

        private sealed class Factory : IFixMessageClassFactory
        {
            public int Disposals;
            /// <summary>
            /// TryGet returns false for a missing tag, so an unkeyed message gets a null key and
            /// goes to ProcessFixMessge.
            /// </summary>
            public string GetPrimaryKey(FixMessage message) { string key; return message.TryGet(Symbol, out key) ? key : null; }
            public IFixObject CreateInstance(FixMessage message) { return new TestObject(message[Symbol]); }
            /// <summary>
            /// 35=X is refused whether or not an object already exists for the key; the tests show
            /// that a refused message creates nothing, and gives no callback and no subscriber
            /// update.
            /// </summary>
            public bool ValidateUpdateMessage(FixMessage message, IFixObject fixObject) { return message[FixTag.MsgType] != "X"; }
            public FixMessage ForceReinsert(FixMessage message, IFixObject fixObject) { return null; }
            public void Dispose() { Disposals++; }
        }

        /// <summary>
        /// Records each callback and each unkeyed message as text so that the order can be
        /// compared, and exposes the upper-case cache and the Dispose(false) path.
        /// </summary>
        private sealed class CollectionService : FixObjectCollectionUpdateService
        {
            public readonly List<string> Calls = new List<string>();
            public CollectionService(Factory factory, Requester requester) : base(factory, requester) { }
            /// <summary>
            /// The service's cache keyed by upper-case key, which a test compares with the main
            /// collection.
            /// </summary>
            public FixObjectCollection UpperCaseCache { get { return _upperCaseCache; } }
            /// <summary>
            /// Dispose(false) is the path a finalizer takes.
            /// </summary>
            public void DisposeAsTheFinalizerDoes() { Dispose(false); }
            protected override void AddItem(IFixObject theObject) { Calls.Add("add " + ((TestObject)theObject).Key); }
            protected override void UpdateItem(IFixObject theObject) { Calls.Add("update " + ((TestObject)theObject).Key); }
            protected override void RemoveItem(IFixObject theObject) { Calls.Add("remove " + ((TestObject)theObject).Key); }
            public override IUpdate ProcessFixMessge(FixMessage message) { Calls.Add("unkeyed " + message[FixTag.MsgType]); return null; }
        }

        /// <summary>
        /// Exposes the one object the service holds and records each message given to
        /// PostProcessUpdate.
        /// </summary>
        private sealed class SingleObjectService : FixObjectUpdateService
        {
            public readonly List<string> PostProcessed = new List<string>();
            public SingleObjectService(Factory factory, Requester requester) : base(factory, requester) { }
            public TestObject Object { get { return (TestObject)_fixObject; } }
            protected override void PostProcessUpdate(FixMessage message) { PostProcessed.Add(message[FixTag.MsgType]); }
        }

        /// <summary>
        /// Collects the updates that subscribers are given, with the threads they are given on.
        /// </summary>
        private sealed class Subscriber
        {
            /// <summary>
            /// Guarded by its own monitor, which also carries the signal from OnUpdate to WaitFor.
            /// </summary>
            private readonly List<Update> _updates = new List<Update>();
            /// <summary>
            /// Written under the same lock, and read by a test only after WaitFor has returned.
            /// </summary>
            public readonly List<int> Threads = new List<int>();

            public void OnUpdate(IUpdate update)
            {
                lock (_updates)
                {
                    _updates.Add((Update)update);
                    Threads.Add(Thread.CurrentThread.ManagedThreadId);
                    // Wakes any WaitFor so it can check the count again.
                    Monitor.PulseAll(_updates);
                }
            }

            public List<Update> WaitFor(int count)
            {
                lock (_updates)
                {
                    // Loops because a pulse can come before enough updates have arrived; each wait
                    // is capped at 5000 ms, so a missing update fails the test instead of hanging
                    // it.
                    while (_updates.Count < count)
                        Assert.True(Monitor.Wait(_updates, 5000), "updates did not arrive");
                    // Returns a copy, so updates that arrive later cannot change the list the test
                    // inspects.
                    return new List<Update>(_updates);
                }
            }
        }

        [Fact]
        public void CollectionServiceTurnsMessagesIntoObjectsAndOrderedUpdates()
        {
            var requester = new Requester();
            var factory = new Factory();
            var service = new CollectionService(factory, requester);
            var subscriber = new Subscriber();
            service.UpdateEvent += subscriber.OnUpdate;
            // The collection service requests data during construction.
            Assert.Equal(1, requester.Requests);

            // In order: create, update, a second key, a refused update, the final message,
            // re-creation after the final message, and a message with no key.
            requester.Send(Message("W", "VOD.L"));
            requester.Send(Message("U", "VOD.L"));
            requester.Send(Message("U", "BARC.L"));
            requester.Send(Message("X", "VOD.L"));
            requester.Send(Message("F", "VOD.L"));
            requester.Send(Message("W", "VOD.L"));
            requester.Send(Message("N"));

            // The callbacks have already run inside Send, so they can be checked now; the X
            // message adds no call.
            Assert.Equal(new[] { "add VOD.L", "update VOD.L", "add BARC.L", "remove VOD.L", "add VOD.L", "unkeyed N" }, service.Calls);
            // Five updates arrive, not seven: the refused X and the unkeyed N, for which
            // ProcessFixMessge returns null, reach no subscriber.
            List<Update> updates = subscriber.WaitFor(5);
            Assert.Equal(new[] { "W", "U", "U", "F", "W" }, updates.ConvertAll(u => u.MsgType));
            // The update and the final message go to the first object, while the W after F goes to
            // a new object.
            Assert.Same(updates[0].Source, updates[1].Source);
            Assert.Equal("BARC.L", updates[2].Source.Key);
            Assert.Same(updates[0].Source, updates[3].Source);
            Assert.NotSame(updates[0].Source, updates[4].Source);
            // Subscribers are called on a thread other than the test's.
            Assert.DoesNotContain(Thread.CurrentThread.ManagedThreadId, subscriber.Threads);

            var collection = (FixObjectCollection)service.GetCollection();
            // Both keys remain, in no guaranteed order, so they are compared as a sorted set.
            Assert.Equal(new[] { "BARC.L", "VOD.L" }, new SortedSet<string>(collection.Keys));

            int completions = 0;
            service.OnDownloadComplete += () => completions++;
            // The requester's completion is passed on once to the service's event and to its
            // DownloadComplete flag.
            requester.Complete();
            Assert.Equal(1, completions);
            Assert.True(service.DownloadComplete);

            // Disposal cancels and disposes the requester, disposes the factory and empties the
            // collection.
            service.Dispose();
            Assert.Equal(1, requester.Cancels);
            Assert.Equal(1, requester.Disposals);
            Assert.Equal(1, factory.Disposals);
            Assert.Empty(collection);
        }

        [Fact]
        public void RejectedFirstMessageAndEndedObjectLeaveNoObjectBehind()
        {
            var requester = new Requester();
            var service = new CollectionService(new Factory(), requester);

            requester.Send(Message("X", "hsba.l"));
            requester.Send(Message("W", "hsba.l"));
            requester.Send(Message("F", "hsba.l"));
            requester.Send(Message("W", "hsba.l"));

            // The refused first X creates nothing, W adds the object, F removes it and the next W
            // adds it again.
            Assert.Equal(new[] { "add hsba.l", "remove hsba.l", "add hsba.l" }, service.Calls);
            var collection = (FixObjectCollection)service.GetCollection();
            // The lower-case key and its upper-case form reach the same object.
            Assert.Same(collection["hsba.l"], service.UpperCaseCache["HSBA.L"]);
            service.Dispose();
        }

        [Fact]
        public void FinalizerLeavesTheRequesterAlone()
        {
            var requester = new Requester();
            var service = new CollectionService(new Factory(), requester);

            // The finalizer path neither cancels nor disposes the requester.
            service.DisposeAsTheFinalizerDoes();

            Assert.Equal(0, requester.Cancels);
            Assert.Equal(0, requester.Disposals);
        }

        [Fact]
        public void SingleObjectServiceFeedsEveryKeyedMessageToOneObject()
        {
            var requester = new Requester();
            var service = new SingleObjectService(new Factory(), requester);
            var subscriber = new Subscriber();
            service.UpdateEvent += subscriber.OnUpdate;
            // Unlike the collection service, this service makes no request until DoRequest is
            // called.
            Assert.Equal(0, requester.Requests);

            service.DoRequest();
            // The unkeyed N is skipped, the first keyed message creates the one object, and each
            // later keyed message goes to that object whatever its key.
            requester.Send(Message("N"));
            requester.Send(Message("W", "VOD.L"));
            requester.Send(Message("U", "BARC.L"));

            Assert.Equal(1, requester.Requests);
            Assert.Equal("VOD.L", service.Object.Key);
            Assert.Equal(new[] { "W", "U" }, service.Object.Processed);
            Assert.Equal(new[] { "W", "U" }, service.PostProcessed);
            List<Update> updates = subscriber.WaitFor(2);
            Assert.Equal(new[] { "W", "U" }, updates.ConvertAll(u => u.MsgType));

            service.Dispose();
            Assert.Equal(1, requester.Cancels);
            Assert.Equal(1, requester.Disposals);
        }
    }
}
