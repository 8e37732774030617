// Stands in for the MHLab P.A.T.C.H. library: the callbacks and the download/sync work shared by
// LauncherManager and InstallManager.
using MHLab.PATCH.Settings;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Rijndael = MHLab.PATCH.Utilities.Rijndael;

namespace MHLab.PATCH
{
    /// <summary>
    /// The work runs on the caller's thread and every callback is raised on that thread.
    /// Settings are read from SettingsManager when a task runs.
    /// Server layout: VERSIONS_FILE_DOWNLOAD_URL is a text file with one version a line, oldest
    /// first; BUILDS_DOWNLOAD_URL + "version/files.txt" lists "relative/path|size|sha256" for each
    /// file, and BUILDS_DOWNLOAD_URL + "version/relative/path" is the file itself.
    /// </summary>
    public abstract class ManagerBase
    {
        private const string MANIFEST_FILE_NAME = "files.txt";

        private Action<int, int> _onSetMainProgressBar;
        private Action<int, int> _onSetDetailProgressBar;
        private Action _onIncreaseMainProgressBar;
        private Action _onIncreaseDetailProgressBar;
        private Action<string, string> _onLog;
        private Action<string, string, Exception> _onError;
        private Action<string, string, Exception> _onFatalError;
        private Action<string> _onTaskStarted;
        private Action<string> _onTaskCompleted;
        private Action<long, long, int> _onDownloadProgress;
        private Action _onDownloadCompleted;

        protected class ManifestEntry
        {
            public string RelativePath;
            public long Size;
            public string Hash;
        }

        #region Callbacks

        public void SetOnSetMainProgressBarAction(Action<int, int> action) { _onSetMainProgressBar = action; }
        public void SetOnSetDetailProgressBarAction(Action<int, int> action) { _onSetDetailProgressBar = action; }
        public void SetOnIncreaseMainProgressBarAction(Action action) { _onIncreaseMainProgressBar = action; }
        public void SetOnIncreaseDetailProgressBarAction(Action action) { _onIncreaseDetailProgressBar = action; }
        public void SetOnLogAction(Action<string, string> action) { _onLog = action; }
        public void SetOnErrorAction(Action<string, string, Exception> action) { _onError = action; }
        public void SetOnFatalErrorAction(Action<string, string, Exception> action) { _onFatalError = action; }
        public void SetOnTaskStartedAction(Action<string> action) { _onTaskStarted = action; }
        public void SetOnTaskCompletedAction(Action<string> action) { _onTaskCompleted = action; }
        public void SetOnDownloadProgressAction(Action<long, long, int> action) { _onDownloadProgress = action; }
        public void SetOnDownloadCompletedAction(Action action) { _onDownloadCompleted = action; }

        protected void SetMainProgressBar(int min, int max) { _onSetMainProgressBar?.Invoke(min, max); }
        protected void IncreaseMainProgressBar() { _onIncreaseMainProgressBar?.Invoke(); }
        protected void Log(string main, string detail) { _onLog?.Invoke(main, detail); }
        protected void TaskStarted(string message) { _onTaskStarted?.Invoke(message); }
        protected void TaskCompleted(string message) { _onTaskCompleted?.Invoke(message); }

        #endregion

        /// <summary>
        /// Settings are read from SettingsManager each time a task runs, so there is nothing to
        /// load ahead.
        /// </summary>
        public void LoadSettings()
        {
        }

        /// <summary>
        /// Runs a task; a failure ends it and is reported through the fatal error callback. A
        /// thread abort passes through unreported.
        /// </summary>
        protected void RunTask(string failure, Action task)
        {
            try
            {
                task();
            }
            catch (Exception e) when (!(e is ThreadAbortException))
            {
                _onFatalError?.Invoke(failure, e.Message, e);
            }
        }

        #region Versions

        /// <summary>
        /// The installed version, or empty when the version file is missing or unreadable.
        /// </summary>
        protected string ReadLocalVersion()
        {
            var path = SettingsManager.VERSION_FILE_LOCAL_PATH;
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return string.Empty;
            }

            try
            {
                return Rijndael.Decrypt(File.ReadAllText(path), SettingsManager.PATCH_VERSION_ENCRYPTION_PASSWORD).Trim();
            }
            catch (Exception e) when (e is FormatException || e is CryptographicException)
            {
                return string.Empty;
            }
        }

