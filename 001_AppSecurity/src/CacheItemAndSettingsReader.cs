using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace App.Security
{
  internal sealed partial class CacheStore
  {
    internal partial class CacheItem
    {
      /// <summary>
      /// Stores the value, kind and description as given, with no checks.
      /// </summary>
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      protected internal CacheItem(string name, string value, ItemKind kind, string description)
      {
        this.name = name;
        this.value = value;
        valueKind = kind;
        this.description = description;
      }

      public string Name
      {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
          return name;
        }
      }

      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      [System.Runtime.CompilerServices.SpecialName]
      public void SetValue(string text)
      {
        value = text;
      }

      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      [System.Runtime.CompilerServices.SpecialName]
      public string GetDescription()
      {
        return description;
      }

      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      [System.Runtime.CompilerServices.SpecialName]
      public void SetDescription(string text)
      {
        description = text;
      }
    }

    internal partial class SettingsReader : IDisposable
    {
      /// <summary>
      /// Line and column counting is 1-based; the first character of the input is at line 1, column
      /// 1.
      /// </summary>
      private int lineNumber = 1, columnNumber = 1;
      private ItemKind state = ItemKind.Empty;
      private TextReader reader;
      private bool isEndOfFile;
      private StringBuilder keyBuilder = new StringBuilder(), valueBuilder = new StringBuilder(), commentBuilder = new StringBuilder();
      private ReadStatus readStatus = ReadStatus.Initial;
      private bool hasComment;
      private bool isDisposed;
      private bool ignoreWhitespace, inlineComments = true;
      private char[] commentChars = new char[1] { ';' }, keyValueSeparators = new char[1] { '=' };

      /// <summary>
      /// The reader opens the file here and owns it, closing it on CloseReader or Dispose.
      /// </summary>
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      public SettingsReader(string filePath)
      {
        reader = new StreamReader(filePath);
      }

      /// <summary>
      /// The given reader is closed by CloseReader and Dispose, so the caller should not keep using
      /// it afterwards.
      /// </summary>
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      public SettingsReader(TextReader textReader)
      {
        reader = textReader;
      }

      /// <summary>
      /// Reads exactly one item and returns true while more input may follow. After end of input or
      /// CloseReader it returns false and reads nothing.
      /// </summary>
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      public bool TryReadItem()
      {
        if (readStatus == ReadStatus.EndOfFile || readStatus == ReadStatus.Closed)
        {
          return false;
        }
        readStatus = ReadStatus.Interactive;
        return ReadItem();
      }

      /// <summary>
      /// Keeps reading until a section header is current or input runs out. On false, the last item
      /// read is not a section.
      /// </summary>
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      public bool TryReadNextSection()
      {
        bool result;
        do
        {
          result = TryReadItem();
        }
        while (result && state != ItemKind.Section);
        return result;
      }

      /// <summary>
      /// Stops at the next key within the current section. Reaching a section header returns false
      /// and leaves that header as the current item, so the caller can read it next.
      /// </summary>
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      public bool TryReadKey()
      {
        bool result;
        do
        {
          result = TryReadItem();
          if (state == ItemKind.Section)
          {
            return false;
          }
          if (state == ItemKind.Key)
          {
            return result;
          }
        }
        while (result);
        return result;
      }

      /// <summary>
      /// Buffers are flushed first, so Name, value and comment are empty once the reader is closed.
      /// Setting Closed makes TryReadItem return false from then on.
      /// </summary>
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      public void CloseReader()
      {
        FlushBuffers();
        readStatus = ReadStatus.Closed;
        if (reader != null)
        {
          CloseTextReader(reader);
        }
      }

      public string Name
      {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
          return keyBuilder.ToString();
        }
      }

      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      [System.Runtime.CompilerServices.SpecialName]
      public string GetValueText()
      {
        return valueBuilder.ToString();
      }

      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      [System.Runtime.CompilerServices.SpecialName]
      public ItemKind GetState()
      {
        return state;
      }

      /// <summary>
      /// Returns null when the last item had no comment, and an empty string when it had one with
      /// no text.
      /// </summary>
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      [System.Runtime.CompilerServices.SpecialName]
      public string GetCommentText()
      {
        if (!hasComment)
        {
          return null;
        }
        return commentBuilder.ToString();
      }

      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      [System.Runtime.CompilerServices.SpecialName]
      public int GetLineNumber()
      {
        return lineNumber;
      }

      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      [System.Runtime.CompilerServices.SpecialName]
      public int GetColumnNumber()
      {
        return columnNumber;
      }

      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      [System.Runtime.CompilerServices.SpecialName]
      public bool IsEndOfFile()
      {
        return isEndOfFile;
      }

      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      [System.Runtime.CompilerServices.SpecialName]
      public void SetIsEndOfFile(bool value)
      {
        isEndOfFile = value;
      }

      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      [System.Runtime.CompilerServices.SpecialName]
      public ReadStatus GetReadStatus()
      {
        return readStatus;
      }

      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      [System.Runtime.CompilerServices.SpecialName]
      public bool GetIgnoreWhitespace()
      {
        return ignoreWhitespace;
      }

      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      [System.Runtime.CompilerServices.SpecialName]
      public void SetIgnoreWhitespace(bool value)
      {
        ignoreWhitespace = value;
      }

      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      [System.Runtime.CompilerServices.SpecialName]
      public bool GetInlineComments()
      {
        return inlineComments;
      }

      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      [System.Runtime.CompilerServices.SpecialName]
      public void SetInlineComments(bool value)
      {
        inlineComments = value;
      }

      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      public void Dispose()
      {
        DisposeInstance(this, true);
      }

      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      public char[] GetUnusedSeparators()
      {
        return new char[0];
      }

      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      public void SetUnusedSeparators(char[] separators)
      {
      }

      /// <summary>
      /// Hands out a copy, so callers cannot change the separators in use without going through
      /// SetKeyValueSeparators.
      /// </summary>
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      public char[] GetKeyValueSeparators()
      {
        char[] copy = new char[keyValueSeparators.Length];
        Array.Copy(keyValueSeparators, 0, copy, 0, keyValueSeparators.Length);
        return copy;
      }

      /// <summary>
      /// The array must hold at least one separator; an empty array throws. The array is stored as
      /// given, not copied, so later changes by the caller take effect.
      /// </summary>
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      public void SetKeyValueSeparators(char[] separators)
      {
        if (separators.Length < 1)
          throw new ArgumentException(GetString(2900));
        keyValueSeparators = separators;
      }

      /// <summary>
      /// The isDisposed flag makes repeat calls do nothing. The reader is closed on both the
      /// dispose and finalizer paths. Finalization is suppressed only on the dispose path.
      /// </summary>
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      protected virtual void Dispose(bool disposing)
      {
        if (isDisposed)
        {
          return;
        }
        CloseTextReader(reader);
        isDisposed = true;
        if (disposing)
        {
          SuppressFinalization(this);
        }
      }

      /// <summary>
      /// Returns the reader to an empty item with no comment. ReadItem calls it before every item,
      /// so no values carry over from the previous item.
      /// </summary>
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      private void FlushBuffers()
      {
        RemoveText(keyBuilder, 0, keyBuilder.Length);
        RemoveText(valueBuilder, 0, GetTextLength(valueBuilder));
        RemoveText(commentBuilder, 0, GetTextLength(commentBuilder));
        state = ItemKind.Empty;
        hasComment = false;
      }

      /// <summary>
      /// Parses one item from the current position. The next character is peeked before the buffers
      /// are flushed, so it stays in the stream for whichever branch handles it. Only the comment
      /// and newline branches consume it here.
      /// </summary>
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      private bool ReadItem()
      {
        bool result = true;
        int ch = PeekChar();
        FlushBuffers();
        // A comment line leaves the state Empty, so callers that skip ahead pass over it like a
        // blank line. Its text stays available through GetCommentText until the next read flushes
        // it.
        if (IsCommentChar(ch))
        {
          state = ItemKind.Empty;
          ReadChar();
          ReadComment();
          return result;
        }
        switch (ch)
        {
          // End of input is the only case that returns false. From then on TryReadItem returns
          // false without reading again.
          case -1:
            readStatus = ReadStatus.EndOfFile;
            result = false;
            break;
          // Leading tabs, spaces and carriage returns are skipped, then parsing restarts at the
          // next character. The recursive call sets the state and readStatus, but its return value
          // is dropped, so this branch always returns true.
          case '\t':
          case '\r':
          case ' ':
            SkipWhitespace();
            ReadItem();
            break;
          // A bare newline is a blank line. Only the newline is consumed, the state stays Empty,
          // and the call still returns true.
          case '\n':
            ReadChar();
            break;
          case '[':
            ReadSectionName();
            break;
          default:
            ReadKeyEntry();
            break;
        }
        return result;
      }

      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      private void ReadComment()
      {
        int ch = -1;
        SkipWhitespace();
        hasComment = true;
        // The loop appends every character read, including the one that ends the line.
        // TrimBuilder then passes the whole collected text through NormalizeText.
        do
        {
          ch = ReadChar();
          AppendChar(commentBuilder, (char)ch);
        }
        while (!IsLineEnd(ch));
        TrimBuilder(commentBuilder);
      }

      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      private void TrimBuilder(StringBuilder builder)
      {
        // The text is copied before the builder is emptied, because the builder is then refilled
        // from that copy.
        string text = builder.ToString();
        builder.Remove(0, GetTextLength(builder));
        AppendText(builder, NormalizeText(text, null));
      }
    }
  }
}
