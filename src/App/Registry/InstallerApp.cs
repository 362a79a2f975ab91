/*
 * Starts the WPF application after path setup, and gives the installer static helpers. The helpers
 * create per-user or machine-wide data folders on demand, read embedded resources, check once
 * whether a marker file marks the product as installed, and wait for an earlier process whose id
 * was written to an info file. Folder failures are rethrown with a translated message, and the
 * original exception is kept as the inner one.
 */
using App.Registry;
using GalvoNex.OnlineInstaller;
using Literals;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;

namespace App.Registry
{
    /// <summary>
    /// InitializeComponent only sets the startup URI, so Main must call it before Run.
    /// </summary>
    public class InstallerApp : Application
    {
        public void InitializeComponent()
        {
            StartupUri = new Uri(StringResources.Resource0(), UriKind.Relative);
        }

        /// <summary>
        /// WPF needs its UI thread to be single-threaded apartment.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            PathHelper.Initialize();
            InstallerApp app = new InstallerApp();
            app.InitializeComponent();
            app.Run();
        }
    }

    internal static class InstallerSupport
    {
        public const string CompanyName = "Brightwater Software";
        public const string ProductName = "Online Installer";
        public const string TraceFlagFileName = "TraceOn.flg";
        public const string InstallerInfoName = "MightyDesktopOnlineInstallerInfo";
        /// <summary>
        /// volatile, so a change made on one thread is seen by other threads without a lock.
        /// </summary>
        private static volatile bool _traceEnabled = false;
        /// <summary>
        /// Stays null until IsInstalled is first read, and then holds the result for the life of
        /// the process.
        /// </summary>
        private static bool? _isInstalled = null;

        public static bool TraceEnabled
        {
            get { return _traceEnabled; }
            set { _traceEnabled = value; }
        }

        /// <summary>
        /// When common is true the base is the machine-wide application data folder; otherwise it
        /// is the user's roaming folder. Two resource-named subfolders are then appended and
        /// created.
        /// </summary>
        public static string GetDataFolder(bool common)
        {
            string folder;
            try
            {
                if (common)
                    folder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                else
                    folder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            }
            catch (Exception ex)
            {
                throw new Exception(Translator.TranslateText(StringResources.Resource1()), ex);
            }

            folder = Path.Combine(folder, StringResources.Resource2(), StringResources.Resource3());
            try
            {
                // CreateDirectory does nothing when the folder already exists, so repeated calls
                // are harmless.
                Directory.CreateDirectory(folder);
            }
            catch (Exception ex)
            {
                throw new Exception(Translator.TranslateFormat(StringResources.Resource4(), new object[] { folder }), ex);
            }

            return folder;
        }

        public static string ExecutableDirectory
        {
            // CodeBase is a file URI; LocalPath turns it into an ordinary path before the folder
            // is taken.
            get { return Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath); }
        }

        public static Stream OpenResource(string name, string resourceNamespace = null)
        {
            string resourceName;
            // A null namespace means name is already the full manifest resource name.
            if (resourceNamespace != null)
                resourceName = resourceNamespace + StringResources.Resource5() + name;
            else
                resourceName = name;

            return Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName);
        }

        public static string ReadResourceText(string name, string resourceNamespace = null)
        {
            Stream stream = OpenResource(name, resourceNamespace);
            // GetManifestResourceStream returns null for an unknown name, and null is passed on
            // instead of throwing.
            if (stream == null)
                return null;

            // Disposing the reader also closes the resource stream.
            using (var reader = new StreamReader(stream, Encoding.UTF8))
                return reader.ReadToEnd();
        }

        public static bool IsInstalled
        {
            get
            {
                // The check runs once, so a marker file created later in the same process is not
                // noticed.
                if (!_isInstalled.HasValue)
                {
                    string path = Path.Combine(GetDataFolder(true), StringResources.Resource6());
                    _isInstalled = File.Exists(PathHelper.ToLongPath(path, false));
                }
                return _isInstalled.Value;
            }
        }

        /// <summary>
        /// Returns true whenever the info file existed, whether or not the recorded process ended
        /// within the wait; returns false when there was no file.
        /// </summary>
        public static bool WaitForPreviousInstance()
        {
            string infoPath = Path.Combine(GetDataFolder(false), StringResources.Resource7());
            if (FileHelper.Exists(infoPath, null))
            {
                int processId = -1;
                string content = FileHelper.ReadAllText(infoPath, Encoding.UTF8);
                // The content is split at its first '=' into a key and a value.
                int separator = content.IndexOf('=');
                string key = StringExtensions.TakeLeft(content, separator);
                string value = StringExtensions.SkipFirst(content, separator + 1);
                if (key == StringResources.Resource8())
                    processId = int.Parse(value);

                // The file is deleted before waiting, so a later start does not wait on the same
                // record again.
                FileHelper.DeleteWithRetry(infoPath);

                // Polls every 500 ms for at most one minute, stopping early once the process can
                // no longer be found or has finished.
                DateTime deadline = DateTime.Now.AddMinutes(1d);
                while (DateTime.Now < deadline)
                {
                    Process process = ProcessLauncher.FindProcessById(processId);
                    if (process == null)
                        break;

                    if (ProcessLauncher.IsFinished(process))
                    {
                        // Each Process that is found is disposed before the loop breaks or sleeps,
                        // so no handle is kept across iterations.
                        process.Dispose();
                        break;
                    }

                    process.Dispose();
                    Thread.Sleep(500);
                }
                return true;
            }
            return false;
        }
    }
}
