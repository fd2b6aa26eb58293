using System.Security.Cryptography;
using System.Text;

namespace App.Security
{
	// The seeds and hashes behind ApiForwarders' key text, made from this machine's readings.
	internal sealed partial class CacheStore
	{
		// A fingerprint set in ApiForwarders stands in for the processor query; none is set by default.
		private static object GetCurrentKey() => ApiForwarders.CachedFingerprint ?? "";

		// Each flag adds one reading, in this order: processor, network address, disk, UUID.
		internal static object CreateSeed(bool flagA, bool flagB, bool flagC, bool flagD)
		{
			string[] parts = new string[4];
			parts[0] = flagA ? ReadProcessorId2() : "";
			parts[1] = flagB ? ReadMacAddress() : "";
			parts[2] = flagC ? ReadDiskSerial2() : "";
			parts[3] = flagD ? ReadUuid() : "";
			return ConcatArray(parts);
		}

		internal static string ComposeMiddleSegment(bool flagA, bool flagB, bool flagC, bool flagD) => ConcatStrings(BuildMacKey(), CreateSeed(flagA, flagB, flagC, flagD));

		internal static string ComposeTrailingSegment(bool flagA, bool flagB, bool flagC, bool flagD) => ConcatStrings(ReadBiosSerial2(), CreateSeed(flagA, flagB, flagC, flagD));

		internal static byte[] ComputeHashBytes(string value)
		{
			using (MD5 md5 = MD5.Create())
			{
				return md5.ComputeHash(ByteEncoder.Encode(value));
			}
		}

		internal static class ByteEncoder
		{
			private static Encoding encoding;

			internal static void Prepare()
			{
				if (encoding == null)
				{
					encoding = new ASCIIEncoding();
				}
			}

			internal static byte[] Encode(string value)
			{
				Prepare();
				return encoding.GetBytes(value);
			}
		}
	}
}
