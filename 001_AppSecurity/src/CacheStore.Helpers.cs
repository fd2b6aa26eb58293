using System;
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace App.Security
{
	// CacheStore's own small helpers: streams, text, encodings and the cipher. The callers cast
	// most results, so each helper returns the concrete type the cast expects.
	internal sealed partial class CacheStore
	{
		// The protection's start-up hook, which loads nothing here.
		private static void ResetState() => EmbeddedResources.EmbeddedResourceLoader.EnsureRegistered();

		/// <summary>
		/// string.Concat treats a null argument as empty, so a null part adds nothing to the
		/// result.
		/// </summary>
		internal static string ConcatStrings(object first, object second) => string.Concat(first, second);

		internal static string ConcatThree(object first, object second, object third) => string.Concat(first, second, third);

		internal static string ConcatThreeStrings(string first, string second, string third) => string.Concat(first, second, third);

		internal static string ConcatFour(object first, object second, object third, object fourth) => string.Concat(first, second, third, fourth);

		/// <summary>
		/// Null elements of the array become empty text, and the parts are joined with no
		/// separator.
		/// </summary>
		internal static string ConcatArray(object[] parts) => string.Concat(parts);

		/// <summary>
		/// A non-string argument throws InvalidCastException. An empty oldValue makes Replace throw
		/// ArgumentException.
		/// </summary>
		internal static string ReplaceText(object text, object oldValue, object newValue) => ((string)text).Replace((string)oldValue, (string)newValue);

		/// <summary>
		/// ToUpper uses the current culture, so the same input can give different text under
		/// different locales.
		/// </summary>
		internal static string ToUpperCase(string text) => text.ToUpper();

		/// <summary>
		/// ToLower is culture-sensitive as well.
		/// </summary>
		internal static string NormalizeCase(object text) => ((string)text).ToLower();

		/// <summary>
		/// Throws ArgumentOutOfRangeException when start plus length runs past the end of the text.
		/// </summary>
		internal static string SubstringOf(object text, int start, int length) => ((string)text).Substring(start, length);

		internal static string SubstringFrom(object text, int start) => ((string)text).Substring(start);

		internal static string TrimStartChars(object text, char[] chars) => ((string)text).TrimStart(chars);

		internal static char GetCharAt(string text, int index) => text[index];

		internal static int GetStringLength(string text) => text.Length;

		internal static int LengthOf(object text) => ((string)text).Length;

		internal static string[] SplitText(string text, char[] separators) => text.Split(separators);

		internal static object ParseEnum(Type enumType, object value) => Enum.Parse(enumType, (string)value);

		internal static Type TypeFromHandle(RuntimeTypeHandle handle) => Type.GetTypeFromHandle(handle);

		internal static string ToBase64Text(byte[] data) => Convert.ToBase64String(data);

		/// <summary>
		/// Convert.ToByte throws OverflowException for any char above 255.
		/// </summary>
		internal static byte CharToByte(char value) => Convert.ToByte(value);

		internal static IDictionaryEnumerator GetTableEnumerator(Hashtable table) => table.GetEnumerator();

		internal static bool MoveNextEntry(IEnumerator entries) => entries.MoveNext();

		internal static object GetEntryKey(IDictionaryEnumerator entries) => entries.Key;

		/// <summary>
		/// Hashtable.Add throws ArgumentException for a key that is already present, and for a null
		/// key.
		/// </summary>
		internal static void AddLookupEntry(Hashtable table, object key, object value) => table.Add(key, value);

		internal static void CloseWriter(TextWriter writer) => writer.Close();

		internal static void CloseStream(Stream stream) => stream.Close();

		internal static void WriteBytes(Stream stream, byte[] buffer, int offset, int count) => stream.Write(buffer, offset, count);

		internal static int ReadStream(Stream stream, byte[] buffer, int offset, int count) => stream.Read(buffer, offset, count);

		internal static long GetStreamLength(Stream stream) => stream.Length;

		internal static byte[] ToByteArray(MemoryStream stream) => stream.ToArray();

		// Text goes through the same encoder as the key builders' seeds.
		internal static byte[] ToByteArray(string text) => ByteEncoder.Encode(text);

		/// <summary>
		/// UTF-16 little-endian, two bytes per char for most text. For example, "AB" becomes four
		/// bytes.
		/// </summary>
		internal static Encoding GetUnicodeEncoding() => new UnicodeEncoding();

		internal static byte[] GetEncodedBytes(Encoding encoding, string text) => encoding.GetBytes(text);

		internal static string GetDecodedString(Encoding encoding, byte[] bytes, int index, int count) => encoding.GetString(bytes, index, count);

		/// <summary>
		/// An existing directory is not an error. The existing one is returned.
		/// </summary>
		internal static DirectoryInfo CreateDirectory(string path) => Directory.CreateDirectory(path);

		/// <summary>
		/// Returns null for a root path, which callers would then pass on.
		/// </summary>
		internal static string GetDirectoryName(string path) => Path.GetDirectoryName(path);

		/// <summary>
		/// The key and IV lengths passed to the transform factories must be sizes this algorithm
		/// accepts, or the call throws.
		/// </summary>
		internal static SymmetricAlgorithm GetProviderInstance() => new RijndaelManaged();

		internal static void SetCipherMode(SymmetricAlgorithm algorithm, CipherMode mode) => algorithm.Mode = mode;

		internal static ICryptoTransform CreateEncryptor(SymmetricAlgorithm algorithm, byte[] key, byte[] iv) => algorithm.CreateEncryptor(key, iv);

		internal static ICryptoTransform CreateDecryptor(SymmetricAlgorithm algorithm, byte[] key, byte[] iv) => algorithm.CreateDecryptor(key, iv);

		/// <summary>
		/// Writes the final padded block. Until it runs, the output is incomplete, and a second
		/// call throws.
		/// </summary>
		internal static void FlushCryptoStream(CryptoStream stream) => stream.FlushFinalBlock();

		internal static void ShowMessage(string text) => System.Windows.Forms.MessageBox.Show(text);

		// Encrypts what the stream holds; Decode is its reverse for the same key choice.
		internal static byte[] EncryptWith(CacheStore store, MemoryStream source, bool useDecryptKeys) => store.EncryptStream(source, useDecryptKeys);

		internal byte[] Decode(MemoryStream source, bool useDecryptKeys) => DecryptStream(source, useDecryptKeys);
	}
}
