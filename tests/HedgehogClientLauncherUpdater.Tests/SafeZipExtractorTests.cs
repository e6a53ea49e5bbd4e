/*
 * Tests SafeZipExtractor with small archives built in the temp folder. A pack with nested files
 * and an empty folder entry comes out with the same layout, and an entry climbing out of the
 * target is refused.
 */
using System;
using System.IO;
using System.IO.Compression;
using Xunit;

namespace Hedgehog.Client.Launcher.Updater.Tests
{
    public class SafeZipExtractorTests
    {
        private static string Zip(params string[] entryNames)
        {
            var zipFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".zip");
            using (var archive = ZipFile.Open(zipFile, ZipArchiveMode.Create))
            {
                foreach (var name in entryNames)
                {
                    // Each entry's content is its own name, so a read shows which entry landed in
                    // which file.
                    using (var writer = new StreamWriter(archive.CreateEntry(name).Open()))
                        writer.Write(name);
                }
            }
            return zipFile;
        }

        /// <summary>
        /// The target does not exist yet and is created by the extraction. Its parent is a fresh
        /// folder, so a ".." entry would land there and not among shared temp files.
        /// </summary>
        private static string NewFolder() => Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(), "target");

        [Fact]
        public void ExtractsThePackWithItsFolders()
        {
            var target = NewFolder();

            SafeZipExtractor.Extract(Zip("app/launcher.exe", "app/data/settings.txt", "empty/"), target);

            Assert.Equal("app/launcher.exe", File.ReadAllText(Path.Combine(target, "app", "launcher.exe")));
            Assert.Equal("app/data/settings.txt", File.ReadAllText(Path.Combine(target, "app", "data", "settings.txt")));
            Assert.True(Directory.Exists(Path.Combine(target, "empty")));
        }

        [Fact]
        public void RefusesAnEntryThatClimbsOutOfTheTargetFolder()
        {
            var target = NewFolder();

            Assert.Throws<IOException>(() => SafeZipExtractor.Extract(Zip("../escaped.txt"), target));

            // Nothing may exist where the refused entry pointed, next to the target.
            Assert.False(File.Exists(Path.Combine(target, "..", "escaped.txt")));
        }
    }
}
