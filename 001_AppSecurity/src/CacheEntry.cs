using System.Runtime.CompilerServices;

namespace App.Security
{
    internal sealed partial class CacheStore
    {
        /// <summary>
        /// A named section: its keys, values and comment lines in file order. Keys are looked up
        /// by name; comment lines get a key of their own that no name can match.
        /// </summary>
        internal sealed class CacheEntry
        {
            private string name;
            private string comment;
            private EntryTable items = new EntryTable();

            [MethodImpl(MethodImplOptions.NoInlining)]
            public CacheEntry(string name) : this(name, null)
            {
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public CacheEntry(string name, string comment)
            {
                this.name = name;
                this.comment = comment;
            }

            public string Name
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get { return name; }
            }

            /// <summary>
            /// The comment written after the section header, or null.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public string GetComment()
            {
                return comment;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public int GetCount()
            {
                return items.Count;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public CacheItem GetAt(int index)
            {
                return (CacheItem)items.GetValueAt(index);
            }

            /// <summary>
            /// Appends a comment line; a null text stands for a blank line.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void AddComment(string text)
            {
                items.Add(new object(), new CacheItem(null, null, ItemKind.Comment, text));
            }

            /// <summary>
            /// Adds the key at the end, or, when the name is already there, replaces it in place.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void AddKey(string key, string value, string comment)
            {
                items[key] = new CacheItem(key, value, ItemKind.Key, comment);
            }

            /// <summary>
            /// The value stored under the key, or null when the section has no such key.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public string GetValue(string key)
            {
                CacheItem item = (CacheItem)items[key];
                return item == null ? null : item.Value();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public string GetString(string key)
            {
                return GetValue(key);
            }
        }
    }
}
