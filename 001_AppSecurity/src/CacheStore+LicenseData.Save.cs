/*
 * Writes the license data to a file, either as compressed bytes or as a text report, after
 * temporarily rewriting its stored paths relative to the destination and restoring them once
 * written.
 */
using System.IO;

namespace App.Security
{
    internal sealed partial class CacheStore
    {
        internal sealed partial class LicenseData
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public void Save(string path, bool binary)
            {
                // These copies let the fields be restored below, so the relative forms never
                // persist.
                string savedOwner = Owner;
                string savedFontFamily = FontFamily;
                string savedFolder = Folder;
                string savedHeader = Header;
                string savedDomain = Domain;
                // The trim happens before the copy, so it remains after the restore.
                ConnectionString = TrimText(ConnectionString);
                string savedConnectionString = ConnectionString;

                // Only non-empty values are rewritten relative to the destination file.
                if (LengthOf(Owner) > 0)
                    Owner = GetRelativePath(path, Owner);
                if (LengthOf(FontFamily) > 0)
                    FontFamily = GetRelativePath(path, FontFamily);
                if (Folder.Length > 0)
                    Folder = GetRelativePath(path, Folder);
                if (LengthOf(Header) > 0)
                    Header = GetRelativePath(path, Header);
                if (ConnectionString.Length > 0)
                    ConnectionString = GetRelativePath(path, ConnectionString);
                if (LengthOf(Domain) > 0)
                    Domain = GetRelativePath(path, Domain);

                if (binary)
                {
                    byte[] data = ToCompressedBytes();
                    // FileMode.Create truncates any existing file before the bytes are written.
                    FileStream stream = new FileStream(path, FileMode.Create, FileAccess.ReadWrite);
                    stream.Write(data, 0, data.Length);
                    stream.Close();
                }
                else
                {
                    // Text mode writes the report built with both flags false.
                    WriteToFile(BuildReport(false, false), path);
                }

                Owner = savedOwner;
                FontFamily = savedFontFamily;
                Domain = savedDomain;
                ConnectionString = savedConnectionString;
                Folder = savedFolder;
                Header = savedHeader;
            }
        }
    }
}
