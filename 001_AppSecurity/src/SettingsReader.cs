using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

namespace App.Security
{
  internal sealed partial class CacheStore
  {
    internal partial class SettingsReader
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      private int PeekChar()
      {
        return reader.Peek();
      }

      /// <summary>
      /// Reads one character and moves the line and column on; -1 at end of input.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      private int ReadChar()
      {
        int ch = reader.Read();
        if (ch == '\n')
        {
          lineNumber++;
          columnNumber = 1;
        }
        else if (ch != -1)
        {
          columnNumber++;
        }
        return ch;
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      private bool IsCommentChar(int ch)
      {
        return Array.IndexOf(commentChars, (char)ch) >= 0;
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      private bool IsLineEnd(int ch)
      {
        return ch == '\n' || ch == -1;
      }

      /// <summary>
      /// Skips tabs, spaces and carriage returns, never the newline.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      private void SkipWhitespace()
      {
        int ch = PeekChar();
        while (ch == ' ' || ch == '\t' || ch == '\r')
        {
          ReadChar();
          ch = PeekChar();
        }
      }

      /// <summary>
      /// Reads the rest of a line after a value or a section header: when comments are accepted
      /// there (inlineComments), a comment character starts the item's comment; other text is dropped.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      private void ReadLineEnd(StringBuilder kept)
      {
        int ch;
        while (!IsLineEnd(ch = ReadChar()))
        {
          if (inlineComments && IsCommentChar(ch))
          {
            ReadComment();
            return;
          }
          if (kept != null)
          {
            AppendChar(kept, (char)ch);
          }
        }
      }

      /// <summary>
      /// "[name]": the name between the brackets, trimmed. A line that ends before ']' throws.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      private void ReadSectionName()
      {
        ReadChar();
        int ch;
        // Peeked first, so an error reports the header's own line.
        while ((ch = PeekChar()) != ']')
        {
          if (IsLineEnd(ch))
          {
            throw new ConfigParseException("Section header without ']'", this);
          }
          AppendChar(keyBuilder, (char)ReadChar());
        }
        ReadChar();
        TrimBuilder(keyBuilder);
        state = ItemKind.Section;
        ReadLineEnd(null);
      }

      /// <summary>
      /// "key = value": the key up to the first key/value separator and the value up to the line
      /// end or its comment, both trimmed. A line with no separator throws.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      private void ReadKeyEntry()
      {
        int ch;
        while (Array.IndexOf(keyValueSeparators, (char)(ch = PeekChar())) < 0)
        {
          if (IsLineEnd(ch))
          {
            throw new ConfigParseException("Key without a separator", this);
          }
          AppendChar(keyBuilder, (char)ReadChar());
        }
        ReadChar();
        ReadLineEnd(valueBuilder);
        TrimBuilder(keyBuilder);
        TrimBuilder(valueBuilder);
        state = ItemKind.Key;
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static void CloseTextReader(object textReader)
      {
        ((TextReader)textReader).Close();
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static void DisposeInstance(object target, bool disposing)
      {
        ((SettingsReader)target).Dispose(disposing);
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static void SuppressFinalization(object target)
      {
        GC.SuppressFinalize(target);
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static void RemoveText(object builder, int start, int length)
      {
        ((StringBuilder)builder).Remove(start, length);
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static int GetTextLength(object builder)
      {
        return ((StringBuilder)builder).Length;
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static void AppendChar(object builder, char value)
      {
        ((StringBuilder)builder).Append(value);
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static void AppendText(object builder, object text)
      {
        ((StringBuilder)builder).Append((string)text);
      }

      /// <summary>
      /// Drops the end-of-input mark (char)-1 that ReadComment appends at the end of the text,
      /// then trims the given characters from both ends; null trims white space.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static object NormalizeText(object text, object trimChars)
      {
        return ((string)text).TrimEnd('\uffff').Trim((char[])trimChars);
      }
    }
  }
}
