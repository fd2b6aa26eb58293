using System.IO;
using System.Linq;
using System.Text;
using App.Security;
using Xunit;

namespace Program.Tests
{
    public class SettingsTests
    {
        // Sections with their keys and values, in order.
        private static string Dump(CacheStore.EncryptionState state)
        {
            var text = new StringBuilder();
            var sections = state.GetSections();
            for (int i = 0; i < sections.Count; i++)
            {
                var section = sections.GetAt(i);
                text.Append('[').Append(section.Name).Append(']');
                for (int j = 0; j < section.GetCount(); j++)
                {
                    var item = section.GetAt(j);
                    if (item.Kind() == CacheStore.ItemKind.Key)
                        text.Append(item.Name).Append('=').Append(item.Value()).Append(';');
                }
            }
            return text.ToString();
        }

        [Fact]
        public void IniTextReadsAndWritesBackTheSameSectionsKeysAndValues()
        {
            string ini = "; head\r\n\r\n[one] ; first\r\nkey = value\r\n; note\r\nother=2\r\n\r\n[two]\nname = x y ; tail\n";
            var read = new CacheStore.EncryptionState(new MemoryStream(Encoding.UTF8.GetBytes(ini)));
            var written = new MemoryStream();
            read.Save(new StreamWriter(written));
            var back = new CacheStore.EncryptionState(new MemoryStream(written.ToArray()));

            Assert.Equal("[one]key=value;other=2;[two]name=x y;", Dump(read));
            Assert.Equal(Dump(read), Dump(back));
        }

        [Fact]
        public void MalformedLinesThrowConfigParseExceptionAtTheirLine()
        {
            foreach (string ini in new[] { "[one]\r\n[two\r\n", "[one]\r\nkey only\r\n" })
            {
                var error = Assert.Throws<CacheStore.ConfigParseException>(() => new CacheStore.EncryptionState(new MemoryStream(Encoding.UTF8.GetBytes(ini))));
                Assert.Equal(2, error.Line());
            }
            // A key needs a section header before it.
            Assert.Throws<CacheStore.ConfigParseException>(() => new CacheStore.EncryptionState(new MemoryStream(Encoding.UTF8.GetBytes("; head\r\nkey = 1\r\n[one]\r\n"))));
        }

        [Fact]
        public void EntryTableKeepsOrderThroughInsertRemoveAndIndex()
        {
            var table = new CacheStore.EntryTable();
            table.Add("a", 1);
            table.Add("c", 3);
            table.Insert(1, "b", 2);
            table.Add("d", 4);
            table.Remove("c");
            Assert.Equal(new object[] { "a", "b", "d" }, table.Keys.Cast<object>());
            table.RemoveAt(0);
            Assert.Equal(4, table.GetValueAt(1));
            Assert.Equal(4, table["d"]);
            Assert.False(table.Contains("a"));
        }
    }
}
