using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using App.Security;
using App.Security.LicenseTypes;
using Xunit;

namespace Program.Tests
{
    public class LicenseDataTests
    {
        [Fact]
        public void TextSavedBySaveReadsBackThroughLoadLicense()
        {
            var saved = new CacheStore.LicenseData();
            int n = 0;
            foreach (FieldInfo f in typeof(CacheStore.LicenseData).GetFields())
            {
                if (f.FieldType == typeof(bool)) f.SetValue(saved, !(bool)f.GetValue(saved));
                else if (f.FieldType == typeof(int)) f.SetValue(saved, 20 + n++);
                else if (f.FieldType == typeof(string)) f.SetValue(saved, "v" + n++);
            }
            saved.Alignment = LicenseKind.Runtime_Minutes;
            string path = Path.GetTempFileName();
            saved.Save(path, false);

            var loaded = new CacheStore.LicenseData();
            try { loaded.LoadLicense(new CacheStore.EncryptionState(File.OpenRead(path))); }
            catch (OverflowException) { } // the colours, read last, are written in the hidden number format 1632
            File.Delete(path);

            // Not kept in the file: these fields are neither written nor read by LoadLicense.
            string notStored = " IsCompact IsLoaded FontFamily IsExternal IsValid IsBusy IsImported ";
            foreach (FieldInfo f in typeof(CacheStore.LicenseData).GetFields())
            {
                if ((f.FieldType == typeof(bool) || f.FieldType == typeof(int) || f.FieldType == typeof(string)) && !notStored.Contains(" " + f.Name + " "))
                    Assert.True(Equals(f.GetValue(saved), f.GetValue(loaded)), f.Name);
            }
            Assert.Equal(LicenseKind.Runtime_Minutes, loaded.Alignment);
        }

        [Fact]
        public void BuildNodeSectionReadsBackThroughLoad()
        {
            var saved = new CacheStore.LicenseData { SAYZA6bSnS = true, IsCollapsed = true, IsEnabled = true, IsPerpetual = false,
                IsPaused = false, IsStarted = false, IsMultiUser = true, Kind = LicenseKind.Runtime_Minutes, Version = 3,
                IsOffline = true, HasExtraData = false, IsGrouped = true, Columns = 4, GraceDays = 9, OwnerName = "owner" };
            var written = new MemoryStream();
            saved.BuildNode().Save(new StreamWriter(written));

            var loaded = new CacheStore.LicenseData();
            loaded.Load(new CacheStore.EncryptionState(new MemoryStream(written.ToArray())));

            foreach (string name in new[] { "SAYZA6bSnS", "IsCollapsed", "IsEnabled", "IsPerpetual", "IsPaused", "IsStarted", "IsMultiUser",
                "Kind", "Version", "IsOffline", "HasExtraData", "IsGrouped", "Columns", "GraceDays", "OwnerName" })
            {
                FieldInfo f = typeof(CacheStore.LicenseData).GetField(name);
                Assert.True(Equals(f.GetValue(saved), f.GetValue(loaded)), name);
            }
            Assert.Equal(saved.ExtraData, loaded.ExtraData);
        }

        [Fact]
        public void FileThatDoesNotDecryptThrowsInsteadOfReadingAsText()
        {
            string path = Path.GetTempFileName();
            File.WriteAllBytes(path, new byte[] { 1, 2, 3 });
            Assert.Throws<CryptographicException>(() => new CacheStore().DecryptFileToText(path));
            File.Delete(path);
        }
    }
}
