/*
 * Uploads a list of files one at a time as multipart posts attached to a bug report, then asks the
 * server to send the report to an administrator. Each successful post advances a shared file index
 * and re-enters StartUploadAsync, so the chain runs without a loop. A failed post or a thrown
 * exception ends the chain with an error status. Progress is reported as a percentage of the file
 * being sent, and every outcome reaches the caller through the end callback as an
 * UploadFileStatus.
 */
using RaldaVio.Launcher.Helpers;
using RaldaVio.Launcher.Models.WebRequestClient;
using RaldaVio.Core.Logger;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System;

namespace RaldaVio.Launcher.Models.BugReport
{
    public class UploadFilesProgress
    {
        /// <summary>
        /// True while a file is being posted and until the admin request answers; set back to false
        /// on each error path.
        /// </summary>
        public bool IsBusy { get; set; }
        private Action<UploadFileStatus> _endAction;
        private Action<float> _uploadProgressAction;
        private int _currentFileIndex { get; set; }
        private int _reportId { get; set; }
        private List<string> _uploadFiles { get; set; }
        private CustomWebRequest _sendToAdminRequest { get; set; }

        public UploadFilesProgress()
        {
            _sendToAdminRequest = new CustomWebRequest();
            IsBusy = false;
            _currentFileIndex = 0;
        }

        /// <summary>
        /// Overwrites all state from any previous run and starts again from the first file.
        /// </summary>
        public void UploadFiles(int reportId, List<string> filesUrl, Action<UploadFileStatus> endUpload, Action<float> uploadProgress)
        {
            _uploadFiles = filesUrl;
            _endAction = endUpload;
            _uploadProgressAction = uploadProgress;
            _reportId = reportId;
            IsBusy = false;
            _currentFileIndex = 0;
            StartUploadAsync();
        }

        /// <summary>
        /// async void: exceptions inside the try are reported through the end callback, and callers
        /// cannot await completion.
        /// </summary>
        private async void StartUploadAsync()
        {
            // Reached once the index passes the last file; with an empty list it is reached at
            // once.
            if (_currentFileIndex > (_uploadFiles.Count - 1))
            {
                // With files, the caller gets DONE here and then DONE or ERROR from the admin
                // response, so the end callback fires twice; with no files only the admin response
                // reports.
                if (_uploadFiles.Count > 0)
                {
                    EndUploadAction(UploadFileStatusType.DONE, "Files uploaded!");
                }
                var reqParams = new List<KeyValuePair<string, string>>();
                reqParams.Add(new KeyValuePair<string, string>("?IdOfBugReport=", _reportId.ToString()));
                _sendToAdminRequest.CreateRequest(RequestUrlType.BUG_REPORT_SEND_TO_ADMIN, WebRequestType.POST, reqParams, null, null, ResponseForSendFilesBugReport);
                return;
            }

            IsBusy = true;
            try
            {
                var fileStream = new FileStream(_uploadFiles[_currentFileIndex], FileMode.Open, FileAccess.Read);
                // The report id goes into the query string, so report 7 posts to the add-file URL
                // followed by ?IdOfBugReport=7.
                await UploadAsync(new Uri(RequestUrlHelper.Instance.GetUrlByRequestType(RequestUrlType.BUG_REPORT_ADD_FILE) + "?IdOfBugReport=" + _reportId.ToString()), fileStream);
            }
            catch (Exception e)
            {
                // A missing or locked file, or a timed-out upload.
                IsBusy = false;
                EndUploadAction(UploadFileStatusType.ERROR, "Fail upload files!\n" + e.Message);
            }
        }

        public async Task UploadAsync(Uri uri, Stream stream, CancellationToken cancelToken = default(CancellationToken))
        {
            if (uri == null)
            {
                throw new ArgumentNullException("uri");
            }

            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }

            // The stream must be a FileStream; any other Stream makes this cast throw
            // InvalidCastException.
            var fileName = Path.GetFileName(((FileStream)stream).Name);

            var progressListener = new ProgressStreamContent(stream, 4096);
            progressListener.ProgressChanged += UploadProgress;

            var content = new MultipartFormDataContent();
            content.Add(progressListener, "Attachment", fileName);

            try
            {
                using (var client = new HttpClient())
                {
                    var response = await client.PostAsync(uri, content, cancelToken);
                    var responseText = await response.Content.ReadAsStringAsync();
                    Debugger.Log(response.StatusCode.ToString() + " " + responseText);
                    // Only 200 OK counts as success; any other status stops the chain with
                    // FAIL_CONNECTION and the response body as the message.
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        ++_currentFileIndex;
                        // Not awaited, so this call returns while the next file is still
                        // uploading.
                        StartUploadAsync();
                    }
                    else {
                        IsBusy = false;
                        EndUploadAction(UploadFileStatusType.FAIL_CONNECTION, "Fail upload files!\n" + responseText);
                    }
                }
            }
            catch (HttpRequestException e)
            {
                // Only HttpRequestException is caught here; other exceptions, such as a
                // cancellation, propagate to the catch in StartUploadAsync.
                IsBusy = false;
                EndUploadAction(UploadFileStatusType.ERROR, "Fail upload files!\n" + e.Message);
            }
        }

        private void UploadProgress(long bytes, long currBytes, long totalBytes)
        {
            // Percent of the current file: 1024 of 4096 bytes gives 25. A total of 0 gives NaN or
            // infinity from the float division rather than an exception.
            _uploadProgressAction?.Invoke(((float)currBytes / (float)totalBytes)*100);
        }

        private void ResponseForSendFilesBugReport(RequestState state)
        {
            // Cleared before the switch, so any other status frees the control but sends no end
            // callback.
            IsBusy = false;
            switch (state.Status)
            {
                case RaldaVio.Launcher.Models.WebRequestClient.ResponseStatus.SUCCESS:
                    {
                        EndUploadAction(UploadFileStatusType.DONE, "Report send to Admin!");
                    }
                    break;
                case RaldaVio.Launcher.Models.WebRequestClient.ResponseStatus.ERROR:
                    {
                        EndUploadAction(UploadFileStatusType.ERROR, "Fail upload files!" + state?.Error?.GetDescription());
                    }
                    break;
                default:
                    break;
            }
        }

        private void EndUploadAction(UploadFileStatusType uploadStatus, string message)
        {
            var status = new UploadFileStatus();
            status.StatusType = uploadStatus;
            status.Message = message;
            _endAction?.Invoke(status);
        }

    }

    public class UploadFileStatus
    {
        public UploadFileStatusType StatusType { get; set; }
        public string Message { get; set; }
    }

    public class AttachFileItemModel
    {

    }
}
