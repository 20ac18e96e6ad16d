using System;
using System.Collections.Generic;

namespace CALRIRIX.GeneralFunctionLibrary
{
    /// <summary>
    /// This class contains extension methods relating to the comparing the content of collections such as lists and dictionaries.
    /// </summary>
    public static class CollectionUtils
    {
        #region Method CompareEnumerable
        /// <summary>
        /// Only nullness is checked, not identity: true when both are null or both are non-null, so
        /// callers still have to compare contents.
        /// </summary>
        public static bool MatchReferences(object object1, object object2)
        {
            if (object1 == null &&
                object2 == null)
                return true;

            return (object1 != null && object2 != null);
        }
        /// <summary>
        /// Perform a comparison of two enumerables testing the values of each element to assume equality.
        /// </summary>
        /// <typeparam name="T">Item type.</typeparam>
        /// <param name="enumerable1">Enum 1</param>
        /// <param name="enumerable2">Enum 2</param>
        public static bool CompareEnumerable<T>(IEnumerable<T> enumerable1,
                                                        IEnumerable<T> enumerable2) where T : IEquatable<T>
        {
            // Exactly one null argument fails here; past this point both are null or both are
            // non-null.
            if (!MatchReferences(enumerable1, enumerable2))
                return false;

            // Both are null here or both are set, so checking one covers both; two nulls count as
            // equal.
            if (enumerable1 != null)
            using (IEnumerator<T> enumerator1 = enumerable1.GetEnumerator())
            using (IEnumerator<T> enumerator2 = enumerable2.GetEnumerator())
            {
                // Walks both sequences in step, so order matters: {1,2} and {2,1} compare unequal.
                while (enumerator1.MoveNext())
                {
                    // The second sequence ran out first, so it is shorter.
                    if (!enumerator2.MoveNext())
                        return false;

                    if (!EqualityComparer<T>.Default.Equals(enumerator1.Current, enumerator2.Current))
                        return false;
                }

                // The first sequence is used up; if the second still has an element it is longer,
                // and the sequences are unequal.
                if (enumerator2.MoveNext())
                    return false;
            }

            return true;
        }
        #endregion

        #region Method CompareLists
        /// <summary>
        /// Perform a comparison of the elements of the two lists for equality.
        /// Will return false for lists of different lengths.
        /// </summary>
        /// <typeparam name="T">List item type.</typeparam>
        /// <param name="list1">List 1</param>
        /// <param name="list2">List 2</param>
        public static bool CompareLists<T>(IList<T> list1,
                                                        IList<T> list2) where T : IEquatable<T>
        {
            if (!MatchReferences(list1, list2))
                return false;

            if (list1 != null)
            {
                // Checking the count first avoids indexing past the end of the shorter list.
                if (list1.Count != list2.Count)
                    return false;

                for (int index = 0; index < list1.Count; index++)
                {
                    if (!EqualityComparer<T>.Default.Equals(list1[index], list2[index]))
                        return false;
                }
            }

            return true;
        }
        #endregion

        #region Method CompareDictionary
        public static bool CompareDictionary<K, V>(IDictionary<K, V> dictionary1, IDictionary<K, V> dictionary2)
        {
            if (!MatchReferences(dictionary1, dictionary2))
                return false;

            if (dictionary1 != null)
            {
                // With equal counts, finding every key of the first in the second also proves the
                // key sets are the same.
                if (dictionary1.Keys.Count != dictionary2.Keys.Count)
                    return false;

                foreach (K key in dictionary1.Keys)
                {
                    V value1 = dictionary1[key];
                    V value2;
                    if (!dictionary2.TryGetValue(key, out value2))
                        return false;
                    // Static object.Equals treats two null values as equal and does not call a
                    // method on a null value.
                    if (!Equals(value1, value2))
                        return false;
                }
            }

            return true;
        }
        #endregion

