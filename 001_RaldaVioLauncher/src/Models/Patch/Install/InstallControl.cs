/*
 * Installs a client in stages: prepare folders, read the remote version index, download the newest
 * archive into a temp folder, and extract it into the client folder. TryInstall starts the chain,
 * and each stage's completion event starts the next, passing from the index WebClient to
 * FtpDownloadHelper to ZipUtil. Every step is reported to OnInstallProgress through one shared
 * InstallProgressValue. ProcessType records the current stage and returns to NONE on completion,
 * on errors and on Abort, which is what allows a new install to start.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows;
using RaldaVio.Core.Client;
using RaldaVio.Core.Helpers;
using RaldaVio.Core.Logger;
using RaldaVio.Launcher.Helpers;
using RaldaVio.Launcher.Models.AlertMessage;
using RaldaVio.Launcher.Models.Client;
using RaldaVio.Launcher.Models.PopUp;
using RaldaVio.Launcher.ViewModels;

namespace RaldaVio.Launcher.Models.Patch.Install
{
    public class InstallControl
    {
        /// <summary>
        /// Kept as fields so Abort can stop whichever stage is running.
        /// </summary>
        private FtpDownloadHelper _fileDownloader = null;
        private ZipUtil _compressor = null;

        private ClientInfo _currentClientInfo = null;

        /// <summary>
        /// Changed in place by the InstallProgressValue method; because it is a struct, each
        /// subscriber receives its own copy.
        /// </summary>
        private InstallProgressValue _installProgress = default;
        
        public Action<InstallProgressValue> OnInstallProgress = null;
        
        public InstallControl()
        {
            ProcessType = InstallProcessType.NONE;
        }
        
        //PUBLIC
        public bool IsWorking => ProcessType != InstallProcessType.NONE;
        /// <summary>
        /// Path.GetTempPath ends with a separator, so the folder name is appended directly.
        /// </summary>
        public string GetTempFolder => Path.GetTempPath() + @"RaldaVio LTD\Dorranix Launcher Update";
        /// <summary>
        /// The archive file is named Client_ plus the client folder alias plus .dorranix, inside
        /// the temp folder.
        /// </summary>
        public string GetPathToArchiveInTempFolder => GetTempFolder + @"\Client_" + ClientTypeHelper.GetClientFolderAlias(CurrentClient) + ".dorranix";
        /// <summary>
        /// Falls back to VR before any install has stored a client info, so temp paths and log text
        /// still resolve.
        /// </summary>
        public ClientType CurrentClient => _currentClientInfo == null ? ClientType.VR : _currentClientInfo.Type;
        /// <summary>
        /// Anonymous credentials used for the version index request.
        /// </summary>
        public NetworkCredential GetCredential => new NetworkCredential("anonymous", "none");
        public InstallProcessType ProcessType { get; private set; } = InstallProcessType.NONE;
        
        /// <summary>
        /// While a stage is active, a new call is only logged and ignored; a null client info is
        /// ignored silently. Between storing the fresh progress record and StartDownloadClient's
        /// first report, ProcessType is NONE.
        /// </summary>
        public void TryInstall(ClientInfo clientInfo)
        {
            if(ProcessType != InstallProcessType.NONE) 
            {
                Debugger.Log("It is not possible to start the installation process until the current installation process is completed!");
                return;
            }

            if (clientInfo == null)
            {
                return;
            }
            _currentClientInfo = clientInfo;
            
            _installProgress = new InstallProgressValue(CurrentClient);
            ProcessType = _installProgress.ProcessType;
            
            PrepareFileAndDir();
            
            StartDownloadClient();
        }

        /// <summary>
        /// Stops download and extraction, resets progress and state, and deletes the temp archive
        /// and folder even when nothing was running. With disposing set, all progress subscribers
        /// are also dropped, so pass false to keep them for a later install.
        /// </summary>
        public void Abort(bool disposing = true)
        {
            _fileDownloader?.Abort();
            _compressor?.Abort();
            
            _installProgress = default;
            ProcessType = InstallProcessType.NONE;
            
            if(disposing) {
                OnInstallProgress = null; 
            }
            
            ClearTempFileAndDir();
        }

        //DOWNLOAD
        private void StartDownloadClient()
        {
            // The first report sets the range to 0..100 with the start title; the second switches
            // the stage to DOWNLOADING with progress 0.
            InstallProgressValue(InstallProcessType.SET_MIN_MAX, 100, $"START DOWNLOADING {CurrentClient.ToString()} Client");
            InstallProgressValue(InstallProcessType.DOWNLOADING);
            
            var webClient = new WebClient
            {
                Credentials = GetCredential
            };
            webClient.DownloadStringCompleted += GetVersion_DownloadStringCompleted;
            // The index file under RemoteBuildDir lists versions one per line;
            // GetVersion_DownloadStringCompleted continues the chain.
            webClient.DownloadStringAsync(new Uri(_currentClientInfo.RemoteBuildDir + "index"));
        }

        private void GetVersion_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            (sender as WebClient)?.Dispose();
            // A failed index download ends the install through DownloadFileError, which resets
            // ProcessType and shows a popup.
            if (e.Error != null)
            {
                ExceptionHelper.GetLog(e.Error, "Can`t load version from remote server for [" + CurrentClient.ToString() + "] client.");
                DownloadFileError(e.Error);
                return;
            }

            try
            {
                (string lastVersion, string allVersions) = GetVersionInfo(e.Result);
                string remoteArchiveFile = _currentClientInfo.RemoteArchiveDir + lastVersion + ".dorranix";
                // The archive comes from RemoteArchiveDir plus the newest version and .dorranix,
                // and is saved under GetPathToArchiveInTempFolder. Handlers are attached before
                // TryDownload starts the transfer.
                _fileDownloader = new FtpDownloadHelper(new Uri(remoteArchiveFile), GetPathToArchiveInTempFolder);
                _fileDownloader.OnProgress += DownloadFileProgress;
                _fileDownloader.OnCompleted += DownloadFileCompleted;
                _fileDownloader.OnError += DownloadFileError;
                _fileDownloader.OnException += DownloadFileException;
                
                Debugger.Log("Found remote [" + CurrentClient.ToString() + "] client:\n" +
                            "[\n" +
                            " Last version is [" + lastVersion + "]\n" +
                            " Remote versions is [" + allVersions + "]\n" +
                            " Client size is [" + ChangeFormat(_fileDownloader.FileSize, 2) + "]\n" +
                            "]");
                Debugger.Log("Start download [" + CurrentClient.ToString() + "] client [" + SerialiseHelper.Serialise(remoteArchiveFile) + "]");
                _fileDownloader.TryDownload();
            }
            catch (Exception exception)
            {
                Debugger.Log("Can`t load version from remote server: \n" +
                             "Exception\n" +
                             "[\n" + exception + "\n" +
                             "]\n" +
                             "InnerException\n" +
                             "[\n" + exception.InnerException + "\n" +
                             "]\n");

                // Any exception while parsing or setting up the download ends the install here,
                // the same way DownloadFileError does.
                ProcessType = InstallProcessType.NONE;
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    MainWindowViewModel.Instance?.ShowPopUp(PopUpType.ALERT_MESSAGE, new AlertMessageArgs($"Error download archive client {CurrentClient.ToString()}\n" +
                                                                                                  $"Plaese restart your Launcher and try again!", MessageLevelType.ERROR));
                }));
            }
        }

        private (string lastVersion, string allVersions) GetVersionInfo(string result)
        {
            // Example: "1.0\r\n1.1\n1.2\n" becomes "1.0|1.1|1.2", and the last entry, 1.2, is
            // taken as newest, so the index has to list versions oldest first.
            string allVersions = result.Replace("\n", "|").Replace("\r", "").TrimEnd(new char[] {'|'});
            List<string> list = allVersions.Split(new char[] {'|'}).ToList();
            if (list.Count > 5)
            {
                // With more than five versions only the first two and last two are kept for the
                // log: a to g gives "a|b|...|f|g". lastVersion still comes from the full list.
                allVersions = list[0] + "|" + list[1] + "|...|" + list[list.Count - 2] + "|" + list[list.Count - 1];
            }

            string lastVersion = list[list.Count - 1];
            return (lastVersion, allVersions);
        }

        private void DownloadFileError(Exception error)
        {
            Debugger.Log("Can`t download file for " + CurrentClient.ToString() + " client from remote server: \n" +
                         "Exception\n" +
                         "[\n" + error + "\n" +
                         "]\n" +
                         "InnerException\n" +
                         "[\n" + error.InnerException + "\n" +
                         "]\n");

            ProcessType = InstallProcessType.NONE;
            // Popups are posted to the application dispatcher so they are created on the UI
            // thread, whatever thread raised the error.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                MainWindowViewModel.Instance?.ShowPopUp(PopUpType.ALERT_MESSAGE, new AlertMessageArgs($"Error download archive client {CurrentClient.ToString()}\n" +
                                                                                              $"Plaese restart your Launcher and try again!", MessageLevelType.ERROR));
            }));
        }
        
        private void DownloadFileException(Exception exception)
        {
            // Unlike DownloadFileError, this leaves ProcessType unchanged; it only logs the
            // exception and announces a retry, and starts none itself.
            Debugger.Log("Can`t download file for " + CurrentClient.ToString() + " client from remote server. Start retry download!: \n" +
                         "Exception\n" +
                         "[\n" + exception + "\n" +
                         "]\n" +
                         "InnerException\n" +
                         "[\n" + exception.InnerException + "\n" +
                         "]\n");

            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                MainWindowViewModel.Instance?.ShowPopUp(PopUpType.ALERT_MESSAGE, new AlertMessageArgs($"Can`t download archive client {CurrentClient.ToString()}\n" +
                                                                                              $"Start retry download!", MessageLevelType.EXCEPTION));
            }));
        }
        
        private void DownloadFileCompleted(long byteReceived, long allBytes)
        {
            Debugger.Log("Download & Write archive file for [" + CurrentClient.ToString() + "] client is done.");
            // Extraction starts straight from the download completion callback.
            DecompressArchive();
        }

        private void DownloadFileProgress(int speed, long byteReceived, long allBytes, int percent)
        {
            string percentText = "0";
            // A percent below 10 gets a leading space to keep the title width steady: 5 gives " 5
            // %" and 42 gives "42 %".
            if(percent < 10)
            {
                percentText = " " + percent.ToString() + " %";
            }
            else
            {
                percentText = percent.ToString() + " %";
            }
            
            // The title shows received and total size, speed per second and percent, then the
            // stage and the client name.
            string title = ChangeFormat(byteReceived, 2) + "/" + ChangeFormat(allBytes, 2) + " | " + ChangeFormat(speed, 2) + "/s | " + percentText +" | DOWNLOADING " + CurrentClient.ToString() + " CLIENT";
            InstallProgressValue(InstallProcessType.DOWNLOADING, percent, title);
        }

        //DECOMPRESS
        private void DecompressArchive()
        {
            string outputDir = _currentClientInfo.ClientDir;
            _compressor = new ZipUtil(GetPathToArchiveInTempFolder);
            // Reports the start of unpacking with a range from 0 up to the archive's entry count.
            InstallProgressValue(InstallProcessType.SET_MIN_MAX, 0, $"START UNPACKING {CurrentClient.ToString()} Client", 0, _compressor.GetEntryCount);
                
            Debugger.Log("Start decompress archive for [" + CurrentClient.ToString() + "] client to folder [" + SerialiseHelper.Serialise(outputDir) + "]");
            // Handlers are attached before UnZipFiles so no extraction event is missed.
            _compressor.ExtractingDone += DecompressDone;
            _compressor.ExtractingError += DecompressError;
            _compressor.ExtractingProgress += DecompressProcess;
            _compressor.UnZipFiles(outputDir);
        }

        private void DecompressError(string message)
        {
            // ProcessType returns to NONE so a new install can start. The temp archive stays until
            // Abort or the next TryInstall clears it.
            ProcessType = InstallProcessType.NONE;
            Application.Current?.Dispatcher?.BeginInvoke(new Action(() =>
            {
                MainWindowViewModel.Instance?.ShowPopUp(PopUpType.ALERT_MESSAGE, new AlertMessageArgs(message, MessageLevelType.ERROR));
            }));
        }

        private void DecompressProcess(int progress, int detailProgress, string fileName)
        {
            FileInfo file = new FileInfo(fileName);
            
            string percentText = "0";
            // Same padding as the download title, but with two spaces and no space before the
            // percent sign.
            if(detailProgress < 10)
            {
                percentText = "  " + detailProgress.ToString() + "%";
            }
            else
            {
                percentText = detailProgress.ToString() + "%";
            }

            string title = file.Name + " | " + percentText + " | UNPACKING " + CurrentClient.ToString() + " CLIENT";
            
            InstallProgressValue(InstallProcessType.EXTRACTING, progress, title);
        }
        
        private void DecompressDone()
        {
            // COMPLETE is reported through the dispatcher, so subscribers see the final state on
            // the UI thread.
            Application.Current?.Dispatcher?.BeginInvoke(new Action(() =>
            {
                Debugger.Log("Decompress archive for " + CurrentClient.ToString() + " client is done!!");
                InstallProgressValue(InstallProcessType.COMPLETE);
            }));
            
        }
        
        //HELPERS:
        private void PrepareFileAndDir()
        {
            // Failures during preparation are only logged; the install still goes on to the
            // download.
            try
            {
                _currentClientInfo?.PrepareClientDir();

                // An existing temp folder is emptied and reused; otherwise it is created.
                if (DirectoryHelper.IsExistDir(GetTempFolder))
                {
                    if (!DirectoryHelper.IsEmptyDir(GetTempFolder))
                    {
                        DirectoryHelper.EmptyDir(GetTempFolder);
                    }
                }
                else
                {
                    DirectoryHelper.CreateDir(GetTempFolder);
                    Debugger.Log("Create folder in temp folder");
                }
                
                // Removes a leftover archive from an earlier run before downloading.
                if(File.Exists(GetPathToArchiveInTempFolder))
                {
                    File.Delete(GetPathToArchiveInTempFolder);
                }
            }
            catch (Exception e)
            {
                ExceptionHelper.GetLog(e, "Can`t prepare file or dir for [" + CurrentClient.ToString() + "] client.");
            }
        }
        
        private void ClearTempFileAndDir()
        {
            try
            {
                if(File.Exists(GetPathToArchiveInTempFolder))
                {
                    File.Delete(GetPathToArchiveInTempFolder);
                }
                DirectoryHelper.DeleteDir(GetTempFolder, true, true);
            }
            catch (Exception exception)
            {
                ExceptionHelper.GetLog(exception, "Can`t remove temp file or dir for [" + CurrentClient.ToString() + "] client.");
            }
        }

        /// <summary>
        /// Min and max default to 0 and 100, so any call that omits them resets the range.
        /// </summary>
        private void InstallProgressValue(InstallProcessType installProcess, int progress = 0, string title = "", int min = 0, int max = 100)
        {
            // COMPLETE ends the process, so ProcessType becomes NONE while the reported record
            // still says COMPLETE.
            if (installProcess == InstallProcessType.COMPLETE)
            {
                ProcessType = InstallProcessType.NONE;
            }
            else
            {
                ProcessType = installProcess;
            }
            
            _installProgress.ProcessType = installProcess;
            _installProgress.Progress = progress;
            _installProgress.Title = title;
            _installProgress.Min = min;
            _installProgress.Max = max;
            OnInstallProgress?.Invoke(_installProgress);
        }
        
        private string ChangeFormat(long value, int dec)
        {
            // The library's binary-size text is rewritten so that MiB, KiB and GiB read as " Mb",
            // " Kb" and " Gb".
            return MHLab.PATCH.Utilities.Utility.FormatSizeBinary(value, dec).Replace("MiB", " Mb").Replace("KiB", " Kb").Replace("GiB", " Gb");
        }
    }

    /// <summary>
    /// Progress snapshot passed to OnInstallProgress: the client, the stage, the title, the current
    /// value and its range.
    /// </summary>
    [Serializable]
    public struct InstallProgressValue
    {
        public ClientType Client;
        public InstallProcessType ProcessType;
        public string Title;
        public int Progress;
        public int Min;
        public int Max;
        
        /// <summary>
        /// A new record starts at stage NONE with progress 100 in the range 0..100.
        /// </summary>
        public InstallProgressValue(ClientType clientType) : this()
        {
            Client = clientType;
            ProcessType = InstallProcessType.NONE;
            Title = "";
            Progress = 100;
            Min = 0;
            Max = 100;
        }
    }
}
