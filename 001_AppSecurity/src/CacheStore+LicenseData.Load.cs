/*
 * Fills the nested LicenseData's properties from a stored entry. Load finds that entry from the
 * given EncryptionState and then reads one named setting at a time, mostly each in its own
 * try/catch, so that a missing or malformed value falls back to a fixed default without stopping
 * the later reads. DecodeBytes turns raw bytes into an EncryptionState through CacheStore.Decode
 * and passes it to LoadLicense.
 */
using System;
using System.IO;

namespace App.Security
{
	internal sealed partial class CacheStore
	{
		internal sealed partial class LicenseData
		{
			public void Load(EncryptionState state)
			{
				// Every later read goes through this entry. The reads at 43 and 158 sit outside
				// any try, so an exception there leaves Load and skips the remaining settings.
				CacheEntry entry = (CacheEntry)FindEntry(GetProtectedValue(state), LookupString(12018));

				try
				{
					string value = entry.GetValue((string)LookupString(10016));
					// A null or empty value leaves SAYZA6bSnS unchanged, and only a parse failure
					// sets it to false. The other flags below instead take their default on null.
					if (value != null && value.Length > 0)
					{
						SAYZA6bSnS = bool.Parse(value);
					}
				}
				catch
				{
					SAYZA6bSnS = false;
				}

				try
				{
					string date = entry.GetValue((string)LookupString(10058));
					if (date != null)
					{
						// The value must be an eight-digit year, month and day string. A shorter
						// string or an invalid day throws, the exception is swallowed, and
						// ExpiryDate keeps its previous value.
						string year = date.Substring(0, 4);
						string month = date.Substring(4, 2);
						string day = date.Substring(6, 2);
						ExpiryDate = new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day));
					}
				}
				catch
				{
				}

				KeyStore.Update(entry.GetValue((string)LookupString(8842)));

				try
				{
					string value = entry.GetValue((string)LookupString(11070));
					IsCollapsed = value != null ? bool.Parse(value) : false;
				}
				catch
				{
					IsCollapsed = false;
				}

				try
				{
					string value = entry.GetValue((string)LookupString(9860));
					IsEnabled = value != null ? bool.Parse(value) : false;
				}
				catch
				{
					IsEnabled = false;
				}

				try
				{
					string value = entry.GetValue((string)LookupString(9898));
					// For IsPerpetual, IsPaused, IsStarted and HasExtraData, a null or unparsable
					// value gives true. For the other flags it gives false.
					IsPerpetual = value != null ? bool.Parse(value) : true;
				}
				catch
				{
					IsPerpetual = true;
				}

				try
				{
					string value = entry.GetValue((string)LookupString(9936));
					IsPaused = value != null ? bool.Parse(value) : true;
				}
				catch
				{
					IsPaused = true;
				}

				try
				{
					string value = entry.GetValue((string)LookupString(9978));
					IsStarted = value != null ? bool.Parse(value) : true;
				}
				catch
				{
					IsStarted = true;
				}

				try
				{
					string value = entry.GetValue((string)LookupString(11120));
					IsMultiUser = value != null ? bool.Parse(value) : false;
				}
				catch
				{
					IsMultiUser = false;
				}

				try
				{
					string value = entry.GetValue((string)LookupString(11174));
					if (value != null)
					{
						// An unknown name throws and falls back to Trial_Days, the same result as
						// a missing value.
						Kind = (LicenseTypes.LicenseKind)Enum.Parse(typeof(LicenseTypes.LicenseKind), value);
					}
					else
					{
						Kind = LicenseTypes.LicenseKind.Trial_Days;
					}
				}
				catch
				{
					Kind = LicenseTypes.LicenseKind.Trial_Days;
				}

				try
				{
					string value = entry.GetValue((string)LookupString(11224));
					Version = value != null ? Convert.ToInt32(value) : 1;
				}
				catch
				{
					Version = 1;
				}

				try
				{
					string value = entry.GetValue((string)LookupString(10856));
					IsOffline = value != null ? bool.Parse(value) : false;
				}
				catch
				{
					IsOffline = false;
				}

