using System;
using System.IO;
using System.Security.Cryptography;

namespace App.Security
{
	internal sealed partial class CacheStore
	{
		private string encryptKey = "";
		private string decryptKey = "";
		private string encryptIv = "";
		private string decryptIv = "";
		private static string CachedValue01;
		private static bool CachedLoaded01;
		private static string CachedValue02;
		private static bool CachedLoaded02;
		private static string CachedValue03;
		private static bool CachedLoaded03;
		private static string CachedValue04;
		private static bool CachedLoaded04;
		private static string CachedValue05;
		private static bool CachedLoaded05;
		private static string CachedValue06;
		private static bool CachedLoaded06;
		private static string CachedValue07;
		private static bool CachedLoaded07;
		private static string CachedValue08;
		private static bool CachedLoaded08;
		private static string CachedValue09;
		private static bool CachedLoaded09;
		private static string CachedValue10;
		private static bool CachedLoaded10;
		private static string CachedValue11;
		private static bool CachedLoaded11;
		private static string CachedValue12;
		private static bool CachedLoaded12;
		private static string CachedValue13;
		private static bool CachedLoaded13;
		private static string CachedValue14;
		private static bool CachedLoaded14;

		public CacheStore ()
		{
			ResetState ();
			// ResetState runs first, then all four key and IV strings are set. Every transform
			// method reads these fields on each call, so they must be filled before any of them is
			// used.
			encryptKey = (string)BoxInt (494);
			encryptIv = (string)BoxInt (562);
			decryptKey = (string)BoxInt (598);
			decryptIv = (string)BoxInt (666);
		}

		internal void ResolveSalt ()
		{
			string salt = (string)BoxInt (436);
			// The salt is extended only when it is exactly 12 chars long. Any other length is left
			// as it is.
			if (salt.Length == 12)
			{
				salt = ConcatStrings (salt, ResourceLookup.ResourceTable.PccHb0Wiv(488));
			}
		}

