/*
 * Keeps key/value pairs in two parallel stores so the table can be read both by key and by
 * position: a Hashtable for key lookups and an ArrayList of DictionaryEntry items in position
 * order. Every mutating method writes both stores. Reads by key (the indexer getter and Contains)
 * go to the hashtable, while Count, the index-based accessors, Keys, Values and enumeration go to
 * the list. Finding a key's position is a linear scan over the list. The static helpers at the end
 * take object arguments and cast them to ArrayList or Hashtable, so any other type fails with
 * InvalidCastException.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;

namespace App.Security
{
    internal sealed partial class CacheStore
    {
        internal sealed partial class EntryTable : IDictionary, ICollection, IEnumerable
        {
            /// <summary>
            /// Answers this[key] and Contains; it must hold the same keys and values as entries,
            /// which every mutating method maintains by writing both stores.
            /// </summary>
            private Hashtable lookup;
            /// <summary>
            /// Holds DictionaryEntry items in position order; Count, index access, Keys, Values and
            /// enumeration all read from here.
            /// </summary>
            private ArrayList entries;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public EntryTable()
            {
                // Both stores start empty, so Count is 0 and every key lookup misses until Add,
                // Insert or the indexer setter runs.
                lookup = new Hashtable();
                entries = new ArrayList();
            }

            public int Count
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get { return GetEntryCount(entries); }
            }

            public bool IsFixedSize
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get { return false; }
            }

            public bool IsReadOnly
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get { return false; }
            }

            /// <summary>
            /// Callers sharing one table across threads must lock for themselves, and SyncRoot
            /// hands them the table itself to lock on.
            /// </summary>
            public bool IsSynchronized
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get { return false; }
            }

            /// <summary>
            /// Reads straight from the list, so index must lie in 0..Count-1; outside that range
            /// the ArrayList indexer throws its own ArgumentOutOfRangeException, not the resource
            /// message SetValueAt uses.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public object GetValueAt(int index)
            {
                return ((DictionaryEntry)GetEntryAt(entries, index)).Value;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetValueAt(int index, object value)
            {
                // Both bounds are checked before either store changes, so a bad index leaves the
                // table untouched.
                if (index < 0 || index >= Count)
                {
                    throw new ArgumentOutOfRangeException(GetResourceString(3416) as string);
                }
                // DictionaryEntry is a struct held boxed in the list, so its value can't be
                // changed in place; the key is kept and a new entry is stored, then the hashtable
                // is updated to match. Example: with (a,1),(b,2), SetValueAt(1, 5) stores (b,5) at
                // position 1 and sets lookup[b] to 5.
                DictionaryEntry entry = (DictionaryEntry)GetEntryAt(entries, index);
                object key = entry.Key;
                SetEntryAt(entries, index, new DictionaryEntry(key, value));
                SetLookupValue(lookup, key, value);
            }

            public object this[object key]
            {
                // Reads only the hashtable, so a missing key returns null, as the Hashtable
                // indexer does.
                [MethodImpl(MethodImplOptions.NoInlining)]
                get { return GetLookupValue(lookup, key); }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    // A new key goes through Add like any new pair; an existing key keeps its
                    // position and only its value changes in both stores.
                    if (!TableHasKey(lookup, key))
                    {
                        Add(key, value);
                        return;
                    }
                    SetLookupValue(lookup, key, value);
                    // IndexOfKey scans the list, so an update costs time linear in Count. Example:
                    // with (a,1),(b,2), this[b] = 5 finds index 1 and stores (b,5) there.
                    SetEntryAt(entries, IndexOfKey(key), new DictionaryEntry(key, value));
                }
            }

            public ICollection Keys
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    // Builds a fresh list on each call, so the result is a snapshot in position
                    // order that does not follow later changes.
                    ArrayList keys = new ArrayList();
                    for (int i = 0; i < entries.Count; i++)
                    {
                        ListAppend(keys, ((DictionaryEntry)GetEntryAt(entries, i)).Key);
                    }
                    return keys;
                }
            }

            public ICollection Values
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    // Same kind of snapshot as Keys, holding the values in the same order.
                    ArrayList values = new ArrayList();
                    for (int i = 0; i < GetEntryCount(entries); i++)
                    {
                        ListAppend(values, ((DictionaryEntry)entries[i]).Value);
                    }
                    return values;
                }
            }

            public object SyncRoot
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get { return this; }
            }

            /// <summary>
            /// Writes the pair to the hashtable through TablePut and to the list through
            /// ListAppend, keeping the two stores in step.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void Add(object key, object value)
            {
                TablePut(lookup, key, value);
                ListAppend(entries, new DictionaryEntry(key, value));
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void Clear()
            {
                // Emptying both stores brings Count and key lookups back into agreement at zero.
                TableWipe(lookup);
                entries.Clear();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public bool Contains(object key)
            {
                return TableHasKey(lookup, key);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void CopyTo(Array array, int index)
            {
                TableCopyTo(lookup, array, index);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void CopyEntriesTo(DictionaryEntry[] array, int index)
            {
                TableCopyTo(lookup, array, index);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void Insert(int index, object key, object value)
            {
                // Only the upper bound is checked here, so an index equal to Count passes.
                if (index > Count)
                {
                    throw new ArgumentOutOfRangeException(ResourceCatalog.AlgorithmFactory.PccHb0Wiv(3416));
                }
                TablePut(lookup, key, value);
                ListInsertAt(entries, index, new DictionaryEntry(key, value));
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void Remove(object key)
            {
                // The key leaves the hashtable first; the list is then scanned, and a key not
                // found there gives -1 and leaves the list as it is.
                TableDeleteKey(lookup, key);
                int index = IndexOfKey(key);
                if (index >= 0)
                {
                    ListDeleteAt(entries, index);
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void RemoveAt(int index)
            {
                if (index >= Count)
                {
                    throw new ArgumentOutOfRangeException(GetResourceString(3416) as string);
                }
                // The key has to be read from the entry before ListDeleteAt removes it, since it
                // is needed to delete the matching hashtable slot.
                TableDeleteKey(lookup, ((DictionaryEntry)GetEntryAt(entries, index)).Key);
                ListDeleteAt(entries, index);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public IEnumerator GetEnumerator()
            {
                // Enumeration walks the ordered list, so pairs come back in position order; the
                // other two GetEnumerator forms wrap the same list.
                return new ArrayListEnumerator(entries);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            IDictionaryEnumerator IDictionary.GetEnumerator()
            {
                return new ArrayListEnumerator(entries);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            IEnumerator IEnumerable.GetEnumerator()
            {
                return new ArrayListEnumerator(entries);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private int IndexOfKey(object key)
            {
                for (int i = 0; i < GetEntryCount(entries); i++)
                {
                    DictionaryEntry entry = (DictionaryEntry)entries[i];
                    // Returns the first position whose stored key Equals the given key, or -1; the
                    // comparison uses the stored key's own Equals.
                    if (entry.Key.Equals(key))
                    {
                        return i;
                    }
                }
                return -1;
            }

            /// <summary>
            /// Runs InitializeStatics once, before the first instance is created or any static
            /// member is used.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            static EntryTable()
            {
                InitializeStatics();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static int GetEntryCount(object list)
            {
                return ((ArrayList)list).Count;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetEntryAt(object list, int index)
            {
                return ((ArrayList)list)[index];
            }

            /// <summary>
            /// Returns the resource as object; callers apply as string, so a result that is not a
            /// string becomes a null argument.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetResourceString(int id)
            {
                return ResourceCatalog.AlgorithmFactory.PccHb0Wiv(id);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void SetEntryAt(object list, int index, object value)
            {
                ((ArrayList)list)[index] = value;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void SetLookupValue(object table, object key, object value)
            {
                ((Hashtable)table)[key] = value;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetLookupValue(object table, object key)
            {
                return ((Hashtable)table)[key];
            }
        }
    }
}
