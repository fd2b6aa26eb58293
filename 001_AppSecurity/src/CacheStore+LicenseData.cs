/*
 * Turns a license record's fields into one keyed section of an EncryptionState, writes that state
 * through a StreamWriter into a MemoryStream, and encrypts the stream with a new CacheStore to get
 * bytes or a file. BuildNode gathers the fields and BuildAndExport encrypts its result. SaveToFile
 * then wraps that encrypted payload, together with the record's Checksum, in a second state and
 * encrypts it again before writing. The other exports encrypt a state from BuildReport, with
 * different flags. Two path helpers make a path relative to a base directory or resolve a relative
 * one against it, and return the input unchanged if anything throws.
 */
using System.IO;
using System.Collections;
using System;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;

namespace App.Security
{
    internal sealed partial class CacheStore
    {
        internal sealed partial class LicenseData
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            public EncryptionState BuildNode()
            {
                EncryptionState result = new EncryptionState();
                // Every key added below goes into this one section, and the section is attached to
                // the result only at the end of the method.
                CacheEntry section = new CacheEntry((string)LookupString(12018));

                String keyText = "";
                // GetKeyBytes is called again on every pass, for both the length and the byte.
                // Each byte is formatted with the same format string and joined with no separator,
                // so the text can only be split back into bytes if that format gives a fixed width
                // per byte.
                for (Int32 i = 0; i < GetKeyBytes(KeyStore).Length; i++)
                {
                    keyText += GetKeyBytes(KeyStore)[i].ToString(ResourceLookup.ResourceTable.PccHb0Wiv(1632));
                }
                AddKey(section, LookupString(8842), keyText, "");

                AddKey(section, LookupString(10016), SAYZA6bSnS.ToString(), "");

                // The year uses one looked-up format and the month and day share another; the
                // three parts are joined with no separator.
                AddKey(section, LookupString(10058), ConcatThreeStrings(
                    ExpiryDate.Year.ToString((string)LookupString(1640)),
                    ExpiryDate.Month.ToString((string)LookupString(1648)),
                    ExpiryDate.Day.ToString((string)LookupString(1648))), "");

                section.AddKey((string)LookupString(11070), IsCollapsed.ToString(), "");

                AddKey(section, ResourceLookup.ResourceTable.PccHb0Wiv(9860), IsEnabled.ToString(), "");

                AddKey(section, LookupString(9898), IsPerpetual.ToString(), "");

                AddKey(section, LookupString(9936), IsPaused.ToString(), "");

                AddKey(section, LookupString(9978), IsStarted.ToString(), "");

                AddKey(section, LookupString(11120), IsMultiUser.ToString(), "");

                AddKey(section, LookupString(11174), Kind.ToString(), "");

                AddKey(section, LookupString(11224), Version.ToString(), "");

                AddKey(section, LookupString(10856), IsOffline.ToString(), "");

                // A fresh random value is stored into ExtraData on every call, so two calls give
                // different output and this instance's ExtraData changes as a side effect of
                // building.
                ExtraData = new ChecksumBuilder().CreateRandomBytes();

                // The random bytes are stored as Base64 text, unlike the key bytes and the blob,
                // which are formatted byte by byte.
                AddKey(section, LookupString(12054), ToBase64Text(this.ExtraData), "");

                AddKey(section, LookupString(10918), HasExtraData.ToString(), "");

                AddKey(section, LookupString(10990), IsGrouped.ToString(), "");

                AddKey(section, LookupString(10546), Columns.ToString(), "");
                section.AddKey((string)LookupString(10594), GraceDays.ToString(), "");

                // Blob is serialized into its own memory stream, and its bytes are then formatted
                // one by one with the same format as the key bytes and joined with no separator.
                MemoryStream blobStream = new MemoryStream();
                StreamWriter blobWriter = new StreamWriter(blobStream);
                WriteState(Blob, blobWriter);
                byte[] blobBytes = ToByteArray(blobStream);

                String blobText = "";
                for (Int32 i = 0; i < blobBytes.Length; i++)
                {
                    blobText = ConcatStrings(blobText, blobBytes[i].ToString(ResourceLookup.ResourceTable.PccHb0Wiv(1632)));
                }

                // The writer and stream are closed only after their bytes have been copied out.
                CloseWriter(blobWriter);
                CloseStream(blobStream);

                AddKey(section, LookupString(12102), blobText, "");

                AddKey(section, LookupString(11974), OwnerName, "");

                // Dump DataBlocks
                String dataBlocks = "";
                // Each Lookup entry is appended as key, separator, value, separator. For example,
                // key a and value b give a, the separator, b and the separator again.
                IDictionaryEnumerator entries = GetTableEnumerator(Lookup);
                while (MoveNextEntry(entries))
                {
                    String[] parameters = new String[5];
                    parameters[0] = dataBlocks;
                    // In the key and then the value, the first replacement runs before the
                    // separator text is replaced. Text brought in by the second replacement is
                    // therefore not touched by the first.
                    parameters[1] = ReplaceText(GetEntryKey(entries).ToString(), LookupString(9006), ResourceLookup.ResourceTable.PccHb0Wiv(9012)).Replace((string)LookupString(2460), (string)LookupString(9028));
                    parameters[2] = (string)LookupString(2460);
                    parameters[3] = ReplaceText(ReplaceText(entries.Value.ToString(), LookupString(9006), LookupString(9012)), LookupString(2460), LookupString(9028));
                    parameters[4] = ResourceLookup.ResourceTable.PccHb0Wiv(2460);
                    dataBlocks = ConcatArray(parameters);
                }
                // One last replacement runs over the whole joined text after every entry has been
                // appended.
                dataBlocks = ReplaceText(dataBlocks, ResourceLookup.ResourceTable.PccHb0Wiv(9044), LookupString(9050));

                AddKey(section, LookupString(9056), dataBlocks, "");

                // The section reaches the result only here, through the state's protected value,
                // after every key has been added.
                GetProtectedValue(result).AddEntry(section);

                return result;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public byte[] ToCompressedBytes()
            {
                // ToCompressedBytes, ExportBytes and ExportDetailedBytes differ only in the two
                // BuildReport flags, in how the report is written (Save or WriteState) and in
                // which encrypt call is used.
                EncryptionState report = BuildReport(false, false);
                MemoryStream stream = new MemoryStream();
                StreamWriter writer = new StreamWriter(stream);
                report.Save(writer);

                return EncryptWith(new CacheStore(), stream, true);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public byte[] ExportBytes()
            {
                EncryptionState report = BuildReport(true, false);
                MemoryStream stream = new MemoryStream();
                StreamWriter writer = new StreamWriter(stream);
                report.Save(writer);

                return new CacheStore().EncryptStream(stream, true);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public byte[] ExportDetailedBytes()
            {
                MemoryStream stream;
                StreamWriter writer;
                EncryptionState report = BuildReport(false, true);

                stream = new MemoryStream();
                writer = new StreamWriter(stream);
                WriteState(report, writer);

                return EncryptWith(new CacheStore(), stream, true);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public byte[] BuildAndExport()
            {
                EncryptionState node = BuildNode();

                MemoryStream stream = new MemoryStream();
                StreamWriter writer = new StreamWriter(stream);
                WriteState(node, writer);

                return EncryptWith(new CacheStore(), stream, true);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public static byte[] ExportNode(EncryptionState state)
            {
                MemoryStream stream = new MemoryStream();
                StreamWriter writer = new StreamWriter(stream);
                WriteState(state, writer);

                return new CacheStore().EncryptStream(stream, true);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SaveToFile(string path)
            {
                // The payload is encrypted here and then encrypted a second time inside
                // WrapPayload, so the file holds two layers.
                byte[] data = BuildAndExport();

                data = WrapPayload(data);

                // FileMode.Create replaces any existing file at this path.
                FileStream file = new FileStream(path, FileMode.Create, FileAccess.ReadWrite);
                WriteBytes(file, data, 0, data.Length);
                CloseStream(file);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public byte[] WrapPayload(byte[] payload)
            {
                EncryptionState fingerprint = new EncryptionState();
                CacheEntry section = new CacheEntry((string)LookupString(12142));
                // The inner encrypted payload and the record's Checksum are both stored as Base64
                // text in one section.
                section.AddKey(ResourceLookup.ResourceTable.PccHb0Wiv(12190), System.Convert.ToBase64String(payload), "");
                section.AddKey((string)LookupString(12220), ToBase64Text(this.Checksum), "");
                AddSection(fingerprint.GetSections(), section);

                MemoryStream stream = new MemoryStream();
                StreamWriter writer = new StreamWriter(stream);
                WriteState(fingerprint, writer);

                // The outer layer is encrypted with the flag set to false, while every inner
                // export passes true.
                return new CacheStore().EncryptStream(stream, false);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SaveCompressedToFile(string path)
            {
                byte[] data = ToCompressedBytes();

                FileStream file = new FileStream(path, FileMode.Create, FileAccess.ReadWrite);
                WriteBytes(file, data, 0, data.Length);
                CloseStream(file);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public String GetRelativePath(String basePath, String path)
            {
                String result;
                try
                {
                    // Both paths are normalized and given the same suffix before the
                    // case-normalized containment test. Marker text is stripped from path only for
                    // this test.
                    if (String.Concat(NormalizeCase(PreparePath(ReplaceText(path, LookupString(12258), "").Replace((string)LookupString(12264), ""))), (String)LookupString(12270)).IndexOf(NormalizeCase(ConcatStrings(PreparePath(basePath), ResourceLookup.ResourceTable.PccHb0Wiv(12270)))) >= 0)
                    {
                        // The cut is made on the original path, not the one with markers removed.
                        // For example, if PreparePath(basePath) is 6 characters long,
                        // C:\App\data\x.lic loses its first 6 characters and its leading
                        // backslashes and becomes data\x.lic.
                        result = TrimStartChars(SubstringFrom(path, PreparePath(basePath).Length), new Char[]
                        {
                            '\\'
                        });
                    }
                    else
                    {
                        result = path;
                    }
                }
                catch
                {
                    // Any exception, for example from a null argument, gives back path unchanged.
                    result = path;
                }
                return result;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public string ResolveFilePath(string basePath, string path)
            {
                string result;
                try
                {
                    // A path that starts with '<' is returned as it is, with no rooting test and
                    // no joining. A null or empty path skips this check.
                    if (path != null && GetStringLength(path) > 0 && GetCharAt(path, 0) == '<')
                    {
                        result = path;
                    }
                    else
                    {
                        // Marker text is removed only to test whether the path is rooted. The
                        // value returned is the original path.
                        if (System.IO.Path.IsPathRooted(ReplaceText(ReplaceText(path, LookupString(12258), ""), ResourceLookup.ResourceTable.PccHb0Wiv(12264), "")))
                        {
                            result = path;
                        }
                        else
                        {
                            // A relative path is joined to the prepared base with one backslash.
                            // For example, with PreparePath(basePath) giving C:\App, lic\a.dat
                            // becomes C:\App\lic\a.dat.
                            result = ConcatThree(PreparePath(basePath), '\\', path);
                        }
                    }
                }
                catch
                {
                    // A null path that fails in the rooting test ends up here and is returned as
                    // null.
                    result = path;
                }
                return result;
            }
        }
    }
}