        protected void WriteLocalVersion(string version)
        {
            var path = SettingsManager.VERSION_FILE_LOCAL_PATH;
            var directory = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(directory))
            {
                Directory.CreateDirectory(directory);
            }
            File.WriteAllText(path, Rijndael.Encrypt(version, SettingsManager.PATCH_VERSION_ENCRYPTION_PASSWORD));
        }

        /// <summary>
        /// The last non-empty line of the remote versions list.
        /// </summary>
        protected string GetNewestVersion()
        {
            var text = DownloadText(NormaliseUrl(SettingsManager.VERSIONS_FILE_DOWNLOAD_URL));
            string newest = null;
            foreach (var line in SplitLines(text))
            {
                newest = line;
            }

            if (newest == null)
            {
                throw new InvalidDataException("The remote versions list is empty.");
            }
            return newest;
        }

        protected List<ManifestEntry> GetManifest(string version)
        {
            var entries = new List<ManifestEntry>();
            var text = DownloadText(BuildFileUrl(version, MANIFEST_FILE_NAME));
            foreach (var line in SplitLines(text))
            {
                var parts = line.Split('|');
                long size;
                if (parts.Length != 3 || !long.TryParse(parts[1].Trim(), out size))
                {
                    throw new InvalidDataException("Bad line in the manifest of version " + version + ": " + line);
                }

                entries.Add(new ManifestEntry
                {
                    RelativePath = parts[0].Trim().Replace('\\', '/').TrimStart('/'),
                    Size = size,
                    Hash = parts[2].Trim().ToLowerInvariant()
                });
            }
            return entries;
        }

        #endregion

        #region Files

        /// <summary>
        /// Brings the files in APP_PATH to the given version: each file of its manifest that is
        /// missing or whose size or hash differs is downloaded. Other files are left alone.
        /// Returns how many files were downloaded.
        /// </summary>
        protected int SyncFiles(string version)
        {
            var manifest = GetManifest(version);
            IncreaseMainProgressBar();

            var patched = 0;
            _onSetDetailProgressBar?.Invoke(0, manifest.Count);
            foreach (var entry in manifest)
            {
                var localPath = Path.Combine(SettingsManager.APP_PATH, entry.RelativePath.Replace('/', Path.DirectorySeparatorChar));

                Log("Checking...", "Hash checking for " + localPath + "...");
                if (!IsFileUpToDate(localPath, entry))
                {
                    Log("File processing - Patching", "Patching " + localPath + " file");
                    DownloadFile(BuildFileUrl(version, entry.RelativePath), localPath, entry.Size);
                    Log("Downloaded file!", "Downloaded file " + localPath + " from remote server!");
                    Log("File processed - Patched", "Patched " + localPath + " file");
                    patched++;
                }
                _onIncreaseDetailProgressBar?.Invoke();
            }
            IncreaseMainProgressBar();
            return patched;
        }

        private static bool IsFileUpToDate(string localPath, ManifestEntry entry)
        {
            var file = new FileInfo(localPath);
            if (!file.Exists || file.Length != entry.Size)
            {
                return false;
            }
            return GetFileHash(localPath) == entry.Hash;
        }

        private static string GetFileHash(string path)
        {
            using (var sha = SHA256.Create())
            using (var stream = File.OpenRead(path))
            {
                var hash = sha.ComputeHash(stream);
                var builder = new StringBuilder(hash.Length * 2);
                foreach (var b in hash)
                {
                    builder.Append(b.ToString("x2"));
                }
                return builder.ToString();
            }
        }

        #endregion

        #region Downloads

        private static IEnumerable<string> SplitLines(string text)
        {
            foreach (var line in text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var trimmed = line.Trim();
                if (trimmed.Length > 0)
                {
                    yield return trimmed;
                }
            }
        }

        private static string NormaliseUrl(string url)
        {
            return (url ?? string.Empty).Trim().Replace('\\', '/');
        }

        private static string BuildFileUrl(string version, string relativePath)
        {
            var folder = NormaliseUrl(SettingsManager.BUILDS_DOWNLOAD_URL);
            if (!folder.EndsWith("/"))
            {
                folder += "/";
            }
            return folder + version + "/" + relativePath.Replace('\\', '/').TrimStart('/');
        }

        private static WebRequest CreateRequest(string url)
        {
            var request = WebRequest.Create(new Uri(url));
            if (SettingsManager.ENABLE_FTP)
            {
                request.Credentials = new NetworkCredential(SettingsManager.FTP_USERNAME, string.Empty);
            }

            var ftp = request as FtpWebRequest;
            if (ftp != null)
            {
                ftp.Method = WebRequestMethods.Ftp.DownloadFile;
                ftp.UseBinary = true;
                ftp.KeepAlive = false;
                ftp.Proxy = null;
            }
            return request;
        }

        /// <summary>
        /// Runs an attempt once and then up to PATCH_DOWNLOAD_RETRY_ATTEMPTS more times while it
        /// fails; the last failure is thrown.
        /// </summary>
        private static T WithRetries<T>(Func<T> attempt)
        {
            var attempts = Math.Max(0, SettingsManager.PATCH_DOWNLOAD_RETRY_ATTEMPTS) + 1;
            for (var i = 1; ; i++)
            {
                try
                {
                    return attempt();
                }
                catch (Exception e) when (i < attempts && (e is WebException || e is IOException))
                {
                }
            }
        }

        private static string DownloadText(string url)
        {
            return WithRetries(() =>
            {
                using (var response = CreateRequest(url).GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    return reader.ReadToEnd();
                }
            });
        }

        private void DownloadFile(string url, string localPath, long size)
        {
            var directory = Path.GetDirectoryName(localPath);
            if (!string.IsNullOrEmpty(directory))
            {
                Directory.CreateDirectory(directory);
            }

            WithRetries(() =>
            {
                DownloadToFile(url, localPath, size);
                return true;
            });
            _onDownloadCompleted?.Invoke();
        }

        private void DownloadToFile(string url, string path, long size)
        {
            using (var response = CreateRequest(url).GetResponse())
            using (var input = response.GetResponseStream())
            using (var output = new FileStream(path, FileMode.Create, FileAccess.Write))
            {
                var total = size > 0 ? size : response.ContentLength;
                var buffer = new byte[SettingsManager.DOWNLOAD_BUFFER_SIZE];
                long current = 0;
                var lastPercentage = -1;
                int read;

                _onDownloadProgress?.Invoke(0, total, 0);
                while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    output.Write(buffer, 0, read);
                    current += read;

                    var percentage = total > 0 ? (int)Math.Min(100, current * 100 / total) : 0;
                    if (percentage != lastPercentage)
                    {
                        lastPercentage = percentage;
                        _onDownloadProgress?.Invoke(current, total, percentage);
                    }
                }
            }
        }

        #endregion
    }
}
