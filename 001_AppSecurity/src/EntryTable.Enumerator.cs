/*
 * Wraps single Hashtable and ArrayList calls in static helpers that take plain object arguments
 * and cast them, and supplies an index-based dictionary enumerator over an ArrayList of
 * DictionaryEntry items. Each helper forwards exactly one call, so an argument of the wrong type
 * fails with InvalidCastException at the cast. The enumerator keeps one cursor over a list it
 * shares with its caller: MoveNext must run before Current, Entry, Key or Value, which all go
 * through the same bounds check. Both types reach the embedded resource registration, one through
 * InitializeStatics and the enumerator through its static constructor.
 */
using System.Collections;

namespace App.Security
{
    internal sealed partial class CacheStore
    {
        internal sealed partial class EntryTable : IDictionary, ICollection, IEnumerable
        {
            /// <summary>
            /// Hashtable.Contains throws ArgumentNullException for a null key rather than returning
            /// false.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static bool TableHasKey(object table, object key)
            {
                return ((Hashtable)table).Contains(key);
            }

            /// <summary>
            /// Returns the zero-based index the item landed at, which equals the list's count
            /// before the add.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static int ListAppend(object list, object item)
            {
                return ((ArrayList)list).Add(item);
            }

            /// <summary>
            /// Uses Add rather than the indexer, so a key already present throws ArgumentException
            /// instead of overwriting its value.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void TablePut(object table, object key, object value) { ((Hashtable)table).Add(key, value); }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void TableWipe(object table) { ((Hashtable)table).Clear(); }

            /// <summary>
            /// Writes DictionaryEntry values from index onward; the target array needs room for the
            /// table's full count from that position.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void TableCopyTo(object table, object array, int index) { ((Hashtable)table).CopyTo((System.Array)array, index); }

            /// <summary>
            /// An index equal to the count appends; anything beyond it, or negative, throws
            /// ArgumentOutOfRangeException.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void ListInsertAt(object list, int index, object item) { ((ArrayList)list).Insert(index, item); }

            /// <summary>
            /// Removing an absent key does nothing, so callers need not check TableHasKey first.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void TableDeleteKey(object table, object key) { ((Hashtable)table).Remove(key); }

            /// <summary>
            /// Valid indexes run from 0 to count minus one; later items shift down by one.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void ListDeleteAt(object list, int index) { ((ArrayList)list).RemoveAt(index); }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void InitializeStatics() { EmbeddedResources.EmbeddedResourceLoader.EnsureRegistered(); }
        }

        internal sealed class ArrayListEnumerator : IDictionaryEnumerator, IEnumerator
        {
            /// <summary>
            /// -1 means before the first item; a value at or above the count means past the end.
            /// </summary>
            private int currentIndex;

            private ArrayList entries;

            /// <summary>
            /// Starts before the first item; the list is walked as it is, not copied.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public ArrayListEnumerator(ArrayList list)
            {
                entries = list;
                currentIndex = -1;
            }

            object IEnumerator.Current
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                get
                {
                    // With two entries: after Reset the index is -1 and this throws; after one
                    // MoveNext it is 0 and the first item is returned; after three calls it is 2
                    // and this throws again.
                    if (currentIndex < 0 || currentIndex >= ListCount(entries))
                        throw new System.InvalidOperationException();

                    return entries[currentIndex];
                }
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            [System.Runtime.CompilerServices.SpecialName]
            public DictionaryEntry CurrentEntry()
            {
                if (currentIndex < 0 || currentIndex >= ListCount(entries))
                    throw new System.InvalidOperationException();

                // Unboxing cast: an item that is not a DictionaryEntry throws InvalidCastException
                // here, although IEnumerator.Current would still return it.
                return (DictionaryEntry)entries[currentIndex];
            }

            public DictionaryEntry Entry
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                get { return CurrentEntry(); }
            }

            /// <summary>
            /// Key and Value each rerun CurrentEntry, so they throw under the same conditions as
            /// Entry.
            /// </summary>
            public object Key
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                get { return Entry.Key; }
            }

            public object Value
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                get { return Entry.Value; }
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public bool MoveNext()
            {
                // The index rises on every call, even past the end, so repeated calls after false
                // keep returning false until Reset; Count is reread each time, so items appended
                // before the cursor reaches the end are visited.
                currentIndex++;
                if (currentIndex >= entries.Count) return false;
                return true;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public void Reset() { currentIndex = -1; }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            static ArrayListEnumerator()
            {
                EmbeddedResources.EmbeddedResourceLoader.EnsureRegistered();
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void WarmUpRuntime() { Bootstrap.StartupInitializer.Touch(); }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static bool FlagOn() { return true; }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static bool FlagOff() { return false; }

            /// <summary>
            /// Backs the bounds checks in Current and CurrentEntry; MoveNext reads entries.Count
            /// directly instead.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static int ListCount(object list) { return ((ArrayList)list).Count; }
        }
    }
}
