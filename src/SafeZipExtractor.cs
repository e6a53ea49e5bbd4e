/*
 * Unpacks a zip archive into a folder and resolves each entry's full path before writing it. An
 * entry that would land outside the folder stops the whole extraction with an IOException.
 */
using System;
using System.IO;
using System.IO.Compression;

namespace Hedgehog.Client.Launcher.Updater
{
    public static class SafeZipExtractor
    {
        public static void Extract(string zipFile, string targetFolder)
        {
            // The trailing separator keeps the prefix test exact. With root C:\t\, an entry
            // resolving to C:\t2\a fails the test, but it would pass against a bare C:\t.
            var targetRoot = Path.GetFullPath(targetFolder).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;

            using (ZipArchive archive = ZipFile.OpenRead(zipFile))
            {
                foreach (ZipArchiveEntry entry in archive.Entries)
                {
                    // refuse any entry whose path would land outside the target folder
                    var entryPath = Path.GetFullPath(Path.Combine(targetRoot, entry.FullName));
                    // Example: "../escaped.txt" under C:\t\ resolves to C:\escaped.txt and throws.
                    // Entries extracted before it stay on disk.
                    if (!entryPath.StartsWith(targetRoot, StringComparison.Ordinal))
                        throw new IOException($"Zip entry '{entry.FullName}' is outside the target folder.");

                    // folder entries end with a separator and have no name
                    if (string.IsNullOrEmpty(entry.Name))
                    {
                        Directory.CreateDirectory(entryPath);
                        continue;
                    }

                    // ExtractToFile needs the parent folder to exist. Passing true overwrites a
                    // file that is already there.
                    Directory.CreateDirectory(Path.GetDirectoryName(entryPath));
                    entry.ExtractToFile(entryPath, true);
                }
            }
        }
    }
}
