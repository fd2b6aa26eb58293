using System.Runtime.CompilerServices;

namespace App.Security
{
    internal sealed partial class CacheStore
    {
        /// <summary>
        /// The sections of a settings file in order, found by name or by position.
        /// </summary>
        internal sealed class EntryCollection
        {
            private EntryTable sections = new EntryTable();

            public int Count
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get { return sections.Count; }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public CacheEntry GetAt(int index)
            {
                return (CacheEntry)sections.GetValueAt(index);
            }

            /// <summary>
            /// A name already present throws, as Hashtable.Add does.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void AddEntry(CacheEntry section)
            {
                sections.Add(section.Name, section);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public CacheEntry FindByName(string name)
            {
                return (CacheEntry)sections[name];
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void RemoveByName(string name)
            {
                sections.Remove(name);
            }
        }
    }
}