        #region Method CompareDictionaryWithEquatableValues
        /// <summary>
        /// Compare the elements of two dictionaries with equatable values
        /// </summary>
        /// <typeparam name="K">Element key.</typeparam>
        /// <typeparam name="V">Element value.</typeparam>
        /// <param name="dictionary1">Dictionary 1.</param>
        /// <param name="dictionary2">Dictionary 2.</param>
        public static bool CompareDictionaryWithEquatableValues<K, V>(IDictionary<K, V> dictionary1, IDictionary<K, V> dictionary2) where V : IEquatable<V>
        {
            if (!MatchReferences(dictionary1, dictionary2))
                return false;

            if (dictionary1 != null)
            {
                if (dictionary1.Keys.Count != dictionary2.Keys.Count)
                    return false;

                foreach (K key in dictionary1.Keys)
                {
                    V value1 = dictionary1[key];
                    V value2;
                    if (!dictionary2.TryGetValue(key, out value2))
                        return false;
                    // Uses V's IEquatable<V> implementation, avoiding boxing for value types.
                    if (!EqualityComparer<V>.Default.Equals(value1, value2))
                        return false;
                }
            }

            return true;
        }
        #endregion

        #region Method MergeLists
        /// <summary>
        /// Merges two existing lists into a single list.
        /// </summary>
        /// <typeparam name="T">List element type.</typeparam>
        /// <param name="baseList">Base list.</param>
        /// <param name="addedList">List to add.</param>
        /// <returns>List containing elements of baseList and elements of added list not already contained in base list.</returns>
        public static List<T> MergeLists<T>(List<T> baseList, List<T> addedList, bool overwrite)
        {
            // Comparer<T>.Default throws when comparing if T does not implement IComparable<T> or
            // IComparable.
            return MergeLists<T>(baseList, addedList, Comparer<T>.Default, overwrite);
        }

        /// <summary>
        /// Merges two existing lists into a single list.
        /// </summary>
        /// <typeparam name="T">List element type.</typeparam>
        /// <param name="baseList">Base list.</param>
        /// <param name="addedList">List to add.</param>
        /// <param name="comparer">Comparer used to compare elements of the first list with elements of the second list.</param>
        /// <returns>List containing elements of baseList and elements of added list not already contained in base list. </returns>
        public static List<T> MergeLists<T>(List<T> baseList, List<T> addedList, IComparer<T> comparer, bool overwrite)
        {
            // baseList is changed in place and returned; no new list is made.
            int addedListCount = addedList.Count;
            for (int index = 0; index < addedListCount; index++)
            {
                T item = addedList[index];

                // The count is read again for each added item so that items appended earlier are
                // matched too, and duplicates within addedList are added only once.
                int baseListCount = baseList.Count;
                bool isItemMissingFromBaseList = true;
                for (int baseIndex = 0; baseIndex < baseListCount; baseIndex++)
                {
                    if (comparer.Compare(baseList[baseIndex], item) == 0)
                    {
                        if (overwrite)
                        {
                            // With overwrite the matching element is replaced in place, keeping
                            // its position. Without it the base element wins.
                            baseList[baseIndex] = item;
                        }
                        // The item is appended only when nothing in baseList compares equal.
                        isItemMissingFromBaseList = false;
                        break;
                    }
                }
                if (isItemMissingFromBaseList)
                    baseList.Add(item);
            }

            return baseList;
        }
        #endregion

        #region Method Intersect
        /// <summary>
        /// Intersect two lists.
        /// </summary>
        /// <typeparam name="T">List item type.</typeparam>
        /// <param name="list1">First list.</param>
        /// <param name="list2">Second list.</param>
        /// <returns>List containing items in both <paramref name="list1"/> and <paramref name="list2"/></returns>
        public static List<T> Intersect<T>(List<T> list1, List<T> list2)
        {
            // The result follows list1's order and keeps list1's duplicates: {1,1,2} and {1} give
            // {1,1}.
            List<T> intersectedList = new List<T>();
            int list1Count = list1.Count;
            for (int index = 0; index < list1Count; index++)
            {
                T item = list1[index];
                int list2Count = list2.Count;
                for (int list2Index = 0; list2Index < list2Count; list2Index++)
                {
                    if (EqualityComparer<T>.Default.Equals(item, list2[list2Index]))
                    {
                        intersectedList.Add(item);
                        // Stops at the first match, so duplicates in list2 do not add extra
                        // copies.
                        break;
                    }
                }
            }
            return intersectedList;
        }
        #endregion
    }
}
