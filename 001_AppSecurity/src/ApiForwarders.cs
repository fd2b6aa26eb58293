namespace App.Security {
    using System.Collections;
    using System.Drawing;

    internal sealed partial class CacheStore {
    internal partial class ApiForwarders {
        internal static object InvokeBoolQuadA(bool flagA, bool flagB, bool flagC, bool flagD)
            => BuildSecretKey(flagA, flagB, flagC, flagD);

        internal static object InvokeBoolQuadB(bool flagA, bool flagB, bool flagC, bool flagD)
            => BuildFallbackKey(flagA, flagB, flagC, flagD);

        internal static object InvokeBoolQuadC(bool flagA, bool flagB, bool flagC, bool flagD)
            => BuildPrimaryKey(flagA, flagB, flagC, flagD);

        internal static object ForwardString(string value) => CacheStore.ComputeHashBytes(value);

        internal static void RunProbe() => CacheStore.ByteEncoder.Prepare();

        /// <summary>
        /// Prepares, once, what IsValidKey compares against: the three keys this machine's readings
        /// give (all four flags set), compacted as IsValidKey compacts a key. The first key gives
        /// the head and middle groups; each key adds its second group to AllowedSegments and its
        /// fourth group to BlockedSegments.
        /// </summary>
        internal static void RunHubAction() {
            if(IsInitialized) {
                return;
            }
            string[] keys = { ResolveKeyOne(true, true, true, true), ResolveKeyTwo(true, true, true, true), ResolveKeyThree(true, true, true, true) };
            AllowedSegments = new ArrayList();
            BlockedSegments = new ArrayList();
            for(int i = 0; i < keys.Length; i++) {
                string compact = ReplaceString(ToUpperString(keys[i]), LookupString(990), "").Trim();
                if(i == 0) {
                    ExcludedHead = SubstringOf(compact, 0, 4);
                    ExcludedMiddle = SubstringOf(compact, 8, 4);
                }
                AllowedSegments.Add(SubstringOf(compact, 4, 4));
                BlockedSegments.Add(SubstringOf(compact, 12, 4));
            }
            IsInitialized = true;
        }

        internal static string JoinParts(string[] parts) => string.Concat(parts);

        internal static string ToUpperString(string text) => text.ToUpper();

        internal static string ReplaceString(object text, object oldValue, string newValue) => ((string)text).Replace((string)oldValue, newValue);

        internal static bool StringNotEquals(string first, string second) => first != second;

        internal static bool ListContains(ArrayList list, object value) => list.Contains(value);

        internal static byte ParseByte(string text) => System.Convert.ToByte(text);

        internal static Color ColorFromRgb(byte red, byte green, byte blue) => Color.FromArgb(red, green, blue);
    }
}
}
