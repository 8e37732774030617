/*
 * Static file logger. Initialise sets the log path, creates its folder and can truncate an
 * oversized file; Log then appends lines. All file errors are swallowed, and before Initialise
 * every Log call returns without writing.
 */
using System;
using System.IO;
using RaldaVio.Core.Helpers;

namespace RaldaVio.Core.Logger
{
    /// <summary>
    /// Debugger could be Initialise or use static
    /// </summary>
    public class Debugger
    {
        private const int MAX_SIZE_OF_LOG_FILE = 52428800; //MAX 50 MB  = 1024 * 1024 * 50

        private static string _logFilePath;
        private static string GetPathToDir => new FileInfo(_logFilePath)?.DirectoryName;

        /// <summary>
        /// Set path to Log
        /// </summary>
        public static void Initialise(string logFilePath, bool clearFile = true)
        {
            // The path is stored before the directory check, so it stays set even if creating the
            // folder fails; later Log calls try to create the folder again.
            _logFilePath = logFilePath;

            if (!CheckLogsDirectory())
                return;

            try
            {
                if (!clearFile)
                    return;

                FileInfo info = new FileInfo(_logFilePath);
                // The file is truncated, not deleted, and only when clearFile is true and the file
                // exceeds the cap. A file of 50 MB or less is kept.
                if (info.Exists && info.Length > MAX_SIZE_OF_LOG_FILE)
                    File.WriteAllText(_logFilePath, string.Empty);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Write logs to file if Initialise() was used
        /// </summary>
        public static void Log(string log)
        {
            if (!CheckLogsDirectory())
                return;

            try
            {
                // Opens the file in append mode on every call and ends each entry with CRLF.
                using (StreamWriter sw = new StreamWriter(_logFilePath, true))
                    sw.Write(log + "\r\n");
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Write exception to log file if Initialise() was used
        /// </summary>
        public static void Log(Exception log)
        {
            // Formatting goes through ExceptionHelper.GetLog, which calls back into Log(string).
            if (log != null)
                log.GetLog();
        }

        private static bool CheckLogsDirectory()
        {
            try
            {
                if (string.IsNullOrEmpty(_logFilePath))
                    return false;

                if (!Directory.Exists(GetPathToDir))
                    Directory.CreateDirectory(GetPathToDir);

                return true;
            }
            catch (Exception) { return false; }
        }
    }
}
