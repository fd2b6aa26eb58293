using System;
using System.IO;
using System.Text;
using System.Globalization;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace App.Security {
    internal sealed partial class CacheStore {
        internal sealed partial class EncryptionState {
            /// <summary>
            /// The sections in file order, and the comment and blank lines (null) that come
            /// before the first section.
            /// </summary>
            private CacheStore.EntryCollection sections = new CacheStore.EntryCollection();
            private ArrayList pendingValues = new ArrayList();

            [MethodImpl(MethodImplOptions.NoInlining)]
            public EncryptionState() {
            }

            /// <summary>
            /// Reads the settings text from the stream and closes it.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public EncryptionState(Stream stream) {
                ProcessLine(ReadLine(new StreamReader(stream), CacheStore.LineMode.Standard));
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public CacheStore.EntryCollection GetSections() {
                return sections;
            }

            /// <summary>
            /// Writes the leading comments, then each section with its keys and comments in
            /// order, and closes the writer and its stream.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void Save(StreamWriter writer) {
                CacheStore.IndentWriter output = new CacheStore.IndentWriter(writer);
                IEnumerator pending = pendingValues.GetEnumerator();
                while (AdvanceEnumerator(pending))
                    DeleteKey(output, pending.Current);

                for (int i = 0; i < GetSectionCount(sections); i++) {
                    object section = GetSectionAt(sections, i);
                    output.WriteSection((string)GetSectionName(section), (string)GetSectionData(section));
                    for (int j = 0; j < GetEntryCount(section); j++) {
                        object item = GetEntryAt(section, j);
                        if (GetKind(item) == CacheStore.ItemKind.Key)
                            SetEntry(output, ((CacheStore.CacheItem)item).Name, GetEntryValue(item));
                        else
                            DeleteKey(output, GetEntryKey(item));
                    }
                }
                ClearEntries(output);
            }

            /// <summary>
            /// Fills sections and pendingValues from the reader until TryReadSection reports no
            /// more items or a line fails to parse, then closes the reader, so the reader cannot
            /// be read again after this call.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            private void ProcessLine(CacheStore.SettingsReader reader) {
                // Clears the reader's end-of-file flag before the first TryReadSection call.
                SetConsumed(reader, false);
                // Stays false until the first section header. It decides whether a comment line is
                // registered on the current section or kept in pendingValues.
                bool inSection = false;
                CacheStore.CacheEntry current = null;

                try {
                    while (IsSectionLine(reader)) {
                        switch (GetEntryKind(reader)) {
                            case CacheStore.ItemKind.Section:
                                inSection = true;
                                // A repeated section name drops the earlier section with all its keys,
                                // so the last occurrence wins and names in sections stay unique. For
                                // example, "[a] x=1" followed later by "[a] y=2" leaves one section a
                                // holding only y.
                                if (FindSection(sections, reader.Name) != null)
                                    RemoveSection(sections, reader.Name);
                                current = new CacheStore.CacheEntry((string)GetLineName(reader), reader.GetCommentText());
                                AddSection(sections, current);
                                break;
                            case CacheStore.ItemKind.Key:
                                // The key name, its value text and its comment text are all stored on
                                // the most recently read section; a key before the first section
                                // header has none, and the file is malformed.
                                if (current == null)
                                    throw new CacheStore.ConfigParseException("Key before any section", (Exception)null);
                                AddEntry(current, GetLineName(reader), GetLineContent(reader), GetLineValue(reader));
                                break;
                            case CacheStore.ItemKind.Comment:
                                // Comments before the first section have no section to attach to, so
                                // they are appended to pendingValues in file order.
                                if (inSection)
                                    SetSectionName(current, GetLineValue(reader));
                                else
                                    AddPendingValue(pendingValues, GetLineValue(reader));
                                break;
                        }
                    }
                } finally {
                    // Also reached when a line fails to parse, so the reader is closed either way.
                    ConsumeLine(reader);
                }
            }

            /// <summary>
            /// Builds a reader over source configured for the mode. The caller owns the returned
            /// reader. Modes not named in the switch keep the reader's own default settings.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            private CacheStore.SettingsReader ReadLine(TextReader source, CacheStore.LineMode mode) {
                CacheStore.SettingsReader reader = new CacheStore.SettingsReader(source);

                switch (mode) {
                    case CacheStore.LineMode.ColonSeparated:
                        // Both listed modes turn off SetAtLineStart. ColonSeparated makes ':' the
                        // only key/value separator.
                        SetLineFlag(reader, false);
                        SplitLine(reader, new char[] { ':' });
                        break;
                    case CacheStore.LineMode.Lenient:
                        // Lenient keeps the default separators and instead turns on whitespace
                        // ignoring.
                        SetLineFlag(reader, false);
                        SetLineValid(reader, true);
                        break;
                }

                return reader;
            }

            /// <summary>
            /// Runs once, before the first use of any EncryptionState member, so registration
            /// happens before any of its methods run.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            static EncryptionState() {
                InitializeModule();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void InitializeRuntime() {
                Bootstrap.StartupInitializer.Touch();
            }

            /// <summary>
            /// Constant result; no state is read.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool IsEnabled() {
                return true;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool IsDisabled() {
                return false;
            }

            /// <summary>
            /// These helpers take object and cast before calling. A wrong argument type throws
            /// InvalidCastException, and a null argument passes the cast but throws
            /// NullReferenceException on the member call.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void DeleteKey(object e, object o) {
                ((CacheStore.IndentWriter)e).WriteMessage((string)o);
            }

            /// <summary>
            /// Returns false once the enumerator has moved past the last element.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool AdvanceEnumerator(object e) {
                return ((IEnumerator)e).MoveNext();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void ReleaseResource(object e) {
                ((IDisposable)e).Dispose();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetSectionAt(object e, int o) {
                return ((CacheStore.EntryCollection)e).GetAt(o);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetSectionName(object e) {
                return ((CacheStore.CacheEntry)e).Name;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetSectionData(object e) {
                return ((CacheStore.CacheEntry)e).GetData();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void SetEntry(object e, object o, object @as) {
                ((CacheStore.IndentWriter)e).WriteAttribute((string)o, (string)@as);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetEntryAt(object e, int o) {
                return ((CacheStore.CacheEntry)e).GetAt(o);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static CacheStore.ItemKind GetKind(object e) {
                return ((CacheStore.CacheItem)e).Kind();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetEntryValue(object e) {
                return ((CacheStore.CacheItem)e).Value();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetEntryKey(object e) {
                return ((CacheStore.CacheItem)e).GetDescription();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static int GetEntryCount(object e) {
                return ((CacheStore.CacheEntry)e).GetCount();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static int GetSectionCount(object e) {
                return ((CacheStore.EntryCollection)e).Count;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void ClearEntries(object e) {
                ((CacheStore.IndentWriter)e).CloseWriter();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void CloseWriter(object e) {
                ((TextWriter)e).Close();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void SetConsumed(object e, bool o) {
                ((CacheStore.SettingsReader)e).SetIsEndOfFile(o);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static CacheStore.ItemKind GetEntryKind(object e) {
                return ((CacheStore.SettingsReader)e).GetState();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetLineValue(object e) {
                return ((CacheStore.SettingsReader)e).GetCommentText();
            }

            /// <summary>
            /// Returns the index at which the value was added.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static int AddPendingValue(object e, object o) {
                return ((ArrayList)e).Add(o);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void SetSectionName(object e, object o) {
                ((CacheStore.CacheEntry)e).Register((string)o);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object FindSection(object e, object o) {
                return ((CacheStore.EntryCollection)e).FindByName((string)o);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void RemoveSection(object e, object o) {
                ((CacheStore.EntryCollection)e).RemoveByName((string)o);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetLineName(object e) {
                return ((CacheStore.SettingsReader)e).Name;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void AddSection(object e, object o) {
                ((CacheStore.EntryCollection)e).AddEntry((CacheStore.CacheEntry)o);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetLineContent(object e) {
                return ((CacheStore.SettingsReader)e).GetValueText();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void AddEntry(object e, object o, object @as, object by) {
                ((CacheStore.CacheEntry)e).AddKey((string)o, (string)@as, (string)by);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool IsSectionLine(object e) {
                return ((CacheStore.SettingsReader)e).TryReadSection();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void ConsumeLine(object e) {
                ((CacheStore.SettingsReader)e).CloseReader();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void SetLineFlag(object e, bool o) {
                ((CacheStore.SettingsReader)e).SetAtLineStart(o);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void SplitLine(object e, object o) {
                ((CacheStore.SettingsReader)e).SetKeyValueSeparators((char[])o);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void SetLineValid(object e, bool o) {
                ((CacheStore.SettingsReader)e).SetIgnoreWhitespace(o);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void InitializeModule() {
                EmbeddedResources.EmbeddedResourceLoader.EnsureRegistered();
            }
        }

        /// <summary>
        /// Parse error that can report the reader's line and column along with its message.
        /// </summary>
        [Serializable]
        internal sealed class ConfigParseException : SystemException {
            private CacheStore.SettingsReader line;
            private string reason = "";

            [MethodImpl(MethodImplOptions.NoInlining)]
            [SpecialName]
            public int Column() {
                // Without a reader, both Column and Line report 0.
                if (line != null)
                    return GetColumn(line);

                return 0;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            [SpecialName]
            public int Line() {
                if (line != null)
                    return line.GetLineNumber();

                return 0;
            }

            public override string Message {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get {
                    // Without a reader, the base message is returned unchanged.
                    if (line == null) {
                        return base.Message;
                    }
                    // The invariant culture keeps the numbers formatted the same whatever the
                    // current culture. The base message, line and column fill format slots 0, 1
                    // and 2 in that order.
                    return string.Format(CultureInfo.InvariantCulture, ResourceCatalog.AlgorithmFactory.GetString(2736), base.Message, Line(), Column());
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public ConfigParseException() {
                RunInit();
                // Only this constructor sets reason; the other constructors leave it as "".
                reason = ResourceCatalog.AlgorithmFactory.GetString(2802);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public ConfigParseException(string message, CacheStore.SettingsReader reader)
                : base(message) {
                RunInit();
                line = reader;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public ConfigParseException(string message, Exception innerException)
                : base(message, innerException) {
                RunInit();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            protected ConfigParseException(SerializationInfo info, StreamingContext context)
                : base(info, context) {
                RunInit();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public override void GetObjectData(SerializationInfo info, StreamingContext context) {
                // Base data is written first. Line and column are added as ints, and only when a
                // reader is present.
                base.GetObjectData(info, context);
                if (line != null) {
                    AddInfoValue(info, GetResourceString(2848), GetLine(line));
                    AddInfoValue(info, GetResourceString(2872), GetColumn(line));
                }
            }

            /// <summary>
            /// Runs once, before the first use of the type, so registration precedes any
            /// constructor.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            static ConfigParseException() {
                InitStatics();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static int GetColumn(object e) {
                return ((CacheStore.SettingsReader)e).GetColumnNumber();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool IsActive() {
                return true;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool IsInactive() {
                return false;
            }

            /// <summary>
            /// Each element of the array fills the placeholder with the same index in the format
            /// string. The format is applied with the given provider.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object FormatMessage(object e, object o, object @as) {
                return string.Format((IFormatProvider)e, (string)o, (object[])@as);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void RunInit() {
                Bootstrap.StartupInitializer.Touch();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetResourceString(int e) {
                return ResourceCatalog.AlgorithmFactory.GetString(e);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static int GetLine(object e) {
                return ((CacheStore.SettingsReader)e).GetLineNumber();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void AddInfoValue(object e, object o, int @as) {
                ((SerializationInfo)e).AddValue((string)o, @as);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void InitStatics() {
                EmbeddedResources.EmbeddedResourceLoader.EnsureRegistered();
            }
        }

        internal class SchemaVersionAttribute : Attribute {
            [MethodImpl(MethodImplOptions.NoInlining)]
            public SchemaVersionAttribute(ulong e) {
                InitRuntime();
            }

            /// <summary>
            /// Runs once, before the attribute type is first used.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            static SchemaVersionAttribute() {
                EmbeddedResources.EmbeddedResourceLoader.EnsureRegistered();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void InitRuntime() {
                Bootstrap.StartupInitializer.Touch();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool IsSet() {
                return true;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool IsUnset() {
                return false;
            }
        }

        [SchemaVersion(9223372036854775908UL)]
        internal partial class CacheItem {
            /// <summary>
            /// valueKind is read by Kind and replaced only by SetKind.
            /// </summary>
            private CacheStore.ItemKind valueKind;
            private string name;
            private string value;
            private string description;

            [MethodImpl(MethodImplOptions.NoInlining)]
            [SpecialName]
            public CacheStore.ItemKind Kind() {
                return valueKind;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            [SpecialName]
            public void SetKind(CacheStore.ItemKind e) {
                valueKind = e;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            [SpecialName]
            public string Value() {
                return value;
            }
        }
    }
}
