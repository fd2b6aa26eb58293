namespace App.Security {
    using System;
    using System.Collections;
    using System.Drawing;

    internal sealed partial class CacheStore {
    internal partial class ApiForwarders {
        internal static string CachedFingerprint;
        internal static bool IsInitialized2;
        internal static bool IsCompleted;
        internal static bool IsChecked;
        internal static bool ForceRefresh;
        private static string ExcludedHead;
        private static string ExcludedMiddle;
        private static ArrayList AllowedSegments;
        private static ArrayList BlockedSegments;
        private static bool IsInitialized;

        internal static string GetDefaultKey()
            => (string)LookupString(1656);

        internal static string BuildSecretKey(bool flagA, bool flagB, bool flagC, bool flagD) {
            string value = (string)CreateSeed(flagA, flagB, flagC, flagD);
            byte[] hash = CacheStore.ComputeHashBytes(value);
            CacheStore.ByteEncoder.Prepare();
            byte[] bytes = (byte[])ToByteArray(value);
            value = "";
            for(int i = 0; i < bytes.Length; i++) {
                value = (string)ConcatStrings(value, bytes[i].ToString((string)LookupString(996)));
            }
            for(int j = 0; j < hash.Length; j++) {
                value = (string)ConcatStrings(value, hash[j].ToString((string)LookupString(996)));
            }
            // Only the first 20 characters are kept, so the hashed bytes matter only when the seed
            // bytes format to fewer than 20 characters. The format from entry 996 must give enough
            // total text, or Substring throws.
            value = value.Substring(0, 20);
            // The result has five groups of four characters with the separator from entry 990
            // between them, 24 characters in all. Example: twenty characters
            // "ABCDEFGHIJKLMNOPQRST" become "ABCD", separator, "EFGH", separator, "IJKL",
            // separator, "MNOP", separator, "QRST".
            string[] parts = new string[9];
            parts[0] = (string)SubstringOf(value, 0, 4);
            parts[1] = (string)LookupString(990);
            parts[2] = (string)SubstringOf(value, 4, 4);
            parts[3] = (string)LookupString(990);
            parts[4] = value.Substring(8, 4);
            parts[5] = (string)LookupString(990);
            parts[6] = (string)SubstringOf(value, 12, 4);
            parts[7] = (string)LookupString(990);
            parts[8] = (string)SubstringOf(value, 16, 4);
            value = (string)JoinParts(parts);
            return value;
        }

        /// <summary>
        /// This follows the same layout as BuildSecretKey, but its seed comes from
        /// ComposeMiddleSegment.
        /// </summary>
        internal static string BuildFallbackKey(bool flagA, bool flagB, bool flagC, bool flagD) {
            string value = CacheStore.ComposeMiddleSegment(flagA, flagB, flagC, flagD);
            byte[] hash = CacheStore.ComputeHashBytes(value);
            RunProbe();
            byte[] bytes = CacheStore.ByteEncoder.Encode(value);
            value = "";
            for(int i = 0; i < bytes.Length; i++) {
                value += bytes[i].ToString(ResourceLookup.ResourceTable.GetString(996));
            }
            for(int j = 0; j < hash.Length; j++) {
                value = (string)ConcatStrings(value, hash[j].ToString((string)LookupString(996)));
            }
            value = (string)SubstringOf(value, 0, 20);
            string[] parts = new string[9];
            parts[0] = (string)SubstringOf(value, 0, 4);
            parts[1] = (string)LookupString(990);
            parts[2] = (string)SubstringOf(value, 4, 4);
            parts[3] = (string)LookupString(990);
            parts[4] = (string)SubstringOf(value, 8, 4);
            parts[5] = ResourceLookup.ResourceTable.GetString(990);
            parts[6] = (string)SubstringOf(value, 12, 4);
            parts[7] = (string)LookupString(990);
            parts[8] = (string)SubstringOf(value, 16, 4);
            value = (string)JoinParts(parts);
            return value;
        }

        /// <summary>
        /// This follows the same layout, but its seed comes from ComposeTrailingSegment and it is
        /// hashed through ForwardString.
        /// </summary>
        internal static string BuildPrimaryKey(bool flagA, bool flagB, bool flagC, bool flagD) {
            string value = CacheStore.ComposeTrailingSegment(flagA, flagB, flagC, flagD);
            byte[] hash = (byte[])ForwardString(value);
            RunProbe();
            byte[] bytes = (byte[])ToByteArray(value);
            value = "";
            for(int i = 0; i < bytes.Length; i++) {
                value = (string)ConcatStrings(value, bytes[i].ToString(ResourceLookup.ResourceTable.GetString(996)));
            }
            for(int j = 0; j < hash.Length; j++) {
                value = (string)ConcatStrings(value, hash[j].ToString((string)LookupString(996)));
            }
            value = (string)SubstringOf(value, 0, 20);
            string[] parts = new string[9];
            parts[0] = (string)SubstringOf(value, 0, 4);
            parts[1] = (string)LookupString(990);
            parts[2] = (string)SubstringOf(value, 4, 4);
            parts[3] = (string)LookupString(990);
            parts[4] = (string)SubstringOf(value, 8, 4);
            parts[5] = (string)LookupString(990);
            parts[6] = (string)SubstringOf(value, 12, 4);
            parts[7] = (string)LookupString(990);
            parts[8] = (string)SubstringOf(value, 16, 4);
            value = (string)JoinParts(parts);
            return value;
        }

        internal static string ResolveKeyOne(bool flagA, bool flagB, bool flagC, bool flagD)
            => (string)InvokeBoolQuadA(flagA, flagB, flagC, flagD);

        internal static string ResolveKeyTwo(bool flagA, bool flagB, bool flagC, bool flagD)
            => (string)InvokeBoolQuadB(flagA, flagB, flagC, flagD);

        internal static string ResolveKeyThree(bool flagA, bool flagB, bool flagC, bool flagD)
            => (string)InvokeBoolQuadC(flagA, flagB, flagC, flagD);

        private ApiForwarders() {
        }

        /// <summary>
        /// Each channel is formatted with entry 1632. FromHexString reads the text back in fixed
        /// three-character slices, so the format must give exactly three characters per channel.
        /// </summary>
        public static string ToHexString(Color color) {
            byte red = color.R;
            return string.Concat(
                red.ToString((string)LookupString(1632)),
                color.G.ToString((string)LookupString(1632)),
                color.B.ToString((string)LookupString(1632)));
        }

        /// <summary>
        /// Red, green and blue are read from offsets 0, 3 and 6, so the text needs at least nine
        /// characters or Substring throws. A slice that is not a number in the byte range throws in
        /// Convert.ToByte.
        /// </summary>
        public static Color FromHexString(string text) {
            byte red = ParseByte(SubstringOf(text, 0, 3));
            byte green = System.Convert.ToByte(text.Substring(3, 3));
            byte blue = ParseByte(SubstringOf(text, 6, 3));
            return ColorFromRgb(red, green, blue);
        }
        public static void DrawIcon(Icon icon, Graphics graphics) => graphics.DrawIcon(icon, 0, 0);


        /// <summary>
        /// Checks are applied only for the flags passed as true, so a key that fails every test
        /// still passes when all four flags are false. Each enabled group must match: the first
        /// four characters must equal ExcludedHead, the third group must equal ExcludedMiddle, the
        /// second group must be in AllowedSegments and the fourth group must be in BlockedSegments.
        /// </summary>
        internal static bool IsValidKey(string key, bool checkFirst, bool checkSecond, bool checkThird, bool checkFourth) {
            if(key == null) { 
                return false;
            }

            // Separators are removed and letters upper-cased before slicing, so the four groups
            // are read at offsets 0, 4, 8 and 12 of the compacted text, whatever its original
            // spacing or case.
            string normalized = ((string)ReplaceString(ToUpperString(key), LookupString(990), "")).Trim();

            // At least 16 characters are needed, because the last group check reads positions 12
            // to 15.
            if(normalized.Length < 16) { 
                return false;
            }

            // This runs before any list or field comparison and only for keys that passed the null
            // and length checks.
            RunHubAction();

            if(checkFirst && StringNotEquals(SubstringOf(normalized, 0, 4), ExcludedHead)) {
                return false;
            }

            if(checkSecond && !ListContains(AllowedSegments, SubstringOf(normalized, 4, 4))) {
                return false;
            }

            if(checkThird && StringNotEquals(SubstringOf(normalized, 8, 4), ExcludedMiddle)) {
                return false;
            }

            if(checkFourth && !ListContains(BlockedSegments, SubstringOf(normalized, 12, 4))) { 
                return false;
            }

            return true;
        }

    }
}
}
