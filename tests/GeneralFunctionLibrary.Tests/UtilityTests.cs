/*
 * Checks the general utilities: comparing lists, sequences and dictionaries; merging and
 * intersecting lists; parsing under the British culture; exact double comparison; the two small
 * dictionaries; the history list with pinned items; the event serializer; the async result; the
 * method-based class factory; deep cloning; and the assembly version string. Tests that change the
 * thread's culture restore it, and tests that rely on other threads wait with a time limit.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using CALRIRIX.GeneralFunctionLibrary;
using CALRIRIX.GeneralFunctionLibrary.Generics;
using Xunit;

namespace GeneralFunctionLibrary.Tests
{
    public class UtilityTests
    {
        [Fact]
        public void CollectionsCompareInOrderWithNullsAndLengths()
        {
            Assert.True(CollectionUtils.CompareLists(new List<int> { 1, 2 }, new List<int> { 1, 2 }));
            Assert.False(CollectionUtils.CompareLists(new List<int> { 1, 2 }, new List<int> { 2, 1 }));
            Assert.False(CollectionUtils.CompareLists(new List<int> { 1, 2 }, new List<int> { 1, 2, 3 }));
            // Two nulls compare equal, while an empty list and null do not.
            Assert.True(CollectionUtils.CompareLists<int>(null, null));
            Assert.False(CollectionUtils.CompareLists(new List<int>(), null));

            Assert.True(CollectionUtils.CompareEnumerable(new[] { "a", "b" }, new List<string> { "a", "b" }));
            Assert.False(CollectionUtils.CompareEnumerable(new[] { "a", "b" }, new[] { "b", "a" }));
            Assert.False(CollectionUtils.CompareEnumerable(new[] { "a" }, new[] { "a", "b" }));
            Assert.False(CollectionUtils.CompareEnumerable(new[] { "a", "b" }, new[] { "a" }));
            Assert.True(CollectionUtils.CompareEnumerable<string>(null, null));
            Assert.False(CollectionUtils.CompareEnumerable(null, new[] { "a" }));

            // Order of insertion does not matter, null values match null values, and both
            // dictionaries need the same keys and the same count.
            var one = new Dictionary<string, object> { { "a", 1 }, { "b", null } };
            Assert.True(CollectionUtils.CompareDictionary(one, new Dictionary<string, object> { { "b", null }, { "a", 1 } }));
            Assert.False(CollectionUtils.CompareDictionary(one, new Dictionary<string, object> { { "a", 1 }, { "c", null } }));
            Assert.False(CollectionUtils.CompareDictionary(one, new Dictionary<string, object> { { "a", 1 } }));
            Assert.False(CollectionUtils.CompareDictionary(one, null));
            // The equatable variant compares values with Equals, so different strings under the
            // same key fail.
            Assert.True(CollectionUtils.CompareDictionaryWithEquatableValues(new Dictionary<int, string> { { 1, "x" } }, new Dictionary<int, string> { { 1, "x" } }));
            Assert.False(CollectionUtils.CompareDictionaryWithEquatableValues(new Dictionary<int, string> { { 1, "x" } }, new Dictionary<int, string> { { 1, "y" } }));
        }

        [Fact]
        public void MergeAndIntersectKeepTheFirstListsOrder()
        {
            // Orders and matches pairs by key only, so pairs with equal keys count as the same
            // item.
            var byKey = Comparer<KeyValuePair<string, int>>.Create((x, y) => string.CompareOrdinal(x.Key, y.Key));
            var baseList = new List<KeyValuePair<string, int>> { Pair("a", 1), Pair("b", 2) };
            var added = new List<KeyValuePair<string, int>> { Pair("b", 20), Pair("c", 30), Pair("c", 31) };

            // Without overwrite, b keeps 2 from the base list and c is added once with its first
            // value, 30, while the second c is skipped.
            List<KeyValuePair<string, int>> kept = CollectionUtils.MergeLists(new List<KeyValuePair<string, int>>(baseList), added, byKey, false);
            Assert.Equal(new[] { Pair("a", 1), Pair("b", 2), Pair("c", 30) }, kept);
            // With overwrite, the base list itself is changed and returned: b becomes 20, and c
            // ends as 31 because the later c replaces the earlier one.
            List<KeyValuePair<string, int>> overwritten = CollectionUtils.MergeLists(baseList, added, byKey, true);
            Assert.Same(baseList, overwritten);
            Assert.Equal(new[] { Pair("a", 1), Pair("b", 20), Pair("c", 31) }, overwritten);
            // The overload without a comparer appends only 2, the one item not already present,
            // after the base order 3, 1.
            Assert.Equal(new[] { 3, 1, 2 }, CollectionUtils.MergeLists(new List<int> { 3, 1 }, new List<int> { 1, 2 }, false));

            // Keeps the first list's order and both of its 1s, and drops 2, which the second list
            // lacks.
            Assert.Equal(new[] { 3, 1, 1 }, CollectionUtils.Intersect(new List<int> { 3, 1, 2, 1 }, new List<int> { 1, 1, 3, 4 }));
        }

        private static KeyValuePair<string, int> Pair(string key, int value)
        {
            return new KeyValuePair<string, int>(key, value);
        }

        [Fact]
        public void ParsingFollowsTheBritishCultureAndDoublesCompareExactly()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            CultureInfo uiCulture = Thread.CurrentThread.CurrentUICulture;
            // Starting from German makes the change to en-GB visible.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                // Sets both the culture and the UI culture of the calling thread.
                CommonUtils.SetCultureToGB();
                Assert.Equal("en-GB", Thread.CurrentThread.CurrentCulture.Name);
                Assert.Equal("en-GB", Thread.CurrentThread.CurrentUICulture.Name);

                decimal dec;
                // Comma as the thousands separator and point as the decimal mark, as en-GB reads
                // them.
                Assert.True(CommonUtils.TryParseDecimal("1,234.5", out dec));
                Assert.Equal(1234.5m, dec);
                double dbl;
                Assert.True(CommonUtils.TryParseDouble("0.25", out dbl));
                Assert.Equal(0.25, dbl);
                Assert.False(CommonUtils.TryParseDouble("abc", out dbl));
                long lng;
                Assert.True(CommonUtils.TryParseLong("-42", out lng));
                Assert.Equal(-42L, lng);
                // The long parser refuses a fractional value.
                Assert.False(CommonUtils.TryParseLong("1.5", out lng));
                DateTime date;
                // The first field is 13, which cannot be a month, so success proves day-first
                // order.
                Assert.True(CommonUtils.TryParseDate("13/12/2026", out date));
                Assert.Equal(new DateTime(2026, 12, 13), date);
            }
            finally
            {
                // Restores both cultures so later tests on this thread are not affected.
                Thread.CurrentThread.CurrentCulture = culture;
                Thread.CurrentThread.CurrentUICulture = uiCulture;
            }

            Assert.True(CommonUtils.DoubleCompare(1.5, 1.5));
            // Positive and negative zero compare equal.
            Assert.True(CommonUtils.DoubleCompare(0.0, -0.0));
            // 0.1 + 0.2 is not exactly 0.3 in binary, so this shows no tolerance is applied.
            Assert.False(CommonUtils.DoubleCompare(0.1 + 0.2, 0.3));
            Assert.False(CommonUtils.DoubleCompare(1.5, -1.5));
            // NaN is never equal to itself.
            Assert.False(CommonUtils.DoubleCompare(double.NaN, double.NaN));
        }

        [Fact]
        public void SmallDictionariesKeepDuplicatesAndGrowIntoHashedOnes()
        {
            // Both entries for key a are kept: a read gives the first (1), a write changes the
            // first (3, 2), and Remove drops only the first, leaving 2; a missing key reads as 0.
            var list = new ListDictionary<string, int> { { "a", 1 }, { "a", 2 } };
            Assert.Equal(2, list.Count);
            Assert.Equal(1, list["a"]);
            Assert.Equal(0, list["missing"]);
            list["a"] = 3;
            Assert.Equal(new[] { 3, 2 }, list.Values);
            Assert.True(list.Remove("a"));
            Assert.Equal(new[] { 2 }, list.Values);
            // Equals compares contents with another instance.
            Assert.True(list.Equals(new ListDictionary<string, int> { { "a", 2 } }));

            var hybrid = new HybridDictionary<int, string>();
            // With 20 entries, a missing key still reads as null.
            for (int i = 0; i < 20; i++)
                hybrid.Add(i, "v" + i);
            Assert.Null(hybrid[99]);

            // After the 21st entry, a missing key throws KeyNotFoundException and all 21 entries
            // are still there.
            hybrid.Add(20, "v20");
            Assert.Throws<KeyNotFoundException>(() => hybrid[99]);
            Assert.Equal(21, hybrid.Count);
            Assert.Equal(Enumerable.Range(0, 21), hybrid.Keys.OrderBy(k => k));
            Assert.Equal("v7", hybrid[7]);
            // Equals compares keys and values with a plain Dictionary, so changing one value makes
            // the two unequal.
            Assert.True(hybrid.Equals(new Dictionary<int, string>(hybrid)));
            var other = new Dictionary<int, string>(hybrid);
            other[7] = "changed";
            Assert.False(hybrid.Equals(other));
        }

        [Fact]
        public void HistoryListKeepsTheRecentFirstAndPinnedItemsAlways()
        {
            // Capacity 3, counting pinned items.
            var history = new HistoryList(3);
            int changes = 0;
            history.Changed += (sender, e) => changes++;

            history.Add(new HistoryItem("a"));
            history.Pin(new HistoryItem("a"));
            history.Add(new HistoryItem("b"));
            history.Add(new HistoryItem("c"));
            history.Add(new HistoryItem("b"));
            // Pinned a stays in front, and adding b again moves it ahead of c instead of making a
            // duplicate.
            Assert.Equal(new[] { "a", "b", "c" }, history.Select(i => i.Key));

            history.Add(new HistoryItem("d"));
            // d enters as the most recent item, and c, the oldest unpinned item, drops out to keep
            // three.
            Assert.Equal(new[] { "a", "d", "b" }, history.Select(i => i.Key));
            Assert.True(history.IsPinned(new HistoryItem("a")));

            history.TogglePin(new HistoryItem("d"));
            Assert.Equal(new[] { "a", "d", "b" }, history.Select(i => i.Key));
            Assert.Equal(2, history.PinnedCount);
            // With two items pinned only one slot is left, so e replaces b.
            history.Add(new HistoryItem("e"));
            Assert.Equal(new[] { "a", "d", "e" }, history.Select(i => i.Key));

            history.TogglePin(new HistoryItem("a"));
            Assert.False(history.IsPinned(new HistoryItem("a")));
            // The unpinned a becomes the most recent unpinned item, after the pinned d and ahead
            // of e.
            Assert.Equal(new[] { "d", "a", "e" }, history.Select(i => i.Key));
            // Nine calls gave nine events: each Add, Pin and TogglePin raised Changed once,
            // including adding b again.
            Assert.Equal(9, changes);
        }

        [Fact]
        public void EventSerializerRunsWorkInOrderPastAFailingHandler()
        {
            // The ran list has no lock, so the strict 0 to 49 order also shows that messages run
            // one at a time.
            var serializer = new EventSerializer();
            var ran = new List<int>();
            var threads = new List<int>();
            var done = new ManualResetEvent(false);
            for (int i = 0; i < 50; i++)
            {
                int n = i;
                serializer.AddMessage(() => { ran.Add(n); threads.Add(Thread.CurrentThread.ManagedThreadId); });
            }
            // A normal multicast call would stop at the throw, so 50 in ran shows that each
            // handler is called separately and that work goes on after the exception.
            EventSerializerDelegate failing = () => { throw new InvalidOperationException("handler failed"); };
            failing += () => ran.Add(50);
            serializer.AddMessage(failing);
            serializer.AddMessage(() => done.Set());

            // The last message signals the end; the wait is capped at 5 seconds.
            Assert.True(done.WaitOne(5000));
            Assert.Equal(Enumerable.Range(0, 51), ran);
            Assert.DoesNotContain(Thread.CurrentThread.ManagedThreadId, threads);
        }

        [Fact]
        public void AsyncResultIsSetOnceAndWaitedFor()
        {
            IAsyncResult called = null;
            var callbackDone = new ManualResetEvent(false);
            // The callback receives the result object itself, and state comes back as AsyncState.
            var result = new AsyncResult<int>(r => { called = r; callbackDone.Set(); }, "state");
            Assert.False(result.IsCompleted);

            // The result is set from a pool thread after a delay, so GetOperationResult has to
            // block until the value is there.
            ThreadPool.QueueUserWorkItem(_ => { Thread.Sleep(100); result.SetOperationResult(42, false); });
            Assert.Equal(42, result.GetOperationResult());
            Assert.True(result.IsCompleted);
            Assert.False(result.CompletedSynchronously);
            Assert.True(callbackDone.WaitOne(5000));
            Assert.Same(result, called);
            Assert.Equal("state", result.AsyncState);
            // Setting the result a second time throws.
            Assert.Throws<InvalidOperationException>(() => result.SetOperationResult(43, true));

            // Setting an exception makes GetOperationResult rethrow it, and the true argument
            // marks the completion as synchronous.
            var failed = new AsyncResult(null, null);
            failed.SetOperationResult(new TimeoutException(), true);
            Assert.True(failed.CompletedSynchronously);
            Assert.Throws<TimeoutException>(() => failed.GetOperationResult());
        }

        /// <summary>
        /// Registers the named private static methods with the base factory in the order given;
        /// Create passes its arguments to the base's creation routine.
        /// </summary>
        private sealed class Factory : ClassFactoryBase
        {
            public Factory(params string[] methods)
            {
                foreach (string method in methods)
                    AddEntry(typeof(Factory).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Static));
            }

            public object Create(params object[] args)
            {
                return internalCreateInstance(args);
            }

            private static object None(object[] args) { return null; }
            private static object Text(object[] args) { return args[0] as string; }
            private static object Count(object[] args) { return args.Length; }
        }

        [Fact]
        public void ClassFactoryTriesItsMethodsInOrder()
        {
            // Each method is tried in order until one returns non-null: for ("x", 1) None gives
            // null and Text gives "x", while for (5, 1) Text gives null too, so Count gives 2.
            var factory = new Factory("None", "Text", "Count");

            Assert.Equal("x", factory.Create("x", 1));
            Assert.Equal(2, factory.Create(5, 1));
            // When every method returns null, Create returns null.
            Assert.Null(new Factory("None").Create(1));
        }

        [Serializable]
        private sealed class Holder
        {
            public List<string> Names = new List<string> { "a" };
            public Holder Child;
        }

        [Fact]
        public void DeepCloneSharesNoReference()
        {
            // Two levels deep; the inner holder's Child stays null.
            var original = new Holder { Child = new Holder() };

            // The copy shares no reference with the original, whether the list or the nested
            // holder, yet its contents are equal.
            Holder copy = ObjectFactory.DeepClone(original);

            Assert.NotSame(original, copy);
            Assert.NotSame(original.Names, copy.Names);
            Assert.NotSame(original.Child, copy.Child);
            Assert.Equal(original.Names, copy.Names);
            Assert.Equal(original.Child.Names, copy.Child.Names);
            Assert.Null(copy.Child.Child);
        }

        [Fact]
        public void VersionIsTheCallersInTwoTwoTwoFourDigits()
        {
            Assert.Equal(new Version(3, 4, 5, 6), typeof(UtilityTests).Assembly.GetName().Version);
            Assert.Equal("0304050006", L2AssemblyVersion.Value);
        }
    }
}
