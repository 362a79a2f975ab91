/*
 * File and directory helpers run against real paths in the temp folder, the registry writer
 * against a new key under the current user, and process lookup against the running process.
 * Failures from the helpers must carry the path in the exception's Data, and AddDataEntry must
 * keep repeated keys apart by numbering them. Names come from a new GUID, so runs never share a
 * path or key. Tests that create files, folders or keys remove them afterwards.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using App.Registry;
using Microsoft.Win32;
using Xunit;

namespace OnlineInstaller.Tests
{
    public class FileSystemTests
    {
        private static string TempPath(string extension = "")
        {
            // "N" gives 32 hex digits with no dashes; without an extension the name can serve as a
            // directory.
            return Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + extension);
        }

        [Fact]
        public void FileHelperWritesReadsAndDeletesFiles()
        {
            var path = TempPath(".txt");
            FileHelper.WriteAllLines(path, new[] { "one", "two" }, Encoding.UTF8);
            // "three" becomes a third line after the line ending WriteAllLines left behind.
            FileHelper.AppendAllText(path, "three");
            Assert.Equal(new[] { "one", "two", "three" }, FileHelper.ReadAllLines(path));

            FileHelper.DeleteWithRetry(path);
            Assert.False(File.Exists(path));
        }

        [Fact]
        public void FileHelperAttachesThePathToReadFailures()
        {
            var path = TempPath(".txt");
            var ex = Assert.Throws<FileNotFoundException>(() => FileHelper.ReadAllText(path));
            // Only the values in Data are checked, so the key the path is stored under is left
            // open.
            Assert.Contains(path, ex.Data.Values.Cast<object>());
        }

        [Fact]
        public void AddDataEntryNumbersRepeatedKeys()
        {
            var ex = new Exception();
            ex.AddDataEntry("Path", "a");
            ex.AddDataEntry("Path", "b");
            // A null value is still stored under its own numbered key, which is why the check
            // below uses Contains rather than the value.
            ex.AddDataEntry("Path", null);

            // The first entry keeps the plain key and later ones get 1, 2 and so on appended:
            // "Path", "Path1", "Path2".
            Assert.Equal("a", ex.Data["Path"]);
            Assert.Equal("b", ex.Data["Path1"]);
            Assert.True(ex.Data.Contains("Path2"));
        }

        [Fact]
        public void DirectoryHelperCreatesAndMovesDirectories()
        {
            var source = TempPath();
            var destination = TempPath();
            DirectoryHelper.CreateDirectoryIfAbsent(Path.Combine(source, "inner"));
            // The second call on an existing folder must not throw.
            DirectoryHelper.CreateDirectoryIfAbsent(Path.Combine(source, "inner"));

            // The subfolder moves along, and the source must be gone.
            DirectoryHelper.MoveDirectory(source, destination);
            Assert.False(Directory.Exists(source));
            Assert.True(Directory.Exists(Path.Combine(destination, "inner")));
            Directory.Delete(destination, true);

            // The destination was just deleted, so the call fails, and this failure also carries
            // the path in Data.
            var ex = Assert.Throws<DirectoryNotFoundException>(() => DirectoryHelper.RemoveReadOnlyAttribute(destination));
            Assert.Contains(destination, ex.Data.Values.Cast<object>());
        }

        [Fact]
        public void WriteValueCreatesTheKeysOnItsPath()
        {
            var keyName = @"Software\OnlineInstallerTests\" + Guid.NewGuid().ToString("N");
            try
            {
                // The last segment, Count, is the value name; the keys before it are created as
                // needed.
                RegistryHelpers.WriteValue(Registry.CurrentUser, keyName + @"\Inner\Count", 5);

                Assert.True(Registry.CurrentUser.SubKeyExists(keyName));
                using (var key = Registry.CurrentUser.OpenSubKey(keyName + @"\Inner"))
                {
                    Assert.Equal(5, key.GetValue("Count"));
                    Assert.True(key.ValueExists("Count"));
                    Assert.False(key.ValueExists("Other"));
                }
            }
            finally
            {
                // With false, DeleteSubKeyTree does not throw for a missing key, so cleanup also
                // works when the write failed.
                Registry.CurrentUser.DeleteSubKeyTree(keyName, false);
            }
        }

        [Fact]
        public void FindProcessByIdFindsOnlyRunningProcesses()
        {
            using (var self = ProcessLauncher.FindProcessById(Process.GetCurrentProcess().Id))
            {
                Assert.NotNull(self);
                // The current process is alive, so it must not be reported finished.
                Assert.False(self.IsFinished());
            }
            // No live process is expected to have id int.MaxValue, so the lookup must give null
            // rather than throw.
            Assert.Null(ProcessLauncher.FindProcessById(int.MaxValue));
        }
    }
}
