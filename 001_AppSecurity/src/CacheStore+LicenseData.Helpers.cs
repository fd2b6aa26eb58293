using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Security.Cryptography;

namespace App.Security
{
    internal sealed partial class CacheStore
    {
        internal sealed partial class LicenseData
        {
            // Read by LoadLicense; the settings file holds them, nothing else in the record uses them.
            public bool IsCustomized;
            public bool IsDetached;
            public bool IsTracked;
            public bool IsIndexed;
            public bool IsRemote;
            public bool IsCached;

            /// <summary>
            /// Writes the three sections LoadLicense reads, key for key and in the form each read
            /// expects, so that a record written here reads back through LoadLicense. Neither flag
            /// is read: no caller or reader shows what they chose, and every export needs every key.
            /// </summary>
            public EncryptionState BuildReport(bool e, bool o)
            {
                EncryptionState result = new EncryptionState();

                CacheEntry general = new CacheEntry((string)LookupString(5814));
                AddValues(general, new object[] {
                    5850, IsCustomized, 6018, IsReadOnly, 6050, AllowResize, 5912, ShowHints, 5968, ShowTitle,
                    6126, Folder, 6146, Header, 6166, Subtitle, 6342, IsShared, 6384, IsRequired,
                    6424, IsMuted, 6468, IsLocked, 6506, IsDetached, 6580, IsFavorite, 6630, IsHidden,
                    6668, ShowIcons, 6714, ShowGrid, 6750, SnapToGrid, 6788, IsTracked, 6834, AutoSave,
                    6872, ShowStatusBar, 6908, EnableSounds, 6950, EnableNotifications, 6988, IsDirty,
                    7032, AllowDrag, 7064, ShowToolbar, 7096, UseDarkTheme, 7172, IsAutoStart, 7236, WrapText,
                    7286, ConfirmOnExit, 7350, ShowLineNumbers, 7414, IsExpanded, 7484, IsSelected,
                    7542, IsChecked, 7588, HighlightErrors, 7656, RetryCount, 7736, UseCompression,
                    7832, IsSystem, 7918, IsInitialized, 7970, IsVisible, 8022, IsActive, 8228, IsFixed,
                    8320, Caption, 8390, Name2, 8470, Owner, 8510, Prefix, 8444, Code, 8906, Suffix,
                    8934, Author, 8968, Email, 8550, Domain, 8618, ConnectionString, 8668, Tooltip,
                    8742, IsTemporary, 8802, IsReserved, 8842, FormatBytes(GetKeyBytes(KeyStore)),
                    8864, Title, 9056, FormatLookup(), 9114, IsIndexed });
                AddSection(GetProtectedValue(result), general);

                CacheEntry state = new CacheEntry((string)LookupString(9178));
                AddValues(state, new object[] {
                    10696, IsSticky, 10770, Url, 9208, IsLinked, 9412, IsSynced, 9542, IsSecure,
                    9258, IsFirstRun, 9606, IsVerified, 9474, IsPrimary, 9672, IsCompleted, 9308, IsRemote,
                    9360, IsOpen, 10016, SAYZA6bSnS, 9758, IsArchived, 11070, IsCollapsed, 11274, IsCached,
                    11120, IsMultiUser, 11174, Kind, 10118, IsWide, 9860, IsEnabled, 9898, IsPerpetual,
                    9936, IsPaused, 9978, IsStarted, 10166, IsStopped, 10222, IsFailed, 10856, IsOffline,
                    10918, HasExtraData, 10990, IsGrouped,
                    // LoadLicense takes Trial_Days only for the text of entry 12276.
                    10296, Alignment == LicenseTypes.LicenseKind.Trial_Days ? LookupString(12276) : Alignment,
                    10340, PageSize, 11224, Version, 10384, Margin, 10426, MaxRetries, 10478, SelectedIndex,
                    10546, Columns, 10594, GraceDays, 10652, FormatDate(CreatedAt), 11338, FormatDate(ExpiryDate) });
                AddSection(GetProtectedValue(result), state);

                CacheEntry display = new CacheEntry((string)LookupString(11388));
                AddValues(display, new object[] {
                    11406, Region, 11974, OwnerName, 11440, Language, 11482, Category, 11532, Mode,
                    11572, Theme, 11694, Icon, 11746, Font, 11794, Locale,
                    11858, ApiForwarders.ToHexString(PrimaryColor), 11918, ApiForwarders.ToHexString(SecondaryColor) });
                AddSection(GetProtectedValue(result), display);

                return result;
            }

