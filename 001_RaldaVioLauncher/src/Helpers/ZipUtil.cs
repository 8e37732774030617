/*
 * Extracts a whole zip archive with Ionic.Zip and turns the library's progress events into
 * per-entry percentages, a done signal and an error message. The constructor reads the archive.
 * UnZipFiles runs the extraction synchronously, so the handlers fire on the calling thread. The
 * archive is disposed when extraction completes or fails, so each instance extracts only once.
 */
using System;
using Ionic.Zip;
using RaldaVio.Core.Helpers;
using RaldaVio.Core.Logger;

namespace RaldaVio.Launcher.Helpers
{
    public class ZipUtil
    {
        public Action ExtractingDone = null;
        public Action<string> ExtractingError = null;
        public Action<int, int, string> ExtractingProgress = null;

        private ZipFile _zip;

        /// <summary>
        /// One-based index of the entry being extracted, advanced after each entry finishes.
        /// </summary>
        private int _currentEntryCount;

        /// <summary>
        /// Opens no archive, so UnZipFiles on this instance reports an error at once.
        /// </summary>
        public ZipUtil()
        {
            _currentEntryCount = 1;
        }

        public ZipUtil(string zipPathFile)
        {
            _currentEntryCount = 1;
            try
            {
                // A failed read is logged and leaves the archive null, which makes GetEntryCount 0
                // and makes UnZipFiles report an error.
                _zip = ZipFile.Read(zipPathFile);
            }
            catch (Exception exception)
            {
                exception?.GetLog("Error load archive!");
                _zip = null;
            }
        }

        public int GetEntryCount
        {
            get
            {
                if (_zip == null)
                {
                    return 0;
                }

                return _zip.Count;
            }
        }

        public void Abort()
        {
            _zip?.Dispose();
        }

        public void UnZipFiles(string outputFolder)
        {
            if (_zip == null)
            {
                Zip_ZipError(null, null);
                return;
            }

            _zip.ExtractProgress += Zip_ExtractProgress;
            _zip.ZipError += Zip_ZipError;
            try
            {
                // Existing files in the output folder are replaced without prompting.
                _zip.ExtractAll(outputFolder, ExtractExistingFileAction.OverwriteSilently);
            }
            catch (Exception exception)
            {
                // ZipError is raised only while saving; an extraction error is thrown.
                exception?.GetLog("Error decompress archive!");
                _zip.Dispose();
                Zip_ZipError(null, null);
            }
        }

        private void Zip_ZipError(object sender, ZipErrorEventArgs e)
        {
            ExtractingError?.Invoke("Error decompress archive.\nPlease restart your Launcher and try again!");
        }

        private void Zip_ExtractProgress(object sender, ExtractProgressEventArgs e)
        {
            // done
            if (e.EventType == ZipProgressEventType.Extracting_AfterExtractAll)
            {
                _zip.Dispose();
                ExtractingDone?.Invoke();
                return;
            }

            // The percent covers the current entry only: 512 of 2048 bytes gives 25, and an entry
            // with no bytes reports 0.
            if (e.EventType == ZipProgressEventType.Extracting_EntryBytesWritten)
            {
                int progressInPercent = 0;

                if(e.TotalBytesToTransfer > 0)
                {
                    progressInPercent = (int)(((float)e.BytesTransferred / (float)e.TotalBytesToTransfer) * 100.0f);
                }

                ExtractingProgress?.Invoke(_currentEntryCount, progressInPercent, e.CurrentEntry.FileName);
            }

            // The index is advanced before the 100 % report, so after the first entry the call
            // carries 2.
            if (e.EventType == ZipProgressEventType.Extracting_AfterExtractEntry)
            {
                Debugger.Log("EXTRACT [" + _currentEntryCount + "] from [" + GetEntryCount + "] [" + DateTime.UtcNow + "] Name : [" + e.CurrentEntry.FileName + "]");
                _currentEntryCount++;
                ExtractingProgress?.Invoke(_currentEntryCount, 100, e.CurrentEntry.FileName);
            }
        }
    }
}
