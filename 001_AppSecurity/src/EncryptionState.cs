/*
 * Parses a sectioned key/value text format into an ordered collection of sections and writes it
 * back out. EncryptionState feeds a SettingsReader into Load. Each section header starts a new
 * CacheEntry. Each key and each comment attaches to the latest section, and comments seen before
 * any header are kept in pendingValues. Save replays those leading comments and then every
 * section's items, in order, through an IndentWriter. ConfigParseException reports a parse
 * failure, with line and column when a reader is attached, and CacheItem holds the kind, name,
 * value and description of one stored item.
 */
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
            /// <summary>
            /// Comment texts read before the first section header, kept in read order. Save writes
            /// them ahead of every section. WriteComment casts each element to string, so only
            /// strings belong here.
            /// </summary>
            private ArrayList pendingValues = new ArrayList();

            /// <summary>
            /// Leaves both sections and pendingValues empty, so Save has no comments or sections to
            /// write until the caller adds some through GetSections.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public EncryptionState() {
            }

            /// <summary>
            /// Reads the settings text from the stream and closes it.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public EncryptionState(Stream stream) {
                // Standard mode matches no case in CreateReader, so the reader keeps its default
                // separators, inline-comment and whitespace settings. Any ConfigParseException
                // thrown by Load leaves this constructor unfinished and reaches the caller.
                Load(CreateReader(new StreamReader(stream), CacheStore.LineMode.Standard));
            }

            /// <summary>
            /// Returns the field itself rather than a copy, so whatever the caller adds or removes
            /// here is exactly what Save later writes.
            /// </summary>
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
                // Leading comments go out before any header, so they stay above the first section
                // as they were read.
                IEnumerator pending = pendingValues.GetEnumerator();
                while (AdvanceEnumerator(pending))
                    WriteComment(output, pending.Current);

                // Sections are written in the collection's index order. Load filled that order
                // from the headers, except that a repeated name was removed and added again.
                for (int i = 0; i < GetSectionCount(sections); i++) {
                    object section = GetSectionAt(sections, i);
                    output.WriteSection((string)GetSectionName(section), (string)GetSectionComment(section));
                    for (int j = 0; j < GetEntryCount(section); j++) {
                        object item = GetEntryAt(section, j);
                        // Items are told apart only by Kind. A Key item is written as its name and
                        // value. Every other kind is written as a comment line taken from its
                        // description. WriteKey receives no comment text for a key.
                        if (GetKind(item) == CacheStore.ItemKind.Key)
                            WriteKey(output, ((CacheStore.CacheItem)item).Name, GetEntryValue(item));
                        else
                            WriteComment(output, GetEntryComment(item));
                    }
                }
                // Reached only when every write succeeded, because no finally block wraps the
                // loops above.
                CloseOutput(output);
            }

            /// <summary>
            /// Fills sections and pendingValues from the reader until TryReadItem reports no
            /// more items or a line fails to parse, then closes the reader, so the reader cannot
            /// be read again after this call.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            private void Load(CacheStore.SettingsReader reader) {
                // Clears the reader's end-of-file flag before the first TryReadItem call.
                SetEndOfFile(reader, false);
                // Set at the first header and never reset, so it is true exactly when current is
                // non-null. After that point, comments belong to the current section instead of
                // the leading list.
                bool inSection = false;
                CacheStore.CacheEntry current = null;

                try {
                    while (ReadNextItem(reader)) {
                        switch (GetItemKind(reader)) {
                            case CacheStore.ItemKind.Section:
                                inSection = true;
                                // A repeated section name drops the earlier section together with
                                // all its keys and comments before a fresh entry is added. For
                                // example, headers a, b, a, with key x under the first a and key y
                                // under the second, leave one section a holding only y.
                                if (FindSection(sections, reader.Name) != null)
                                    RemoveSection(sections, reader.Name);
                                // The header line's comment text becomes the section comment,
                                // which Save passes to WriteSection.
                                current = new CacheStore.CacheEntry((string)GetItemName(reader), reader.GetCommentText());
                                AddSection(sections, current);
                                break;
                            case CacheStore.ItemKind.Key:
                                // The key name, its value text and its comment text are all stored on
                                // the most recently read section; a key before the first section
                                // header has none, and the file is malformed.
                                if (current == null)
                                    throw new CacheStore.ConfigParseException("Key before any section", (Exception)null);
                                AddKey(current, GetItemName(reader), GetValueText(reader), GetCommentText(reader));
                                break;
                            case CacheStore.ItemKind.Comment:
                                // Comments are routed by position: after the first header they
                                // join the current section in read order, before it they go to
                                // pendingValues.
                                if (inSection)
                                    AddComment(current, GetCommentText(reader));
                                else
                                    AddPendingValue(pendingValues, GetCommentText(reader));
                                break;
                        }
                    }
                } finally {
                    // Also reached when a line fails to parse, so the reader is closed either way.
                    CloseReader(reader);
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private CacheStore.SettingsReader CreateReader(TextReader source, CacheStore.LineMode mode) {
                // The reader starts with its own defaults; the switch below only overrides them
                // for the two listed modes.
                CacheStore.SettingsReader reader = new CacheStore.SettingsReader(source);

                switch (mode) {
                    case CacheStore.LineMode.ColonSeparated:
                        // Both listed modes turn off inline comments. ColonSeparated makes ':' the
                        // only key/value separator.
                        SetInlineComments(reader, false);
                        // A new array is passed, so this reader's separator set is independent of
                        // other readers.
                        SetKeyValueSeparators(reader, new char[] { ':' });
                        break;
                    case CacheStore.LineMode.Lenient:
                        SetInlineComments(reader, false);
                        // Lenient keeps the default key/value separators and only changes inline
                        // comments and whitespace handling.
                        SetIgnoreWhitespace(reader, true);
                        break;
                }

                return reader;
            }

            /// <summary>
            /// Runs once, before the first instance or static member is used, so the
            /// embedded-resource registration in InitializeModule happens before any parsing.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            static EncryptionState() {
                InitializeModule();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void InitializeRuntime() {
                // Calls the shared startup hook; ConfigParseException.RunInit and
                // SchemaVersionAttribute.InitRuntime make the same call.
                Bootstrap.StartupInitializer.Touch();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool IsEnabled() {
                // Always returns true, whatever the state; IsDisabled below always returns false.
                return true;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool IsDisabled() {
                return false;
            }

            /// <summary>
            /// This and the static helpers below take object arguments and cast them to the
            /// concrete type, so a wrong type throws InvalidCastException and a null receiver
            /// throws NullReferenceException.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void WriteComment(object writer, object text) {
                ((CacheStore.IndentWriter)writer).WriteComment((string)text);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool AdvanceEnumerator(object enumerator) {
                // Returns false once the enumerator moves past the last element, which ends Save's
                // leading-comment loop.
                return ((IEnumerator)enumerator).MoveNext();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void ReleaseResource(object resource) {
                ((IDisposable)resource).Dispose();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetSectionAt(object sections, int index) {
                // Index range checking is left to EntryCollection.GetAt; Save only passes indexes
                // below Count.
                return ((CacheStore.EntryCollection)sections).GetAt(index);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetSectionName(object section) {
                return ((CacheStore.CacheEntry)section).Name;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetSectionComment(object section) {
                return ((CacheStore.CacheEntry)section).GetComment();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void WriteKey(object writer, object key, object value) {
                ((CacheStore.IndentWriter)writer).WriteKey((string)key, (string)value);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetEntryAt(object section, int index) {
                return ((CacheStore.CacheEntry)section).GetAt(index);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static CacheStore.ItemKind GetKind(object item) {
                return ((CacheStore.CacheItem)item).Kind();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetEntryValue(object item) {
                return ((CacheStore.CacheItem)item).Value();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetEntryComment(object item) {
                return ((CacheStore.CacheItem)item).GetDescription();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static int GetEntryCount(object section) {
                return ((CacheStore.CacheEntry)section).GetCount();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static int GetSectionCount(object sections) {
                return ((CacheStore.EntryCollection)sections).Count;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void CloseOutput(object writer) {
                ((CacheStore.IndentWriter)writer).CloseWriter();
            }

            /// <summary>
            /// Closes a plain TextWriter, whereas CloseOutput goes through the IndentWriter
            /// wrapper.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void CloseWriter(object writer) {
                ((TextWriter)writer).Close();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void SetEndOfFile(object reader, bool value) {
                ((CacheStore.SettingsReader)reader).SetIsEndOfFile(value);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static CacheStore.ItemKind GetItemKind(object reader) {
                // Reports the kind of the item most recently read; Load calls it only after
                // ReadNextItem has returned true.
                return ((CacheStore.SettingsReader)reader).GetState();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetCommentText(object reader) {
                return ((CacheStore.SettingsReader)reader).GetCommentText();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static int AddPendingValue(object list, object value) {
                // Returns the index ArrayList.Add assigned, which equals the list's count before
                // the add; Load does not use it.
                return ((ArrayList)list).Add(value);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void AddComment(object section, object text) {
                ((CacheStore.CacheEntry)section).AddComment((string)text);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object FindSection(object sections, object name) {
                // Load treats a null result as "no section by this name".
                return ((CacheStore.EntryCollection)sections).FindByName((string)name);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void RemoveSection(object sections, object name) {
                ((CacheStore.EntryCollection)sections).RemoveByName((string)name);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetItemName(object reader) {
                return ((CacheStore.SettingsReader)reader).Name;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void AddSection(object sections, object section) {
                ((CacheStore.EntryCollection)sections).AddEntry((CacheStore.CacheEntry)section);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetValueText(object reader) {
                return ((CacheStore.SettingsReader)reader).GetValueText();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void AddKey(object section, object key, object value, object comment) {
                ((CacheStore.CacheEntry)section).AddKey((string)key, (string)value, (string)comment);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool ReadNextItem(object reader) {
                // A false result ends Load's loop; the finally block then closes the reader.
                return ((CacheStore.SettingsReader)reader).TryReadItem();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void CloseReader(object reader) {
                ((CacheStore.SettingsReader)reader).CloseReader();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void SetInlineComments(object reader, bool value) {
                ((CacheStore.SettingsReader)reader).SetInlineComments(value);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void SetKeyValueSeparators(object reader, object separators) {
                ((CacheStore.SettingsReader)reader).SetKeyValueSeparators((char[])separators);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void SetIgnoreWhitespace(object reader, bool value) {
                ((CacheStore.SettingsReader)reader).SetIgnoreWhitespace(value);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void InitializeModule() {
                EmbeddedResources.EmbeddedResourceLoader.EnsureRegistered();
            }
        }

        [Serializable]
        internal sealed class ConfigParseException : SystemException {
            /// <summary>
            /// Set only by the (message, reader) constructor; every other constructor leaves it
            /// null, which makes Line and Column return 0.
            /// </summary>
            private CacheStore.SettingsReader reader;
            /// <summary>
            /// Starts empty; only the parameterless constructor replaces it, with a catalog string.
            /// </summary>
            private string reason = "";

            [MethodImpl(MethodImplOptions.NoInlining)]
            [SpecialName]
            public int Column() {
                // Without a reader there is no position to report, so 0 stands for "unknown"; Line
                // follows the same rule.
                if (reader != null)
                    return GetColumn(reader);

                return 0;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            [SpecialName]
            public int Line() {
                if (reader != null)
                    return reader.GetLineNumber();

                return 0;
            }

            public override string Message {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get {
                    // With no reader the message is the plain base text. With one, the
                    // invariant-culture format string fetched by id receives the base message,
                    // then Line(), then Column().
                    if (reader == null) {
                        return base.Message;
                    }
                    return string.Format(CultureInfo.InvariantCulture, ResourceCatalog.AlgorithmFactory.GetString(2736), base.Message, Line(), Column());
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public ConfigParseException() {
                RunInit();
                // Unlike the other constructors, this one calls no base constructor with a
                // message, so Message comes from SystemException's default.
                reason = ResourceCatalog.AlgorithmFactory.GetString(2802);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public ConfigParseException(string message, CacheStore.SettingsReader reader)
                : base(message) {
                // Every instance constructor calls the startup hook before storing its own state.
                RunInit();
                // The reader is held rather than its position, so Line and Column report wherever
                // the reader is when they are read.
                this.reader = reader;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public ConfigParseException(string message, Exception innerException)
                : base(message, innerException) {
                RunInit();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            protected ConfigParseException(SerializationInfo info, StreamingContext context)
                : base(info, context) {
                // Only base data is restored here. The reader stays null, so a deserialized
                // instance reports line and column 0 and the plain base message.
                RunInit();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public override void GetObjectData(SerializationInfo info, StreamingContext context) {
                base.GetObjectData(info, context);
                // The two position values are added only when a reader is attached, each under a
                // name fetched from the resource catalog by id.
                if (reader != null) {
                    AddInfoValue(info, GetResourceString(2848), GetLine(reader));
                    AddInfoValue(info, GetResourceString(2872), GetColumn(reader));
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            static ConfigParseException() {
                // Registers embedded resources once, before the type is first used.
                InitStatics();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static int GetColumn(object reader) {
                return ((CacheStore.SettingsReader)reader).GetColumnNumber();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool IsActive() {
                return true;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool IsInactive() {
                return false;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object FormatMessage(object provider, object format, object args) {
                // Plain string.Format with an explicit provider; args must be an object array.
                return string.Format((IFormatProvider)provider, (string)format, (object[])args);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void RunInit() {
                Bootstrap.StartupInitializer.Touch();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetResourceString(int id) {
                // Looks up a string by numeric id in the resource catalog; GetObjectData uses it
                // for its value names.
                return ResourceCatalog.AlgorithmFactory.GetString(id);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static int GetLine(object reader) {
                return ((CacheStore.SettingsReader)reader).GetLineNumber();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void AddInfoValue(object info, object name, int value) {
                ((SerializationInfo)info).AddValue((string)name, value);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void InitStatics() {
                EmbeddedResources.EmbeddedResourceLoader.EnsureRegistered();
            }
        }

        /// <summary>
        /// Attribute whose constructor and static constructor only run the startup hook and the
        /// resource registration.
        /// </summary>
        internal class SchemaVersionAttribute : Attribute {
            [MethodImpl(MethodImplOptions.NoInlining)]
            public SchemaVersionAttribute(ulong version) {
                // The version argument is not stored on the instance.
                InitRuntime();
            }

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
            /// Decides how Save writes this item: as name and value when Key, otherwise as a
            /// comment from description.
            /// </summary>
            private CacheStore.ItemKind valueKind;
            private string name;
            private string value;
            private string description;

            [MethodImpl(MethodImplOptions.NoInlining)]
            [SpecialName]
            public CacheStore.ItemKind Kind() {
                // Returns the stored kind; Save and GetKind read it through this method.
                return valueKind;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            [SpecialName]
            public void SetKind(CacheStore.ItemKind kind) {
                // Changing the kind changes how Save writes this item on the next save.
                valueKind = kind;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            [SpecialName]
            public string Value() {
                // Returns the raw value text, which Save passes to WriteKey unchanged for Key
                // items.
                return value;
            }
        }
    }
}