            // Pairs of entry number and value; each value is written as its own text (bool and
            // enum as their names, numbers in the current culture).
            private static void AddValues(CacheEntry section, object[] pairs)
            {
                for (int i = 0; i < pairs.Length; i += 2)
                {
                    AddKey(section, LookupString((int)pairs[i]), Convert.ToString(pairs[i + 1]), "");
                }
            }

            // As BuildNode writes the key: every byte in the format of entry 1632, no separator.
            private static string FormatBytes(byte[] bytes)
            {
                string text = "";
                for (int i = 0; i < bytes.Length; i++)
                {
                    text += bytes[i].ToString(ResourceLookup.ResourceTable.PccHb0Wiv(1632));
                }
                return text;
            }

            // As BuildNode writes a date: year, month and day in the formats of entries 1640 and 1648.
            private static string FormatDate(DateTime date)
            {
                return ConcatThreeStrings(date.Year.ToString((string)LookupString(1640)),
                    date.Month.ToString((string)LookupString(1648)), date.Day.ToString((string)LookupString(1648)));
            }

            // As BuildNode writes Lookup: key, separator, value, separator, with the same replacements.
            private string FormatLookup()
            {
                string text = "";
                IDictionaryEnumerator entries = GetTableEnumerator(Lookup);
                while (MoveNextEntry(entries))
                {
                    text = ConcatArray(new object[] {
                        text,
                        ReplaceText(ReplaceText(GetEntryKey(entries).ToString(), LookupString(9006), LookupString(9012)), LookupString(2460), LookupString(9028)),
                        LookupString(2460),
                        ReplaceText(ReplaceText(entries.Value.ToString(), LookupString(9006), LookupString(9012)), LookupString(2460), LookupString(9028)),
                        LookupString(2460) });
                }
                return ReplaceText(text, LookupString(9044), LookupString(9050));
            }

            // The protection's start-up hook, run before the defaults are set.
            internal static void RunInitializers()
            {
                Bootstrap.StartupInitializer.Touch();
            }

            // Runs once the defaults are in place; the record needs nothing more.
            internal static void CompleteInitialization(object record)
            {
            }

            internal static DateTime GetCurrentTime()
            {
                return DateTime.Now;
            }

            internal static Color GetDefaultColor()
            {
                return SystemColors.Control;
            }

            internal static EntryCollection GetProtectedValue(object state)
            {
                return ((EncryptionState)state).GetSections();
            }

            // The section of that name, or null.
            internal static CacheEntry GetSection(object sections, object name)
            {
                return ((EntryCollection)sections).FindByName((string)name);
            }

            internal static CacheEntry FindEntry(object sections, object name)
            {
                return ((EntryCollection)sections).FindByName((string)name);
            }

            // The value under the key, or null.
            internal static string GetValue(object section, object key)
            {
                return ((CacheEntry)section).GetValue((string)key);
            }

            // A missing entry (null) throws, like any text other than "True" or "False".
            internal static bool ToBoolean(object text)
            {
                return bool.Parse((string)text);
            }

            internal static int ToInt32(object text)
            {
                return int.Parse((string)text);
            }

            internal static Color ToColor(object text)
            {
                return ApiForwarders.FromHexString((string)text);
            }

            internal static void AddKey(object section, object key, object value, object comment)
            {
                ((CacheEntry)section).AddKey((string)key, (string)value, (string)comment);
            }

            // Writes the state as text; the writer and its stream are closed afterwards.
            internal static void WriteState(object state, StreamWriter writer)
            {
                ((EncryptionState)state).Save(writer);
            }

            internal static void AddSection(object sections, object section)
            {
                ((EntryCollection)sections).AddEntry((CacheEntry)section);
            }

            // A base path without its trailing backslashes, so one backslash joins it to a name.
            internal static string PreparePath(object path)
            {
                return ((string)path).TrimEnd('\\');
            }

            internal static string TrimText(object text)
            {
                return ((string)text).Trim();
            }

            // Writes the state as text to the file, replacing what it held.
            internal static void WriteToFile(object state, object path)
            {
                WriteState(state, new StreamWriter((string)path, false));
            }

            internal static byte[] GetKeyBytes(object builder)
            {
                return ((ChecksumBuilder)builder).ExportKey();
            }

            internal static void StoreKey(object builder, object text)
            {
                ((ChecksumBuilder)builder).Update((string)text);
            }

            internal static object GetKeyAlgorithm(object builder)
            {
                return ((ChecksumBuilder)builder).KeyAlgorithm;
            }

            internal static void ClearKeyAlgorithm(object algorithm)
            {
                ((HashAlgorithm)algorithm).Clear();
            }
        }
    }
}
