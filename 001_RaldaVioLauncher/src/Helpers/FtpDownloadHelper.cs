/*
 * Downloads one file over FTP on a separate thread and reports progress, completion and errors
 * through public delegate fields. The constructor asks the server for the file size with the SIZE
 * command. TryDownload then starts a thread that writes the file from offset zero. Whenever a read
 * returns nothing, or a WebException or IOException is thrown, the thread sends the request again
 * from the current byte offset. The retry budget is restored after every successful read, so only
 * failures in a row count toward giving up. Every handler runs on the download thread, not on the
 * caller's thread.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;
using RaldaVio.Core.Helpers;
using RaldaVio.Core.Logger;

namespace RaldaVio.Launcher.Helpers
{
    public class FtpDownloadHelper
    {
        /// <summary>
        /// Arguments are bytes per second, bytes written so far, total size and whole percent,
        /// raised after every buffer written.
        /// </summary>
        public Action<int, long, long, int> OnProgress;
        public Action<long, long> OnCompleted;
        public Action<Exception> OnError;
        /// <summary>
        /// Receives each WebException or IOException that leads to a retry; OnError receives only
        /// the final failure.
        /// </summary>
        public Action<Exception> OnException;

        public long FileSize { get; set; }

        /// <summary>
        /// Number of failed attempts in a row allowed before the download gives up; DownloadFile
        /// copies it into a local counter.
        /// </summary>
        private uint _retryCount;
        private Uri _uri;
        private string _pathFileForSave;
        private FtpWebRequest _requestDownload;
        private FileStream _fileWriter;
        private Thread _downloadThread;

        public int BufferSize = 8192;

        public FtpDownloadHelper(Uri uri, string pathFileForSave)
        {
            _retryCount = 4;
            _pathFileForSave = pathFileForSave;
            _uri = uri;
            FileSize = GetFileSize(_uri);
        }

        /// <summary>
        /// Returns 0 when the SIZE request fails, and DownloadFile then reports that as an error.
        /// Throws NotSupportedException when the URI does not produce an FtpWebRequest.
        /// </summary>
        private long GetFileSize(Uri uri)
        {
            var request = WebRequest.Create(uri) as FtpWebRequest;

            if (request == null)
            {
                var exception = new NotSupportedException("URI is not supported for FTP request!");
                OnError?.Invoke(exception);
                throw exception;
            }

            try
            {
                request.Method = "SIZE";

                using (var response = request.GetResponse() as FtpWebResponse)
                {
                    return response.ContentLength;
                }
            }
            catch(Exception ex)
            {
                OnError?.Invoke(ex);
            }

            return 0;
        }

        /// <summary>
        /// Clearing the handlers first stops the halted thread from reporting completion or an
        /// error. Disposing the writer releases the partly written file.
        /// </summary>
        public void Abort()
        {
            OnProgress = null;
            OnCompleted = null;
            OnError = null;
            _downloadThread?.Abort();
            _requestDownload?.Abort();
            _fileWriter?.Dispose();
            _requestDownload = null;
            _downloadThread = null;
        }

        public void TryDownload()
        {
            // A foreground thread keeps the process alive until the download ends or Abort stops
            // it.
            _downloadThread = new Thread(DownloadFile)
            {
                IsBackground = false,
                Name = "Dorranix Launcher Download File"
            };

            _downloadThread?.Start();
        }

        private void DownloadFile()
        {
            if (FileSize <= 0)
            {
                // The size request fails in the constructor, before any handler is attached.
                OnError?.Invoke(new Exception($"Couldn't get the size of [{_uri}]!"));
                return;
            }

            var speed = 0;
            var progress = 0;
            long totalRead = 0;
            var speedCounter = 0;
            var retryCount = _retryCount;

            // FileMode.Create truncates any existing file. Resuming across retries relies on this
            // one stream staying open, so totalRead always matches the bytes written.
            using (var fileWriter = _fileWriter = new FileStream(_pathFileForSave, FileMode.Create, FileAccess.Write))
            {
                while (totalRead < FileSize)
                {
                    // Leaves the loop once the budget is spent; the check after the loop then
                    // reports failure instead of completion.
                    if (retryCount <= 0)
                    {
                        break;
                    }

                    _requestDownload = WebRequest.Create(_uri) as FtpWebRequest;
                    _requestDownload.Method = WebRequestMethods.Ftp.DownloadFile;
                    _requestDownload.KeepAlive = false;
                    // Resumes from the first byte not yet written; for example, after 16384 bytes
                    // the next request starts at offset 16384.
                    _requestDownload.ContentOffset = totalRead;
                    _requestDownload.Proxy = null;
                    _requestDownload.ServicePoint.ConnectionLimit = 8;

                    try
                    {
                        using (var response = _requestDownload.GetResponse() as FtpWebResponse)
                        {
                            using (var ftpStream = response.GetResponseStream())
                            {
                                var buffer = new Byte[BufferSize];

                                var stopwatch = new Stopwatch();
                                stopwatch.Start();

                                while (FileSize > totalRead)
                                {
                                    // Leaving here uses no retry; the outer loop then sends a new
                                    // request from the same offset.
                                    if (!ftpStream.CanRead)
                                    {
                                        break;
                                    }

                                    int bytesRead = ftpStream.Read(buffer, 0, BufferSize);

                                    if (bytesRead > 0)
                                    {
                                        fileWriter.Write(buffer, 0, bytesRead);
                                        totalRead += bytesRead;
                                        speedCounter += bytesRead;

                                        // reset try counter
                                        retryCount = _retryCount;
                                    }
                                    else
                                    {
                                        // the server closed the data connection early: ask again from totalRead
                                        retryCount--;
                                        break;
                                    }

                                    long elapsed = stopwatch.ElapsedMilliseconds;

                                    // Speed is bytes since the last restart divided by whole
                                    // seconds: 250000 bytes over 1500 ms gives 250000 / 1 =
                                    // 250000.
                                    if (elapsed >= 1000)
                                    {
                                        speed = speedCounter / ((int)elapsed / 1000);
                                        speedCounter = 0;
                                        stopwatch.Restart();
                                    }

                                    // The float ratio is truncated to an int, so 3000 of 8000
                                    // bytes gives 37.
                                    progress = (int)(((float)totalRead / (float)FileSize) * (100.0f));

                                    OnProgress?.Invoke(speed, totalRead, FileSize, progress);
                                }
                            }
                        }
                    }
                    catch (Exception ex) when (ex is WebException || ex is IOException)
                    {
                        // A failed attempt costs one retry, and the next attempt starts from the
                        // same offset.
                        retryCount--;
                        OnException?.Invoke(ex);
                        continue;
                    }
                }
            }

            // Reached either after the whole file was read, when the last read has reset the
            // counter, or after the budget ran out.
            if (retryCount <= 0)
            {
                OnError?.Invoke(new Exception($"Couldn't download file after {_retryCount} retries!"));
                return;
            }

            OnCompleted?.Invoke(totalRead, FileSize);
        }
    }
}