		public byte[] DecryptFileBytes(string path, bool useDecryptKeys)
		{
			byte[] fileBytes;
			using (FileStream input = new FileStream (path, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				fileBytes = new byte[(int) GetStreamLength(input)];
				input.Read (fileBytes, 0, fileBytes.Length );
				CloseStream(input);
			}
			MemoryStream buffer = new MemoryStream ();
			WriteBytes(buffer, fileBytes, 0, fileBytes.Length);
			return EncryptStream(buffer, useDecryptKeys);
		}

		public void SaveTransformedFile(string text, string path)
		{
			byte[] textBytes = GetEncodedBytes(GetUnicodeEncoding(), text);
			MemoryStream buffer = new MemoryStream ();
			WriteBytes(buffer, textBytes, 0, textBytes.Length);
			// The text is written with the decrypt key set (true). DecryptFileToText reads with
			// the same set and the same Unicode encoding, and both must stay in step for a saved
			// file to read back.
			byte[] encrypted = EncryptStream(buffer, true);
			// A FileStream does not create missing folders, so the directory has to exist first.
			// FileMode.Create then empties any existing file.
			CreateDirectory(GetDirectoryName(path));
			using (FileStream output = new FileStream (path, FileMode.Create, FileAccess.ReadWrite))
			{
				WriteBytes(output, encrypted, 0, encrypted.Length);
				CloseStream(output);
			}
		}

		public string DecryptFileToText(string path)
		{
			byte[] fileBytes;
			using (FileStream input = new FileStream (path, FileMode.Open, FileAccess.Read))
			{
				fileBytes = new byte[ (int) GetStreamLength(input)];
				input.Read ( fileBytes, 0, fileBytes.Length );
				CloseStream(input);
			}
			var buffer = new MemoryStream ();
			WriteBytes(buffer, fileBytes, 0, fileBytes.Length);
			byte[] decrypted = DecryptStream(buffer, true);
			return GetDecodedString(GetUnicodeEncoding(), decrypted, 0, decrypted.Length );
		}

		public byte[] ReadFileWithKey(string path, byte[] key)
		{
			byte[] fileBytes;
			using (FileStream input = new FileStream (path, FileMode.Open, FileAccess.Read, FileShare.Read )) 
			{
				fileBytes = new byte[(int) GetStreamLength(input)];
				ReadStream(input, fileBytes, 0, fileBytes.Length );
				CloseStream (input);
			}
			// The key comes from the caller, but the IV is always the stored encrypt IV, whatever
			// key is passed.
			return EncryptBytes(fileBytes, Array.ConvertAll(encryptIv.ToCharArray(), CharToByte), key);
		}

		public byte[] EncryptStream(MemoryStream source, bool useDecryptKeys)
		{
			int errorCode = 0;
			try
			{
				string key = encryptKey;
				string iv = encryptIv;
				if (useDecryptKeys)
				{
					key = decryptKey;
					iv = decryptIv;
				}
				// Each char becomes exactly one byte through CharToByte, so the key's char count
				// must be a key size the provider accepts, and the IV's must equal its block size.
				byte[] keyBytes = new byte[key.Length];
				for (int i = 0; GetStringLength(key) > i; i++)
				{
					keyBytes[i] = CharToByte(key[i]);
				}
				byte[] ivBytes = new byte[GetStringLength(iv)];
				for (int i = 0; i < iv.Length; i++)
				{
					ivBytes[i] = CharToByte(GetCharAt(iv, i));
				}
				var algorithm = GetProviderInstance();
				SetCipherMode(algorithm, CipherMode.CBC);
				var encryptor = algorithm.CreateEncryptor (keyBytes, ivBytes);
				var output = new MemoryStream ();
				var cryptoStream = new CryptoStream (output, encryptor, CryptoStreamMode.Write);
				byte[] data = ToByteArray(source);
				WriteBytes(cryptoStream, data, 0, data.Length);
				// The final padded block is written only by FlushFinalBlock, so it has to come
				// before output.ToArray(); read earlier and the result is cut short. In CBC the
				// output is always a whole number of blocks: with a 16-byte block, 20 input bytes
				// give 32.
				cryptoStream.FlushFinalBlock();
				byte[] result = output.ToArray();
				CloseStream(output);
				cryptoStream.Close();
				return result;
			}
			catch (Exception ex)
			{
				// Showing the message can throw too, for example when no UI is available. It is
				// swallowed so the fallback return still runs.
				try
				{
					System.Windows.Forms.MessageBox.Show(string.Concat((string)BoxInt(702), errorCode.ToString(), (string)BoxInt(320), ex.ToString()));
				}
				catch {}
			}
			// Any failure, including a key or IV the provider rejects, ends here with a
			// one-element array holding 0, not null and not an exception. A result of length 1 can
			// never be valid CBC output, so callers can test for it.
			return new byte[1];
		}

		public byte[] EncryptBytes(byte [] data, byte[] iv, byte[] key)
		{
			int errorCode = 0;
			try
			{
				var algorithm = GetProviderInstance();
				algorithm.Mode = CipherMode.CBC;
				var encryptor = CreateEncryptor(algorithm, key, iv);
				var output = new MemoryStream() ;
				var cryptoStream = new CryptoStream( output, encryptor, CryptoStreamMode.Write);
				cryptoStream.Write(data, 0, data.Length);
				cryptoStream.FlushFinalBlock();
				var result = ToByteArray(output);
				CloseStream(output);
				CloseStream(cryptoStream);
				return result;
			}
			catch (Exception ex)
			{
				try
				{
					System.Windows.Forms.MessageBox.Show(ConcatFour(BoxInt(702), errorCode.ToString(), BoxInt(320), ex.ToString()));
				}
				catch {}
			}
			return new byte[1];
		}

		public byte[] TransformBytes(byte[] data, bool useDecryptKeys)
		{
			int errorCode = 0;
			try
			{
				string key = encryptKey;
				string iv = encryptIv;
				if (useDecryptKeys)
				{
					key = decryptKey;
					iv = decryptIv;
				}
				byte[] keyBytes = new byte[key.Length];
				for (int i = 0; i < key.Length; i++)
				{
					keyBytes[i] = CharToByte(key[i]);
				}
				byte[] ivBytes = new byte[GetStringLength(iv)];
				for (int i = 0; GetStringLength(iv) > i; i++)
				{
					ivBytes[i] = CharToByte(iv[i]);
				}
				var algorithm = GetProviderInstance();
				SetCipherMode(algorithm, CipherMode.CBC);
				var encryptor = algorithm.CreateEncryptor (keyBytes, ivBytes);
				var output = new MemoryStream ();
				var cryptoStream = new CryptoStream (output, encryptor, CryptoStreamMode.Write);
				WriteBytes(cryptoStream, data, 0, data.Length );
				cryptoStream.FlushFinalBlock ();
				var result = ToByteArray(output);
				CloseStream (output);
				CloseStream (cryptoStream);
				return result;
			}
			catch (Exception ex)
			{
				try
				{
					ShowMessage (ConcatFour(ResourceLookup.ResourceTable.PccHb0Wiv(702), errorCode.ToString () , BoxInt(320), ex.ToString()));
				}
				catch {}
			}
			return new byte[1];
		}

		/// <summary>
		/// Only the IV is picked by the flag. The key is the caller's and must be a length the
		/// provider accepts.
		/// </summary>
		public byte[] TransformStream(MemoryStream source, byte[] key, bool useDecryptKeys)
		{
			int errorCode = 0;
			try
			{
				string iv = encryptIv;
				if (useDecryptKeys)
				{
					iv = decryptIv;
				}
				byte[] ivBytes = new byte[iv.Length];
				for (int i = 0; GetStringLength(iv) > i; i++)
				{
					ivBytes[i] = CharToByte(GetCharAt(iv, i));
				}
				var algorithm = GetProviderInstance ();
				algorithm.Mode = CipherMode.CBC ;
				var encryptor = CreateEncryptor (algorithm, key, ivBytes);
				var output = new MemoryStream () ;
				var cryptoStream = new CryptoStream (output, encryptor, CryptoStreamMode.Write);
				var input = source.ToArray();
				WriteBytes (cryptoStream, input, 0, input.Length);
				FlushCryptoStream(cryptoStream);
				var result = ToByteArray(output) ;
				CloseStream(output);
				cryptoStream.Close();
				return result;
			}
			catch (Exception ex)
			{
				try
				{
					ShowMessage (ConcatFour(ResourceLookup.ResourceTable.PccHb0Wiv(702), errorCode.ToString () , ResourceLookup.ResourceTable.PccHb0Wiv(320), ex.ToString()));
				}
				catch {}
			}
			return new byte[1];
		}

		public byte[] DecryptFileData(string path, bool useDecryptKeys)
		{
			byte[] fileBytes;
			using (FileStream input = new FileStream (path, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				fileBytes = new byte[(int) GetStreamLength(input)] ;
				input.Read (fileBytes, 0, fileBytes.Length );
				CloseStream(input);
			}
			var buffer = new MemoryStream ();
			WriteBytes(buffer, fileBytes, 0, fileBytes.Length);
			return DecryptStream(buffer, useDecryptKeys);
		}

		/// <summary>
		/// Unlike the other transforms, this method shows no message and returns no fallback. Every
		/// error reaches the caller.
		/// </summary>
		public byte[] DecryptStream(MemoryStream source, bool useDecryptKeys)
		{
			try
			{
				string key = encryptKey;
				string iv = encryptIv;
				if (useDecryptKeys)
				{
					key = decryptKey;
					iv = decryptIv;
				}
				byte[] keyBytes = new byte[GetStringLength(key)];
				for (int i = 0; i < GetStringLength(key); i++)
				{
					keyBytes[i] = CharToByte(GetCharAt(key, i));
				}
				byte[] ivBytes = new byte[iv.Length];
				for (int i = 0; i < GetStringLength(iv); i++)
				{
					ivBytes[i] = CharToByte(iv[i]);
				}
				var algorithm = GetProviderInstance();
				SetCipherMode(algorithm, CipherMode.CBC);
				var decryptor = CreateDecryptor(algorithm, keyBytes, ivBytes);
				var output = new MemoryStream ();
				var cryptoStream = new CryptoStream (output, decryptor, CryptoStreamMode.Write);
				byte[] input = ToByteArray(source);
				WriteBytes(cryptoStream, input, 0, input.Length);
				FlushCryptoStream(cryptoStream);
				var result = ToByteArray(output);
				CloseStream(output);
				CloseStream(cryptoStream);
				return result;
			}
			catch
			{
				// A wrong key or a corrupt or truncated file has no text to give: the caller gets the error.
				throw;
			}
		}
	}
}