				try
				{
					string value = entry.GetValue((string)LookupString(10918));
					HasExtraData = value != null ? bool.Parse(value) : true;
				}
				catch
				{
					HasExtraData = true;
				}

				// When HasExtraData is true, ExtraData is computed by ChecksumBuilder rather than
				// read from the entry. Otherwise it is base64-decoded from the entry, and a null
				// or bad value throws out of Load.
				if (HasExtraData)
				{
					ExtraData = new ChecksumBuilder().ComputeHash();
				}
				else
				{
					ExtraData = Convert.FromBase64String(entry.GetValue((string)LookupString(12054)));
				}

				try
				{
					string value = entry.GetValue((string)LookupString(10990));
					IsGrouped = value != null ? bool.Parse(value) : false;
				}
				catch
				{
					IsGrouped = false;
				}

				try
				{
					string value = entry.GetValue((string)LookupString(10546));
					Columns = value != null ? Convert.ToInt32(value) : 1;
				}
				catch
				{
					Columns = 1;
				}

				try
				{
					string value = entry.GetValue((string)LookupString(10594));
					GraceDays = value != null ? Convert.ToInt32(value) : 5;
				}
				catch
				{
					GraceDays = 5;
				}

				try
				{
					// A null from GetValue is stored as it is. The empty string is used only when
					// GetValue throws.
					OwnerName = entry.GetValue((string)LookupString(11974));
				}
				catch
				{
					OwnerName = "";
				}

				try
				{
					// Reset first so that any failure below leaves Blob null rather than stale.
					Blob = null;
					if (entry.GetValue((string)LookupString(12102)) != null)
					{
						string encoded = entry.GetValue((string)LookupString(12102));
						// Each byte is stored as three decimal digits. For example, "072101" gives
						// two bytes, 72 and 101. Trailing characters beyond a multiple of three
						// are ignored, and a group above 255 makes Convert.ToByte throw.
						byte[] bytes = new byte[encoded.Length / 3];
						for (int i = 0; i < bytes.Length; i++)
						{
							string part = encoded.Substring(i * 3, 3);
							bytes[i] = Convert.ToByte(part);
						}
						MemoryStream stream = new MemoryStream();
						stream.Write(bytes, 0, bytes.Length);
						stream.Position = 0L;
						Blob = new EncryptionState((Stream)stream);
					}
				}
				catch
				{
				}

				try
				{
					// Cleared before parsing, so a failure leaves Lookup empty or holding only the
					// pairs added before the exception.
					Lookup.Clear();
					string pairs = entry.GetValue((string)LookupString(9056));
					// Items alternate between key and value, so "a|1|b|2" yields two pairs, and an
					// odd final item is dropped. Both halves of a pair get the same two
					// ReplaceText substitutions, in the same order.
					string[] items = pairs.Split(new char[] { '|' });
					for (int i = 0; i < items.Length / 2; i++)
					{
						Lookup.Add(
							ReplaceText(ReplaceText(items[i * 2], LookupString(9012), LookupString(9006)), LookupString(9028), LookupString(2460)),
							ReplaceText(ReplaceText(items[i * 2 + 1], LookupString(9012), LookupString(9006)), LookupString(9028), LookupString(2460)));
					}
				}
				catch
				{
				}
			}

			public void DecodeBytes(byte[] data)
			{
				MemoryStream input = new MemoryStream();
				input.Write(data, 0, data.Length);
				CacheStore store = new CacheStore();
				byte[] decoded = (byte[])store.Decode(input, true);
				// Rewound after writing so that the EncryptionState reads the decoded bytes from
				// the start. The stream is then closed once the EncryptionState has been built
				// from it.
				MemoryStream output = new MemoryStream(decoded.Length);
				output.Position = 0L;
				output.Write(decoded, 0, decoded.Length);
				output.Position = 0L;
				EncryptionState state = new EncryptionState((Stream)output);
				output.Close();
				LoadLicense(state);
			}
		}
	}
}
