/*
 * Writes INI-style text to a StreamWriter: section headers as [name] with an optional trailing
 * comment, key = value lines and comment lines, each prefixed by the current indent and ended with
 * lineSeparator. A WriterState field orders the calls: the writer starts in Initial, WriteComment
 * moves Initial to Started, WriteSection moves any open state to Section, and CloseWriter moves to
 * Closed. WriteKey is accepted only after a section has been written, and every public write
 * throws InvalidOperationException once CloseWriter has run. Dispose closes both the writer and
 * its underlying stream, guarded by the disposed flag so it acts once.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

namespace App.Security
{
    internal sealed partial class CacheStore
    {
        internal partial class IndentWriter : IDisposable
        {
            /// <summary>
            /// Target of every write; closed by both CloseWriter and Dispose.
            /// </summary>
            private TextWriter inner;
            /// <summary>
            /// Captured from the StreamWriter at construction so Dispose can close the stream
            /// directly.
            /// </summary>
            private Stream baseStream;
            /// <summary>
            /// Starting at Initial means WriteKey fails until WriteSection has run.
            /// </summary>
            private WriterState state = WriterState.Initial;
            /// <summary>
            /// The comment character, as the reader's default. quoteValues turns value quoting on.
            /// </summary>
            private char commentChar = ';';
            private string lineSeparator = "\r\n";
            /// <summary>
            /// Written in front of every line; it starts empty.
            /// </summary>
            private StringBuilder indent = new StringBuilder();
            /// <summary>
            /// False by default, which leaves values unquoted.
            /// </summary>
            private bool quoteValues;
            /// <summary>
            /// Set by Dispose so a second call returns at once.
            /// </summary>
            private bool disposed;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public IndentWriter(StreamWriter writer)
            {
                inner = writer;
                // A null writer fails here with NullReferenceException when BaseStream is read.
                baseStream = (Stream)GetBaseStream(writer);
            }

            /// <summary>
            /// Writes "[name]" and the section's comment, if any; keys may follow from then on.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void WriteSection(string name, string comment)
            {
                ThrowIfClosed();
                // Allowed from any state but Closed, including Initial. Example: name main and a
                // null comment write [main] followed by lineSeparator; a null name writes []
                // because string.Concat treats null as empty.
                state = WriterState.Section;
                WriteLine((string)ConcatThreeStrings("[", name, "]") + FormatComment(comment));
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void WriteKey(string key, string value)
            {
                // EnsureReady lets only the Section state through.
                EnsureReady();
                // Example with quoting off: key port and value 80 give port = 80 followed by
                // lineSeparator, provided 80 holds no resource-3410 text. With quoting off, a null
                // value throws NullReferenceException inside ReplaceText.
                WriteLine((string)ConcatThreeStrings(key, " = ", EscapeValue(value)));
            }

            /// <summary>
            /// Flushes and closes the writer and its stream; nothing can be written afterwards.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void CloseWriter()
            {
                CloseWriter(inner);
                // The state changes only after the close returns, so a Close that throws leaves
                // the state as it was.
                state = WriterState.Closed;
            }

            /// <summary>
            /// Writes one comment line: the comment character, then resource string 320, then the message.
            /// Any writer state except Closed is accepted.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void WriteComment(string message)
            {
                ThrowIfClosed();
                // A comment before any section only moves Initial to Started, which still rejects
                // keys; in the Section state nothing changes, so keys may still follow a comment.
                if (state == WriterState.Initial)
                {
                    state = WriterState.Started;
                }
                if (message != null)
                {
                    WriteLine(string.Concat(commentChar, GetResourceString(320), message));
                }
                else
                {
                    // A null message writes just the indent and the separator, giving a blank
                    // line.
                    WriteLine("");
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void Dispose()
            {
                // Passing true makes Dispose call SuppressFinalization once the closes have run.
                Dispose(true);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            protected virtual void Dispose(bool disposing)
            {
                if (disposed)
                {
                    return;
                }
                // The writer is closed before the stream so its buffered text is flushed into a
                // stream that is still open; the reverse order would make that flush fail.
                inner.Close();
                baseStream.Close();
                // Set only after both closes succeed, so if one throws, a later Dispose tries
                // again.
                disposed = true;
                if (disposing)
                {
                    SuppressFinalization(this);
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private string EscapeValue(string value)
            {
                // Values are quoted only when quoteValues is set. Every occurrence of resource
                // string 3410 is then removed, including any inside the added quotes.
                if (!quoteValues)
                {
                    return SanitizeValue(value);
                }
                // ConcatObjects uses string.Concat over objects, so a null value becomes just the
                // two quote characters rather than throwing.
                return SanitizeValue(ConcatObjects('"', value, '"') as string);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private void EnsureReady()
            {
                ThrowIfClosed();
                // Section passes; Initial and Started throw with resource 3304, so keys need a
                // section first.
                switch (state)
                {
                    case WriterState.Initial:
                    case WriterState.Started:
                        throw new InvalidOperationException(GetResourceString(3304) as string);
                    case WriterState.Closed:
                        throw new InvalidOperationException(GetResourceString(3366) as string);
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private void ThrowIfClosed()
            {
                // Every public write calls this first, so nothing reaches inner after CloseWriter.
                if (state == WriterState.Closed)
                {
                    throw new InvalidOperationException(GetResourceString(3366) as string);
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private string FormatComment(string value)
            {
                // Null gives an empty string with no prefix. Otherwise the result is resource 320,
                // comment char, resource 320, then the value.
                if (value == null)
                {
                    return "";
                }
                // An object array is used because the comment char is a char;
                // string.Concat(object[]) converts each part with ToString.
                object[] parts = new object[4];
                parts[0] = GetResourceString(320);
                parts[1] = commentChar;
                parts[2] = GetResourceString(320);
                parts[3] = value;
                return (string)ConcatArray(parts);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private void WriteIndented(string text)
            {
                // Whatever the indent holds is written in front of every line. It is read here but
                // never cleared.
                WriteText(inner, ConcatStrings(indent.ToString(), text));
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private void WriteLine(string text)
            {
                // Every line ends with lineSeparator rather than Environment.NewLine.
                WriteIndented(ConcatStrings(text, lineSeparator) as string);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private string SanitizeValue(string value)
            {
                return ReplaceText(value, GetResourceString(3410), "") as string;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            static IndentWriter()
            {
                // Runs InitializeStatics, and so EmbeddedResourceLoader.EnsureRegistered, once
                // before the class is first used.
                InitializeStatics();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetResourceString(int id)
            {
                return ResourceCatalog.AlgorithmFactory.PccHb0Wiv(id);
            }

            /// <summary>
            /// Like the other static helpers below, this takes object arguments and casts them, so
            /// a wrong type fails with InvalidCastException.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static int GetBufferLength(object builder)
            {
                return ((StringBuilder)builder).Length;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object AppendChar(object builder, char value)
            {
                return ((StringBuilder)builder).Append(value);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void InitializeDependencies()
            {
                Bootstrap.StartupInitializer.Touch();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetBaseStream(object writer)
            {
                return ((StreamWriter)writer).BaseStream;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void CloseWriter(object writer)
            {
                ((TextWriter)writer).Close();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object ConcatThreeStrings(object first, object second, object third)
            {
                return string.Concat((string)first, (string)second, (string)third);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object ConcatArray(object values)
            {
                // string.Concat(object[]) treats null elements as empty strings.
                return string.Concat((object[])values);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void SuppressFinalization(object target)
            {
                GC.SuppressFinalize(target);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object ConcatObjects(object first, object second, object third)
            {
                return string.Concat(first, second, third);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object ConcatStrings(object first, object second)
            {
                return string.Concat((string)first, (string)second);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void WriteText(object writer, object text)
            {
                ((TextWriter)writer).Write((string)text);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object ReplaceText(object text, object oldValue, object newValue)
            {
                // string.Replace with an empty newValue deletes each match of oldValue.
                return ((string)text).Replace((string)oldValue, (string)newValue);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void InitializeStatics()
            {
                EmbeddedResources.EmbeddedResourceLoader.EnsureRegistered();
            }
        }
    }
}
