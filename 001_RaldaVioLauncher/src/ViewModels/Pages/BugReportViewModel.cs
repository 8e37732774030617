/*
 * Backs a bug report form: the user picks a category and a build version from fixed lists, fills
 * in a title, an email and a description, and attaches files. SubmitReport checks the email and
 * that at least one file is attached, then posts a BugReportModel through a CustomWebRequest.
 * ResponseForCreateBugReport receives the result and, on success, SendFilesAsync uploads the
 * attachments under the id the server returned, reporting through UploadProgress and
 * EndUploadFiles. IsSendBugReportRequest is the shared busy flag: it is set while the report is
 * posted and while files upload, and cleared by each callback and by UnLoad.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using RaldaVio.Backend.Launcher.BugReport;
using RaldaVio.Launcher.Models;
using RaldaVio.Launcher.Models.AlertMessage;
using RaldaVio.Launcher.Models.BugReport;
using RaldaVio.Launcher.Models.PopUp;
using RaldaVio.Launcher.Models.WebRequestClient;
using RaldaVio.Launcher.ViewModels.CustomInputField;
using RaldaVio.Launcher.ViewModels.Pages.BugReport;

namespace RaldaVio.Launcher.ViewModels.Pages
{
    /// <summary>
    /// Most setters also raise a change for SubmitReport; since that property builds a new
    /// RelayCommand on each read, a binding that re-reads it gets a fresh command object.
    /// </summary>
    public class BugReportViewModel : ViewModelBase
    {
        #region PrivateFields

        private int _currentBugCategoryId;
        private List<string> _bugCategory;
        private int _currentBuildVersionId;
        private List<string> _buildVersion;
        private string _titleText;
        private TextFieldViewModel _email;
        private string _description;
        private Visibility _attachFilePlaceHolderVisibility;
        private AttachFilesViewModel _attachFiles;
        private bool _isSendBugReportRequest;
        private float _progressValue;
        /// <summary>
        /// These three fields back the private properties _bugReportRequest, _reportId and
        /// _uploadFiles below; the code writes through those properties so each change is
        /// announced.
        /// </summary>
        private CustomWebRequest _bugReportRequestValue;
        private int _reportIdValue;
        private UploadFilesProgress _uploadFilesValue;

        #endregion

        #region Constructions

        public BugReportViewModel()
        {
            // The index properties start at 0, so the first entry of each list is selected until
            // the view sets another.
            BugCategory = new List<string>()
            {
                "RaldaVio Launcher",
                "RaldaVio 2D",
                "RaldaVio VR",
                "Other"
            };
            BuildVersion = new List<string>()
            {
                "Version 1",
                "Version 2",
                "Version 3",
                "Version 4"
            };
            AttachFiles = new AttachFilesViewModel(this);
            Email = new TextFieldViewModel();
            IsSendBugReportRequest = false;
            _uploadFiles = new UploadFilesProgress();
            _bugReportRequest = new CustomWebRequest();
            // _reportIdValue starts at 0, so this assignment passes the setter's equality check
            // and the -1 default is stored and announced.
            _reportId = -1;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Index of current bug category
        /// </summary>
        public int CurrentBugCategoryId
        {
            get => _currentBugCategoryId;
            set
            {
                if (_currentBugCategoryId == value) return;
                _currentBugCategoryId = value;
                OnPropertyChanged(nameof(SubmitReport));
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// List of all bug categories
        /// </summary>
        public List<string> BugCategory
        {
            get => _bugCategory;
            set
            {
                // Equals on two List<string> instances compares references, so assigning a new
                // list with the same items still raises the change, while assigning the same
                // instance does not.
                if (Equals(BugCategory, value)) return;
                _bugCategory = value;
                OnPropertyChanged(nameof(SubmitReport));
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Index of current build version
        /// </summary>
        public int CurrentBuildVersionId
        {
            get => _currentBuildVersionId;
            set
            {
                if (_currentBuildVersionId == value) return;
                _currentBuildVersionId = value;
                OnPropertyChanged(nameof(SubmitReport));
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// List of all name of build version
        /// </summary>
        public List<string> BuildVersion
        {
            get => _buildVersion;
            set
            {
                if (Equals(BuildVersion, value)) return;
                _buildVersion = value;
                OnPropertyChanged(nameof(SubmitReport));
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Value of text title of bug report
        /// </summary>
        public string TitleText
        {
            get => _titleText;
            set
            {
                // Ordinal comparison is exact and case-sensitive, so changing "a" to "A" counts as
                // a change.
                if (string.Equals(_titleText, value, StringComparison.Ordinal)) return;
                _titleText = value;
                OnPropertyChanged(nameof(SubmitReport));
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Value of email 
        /// </summary>
        public TextFieldViewModel Email
        {
            get => _email;
            set
            {
                if (Equals(_email, value)) return;
                _email = value;
                OnPropertyChanged(nameof(SubmitReport));
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Value of description 
        /// </summary>
        public string Description
        {
            get => _description;
            set
            {
                if (string.Equals(_description, value, StringComparison.Ordinal)) return;
                _description = value;
                OnPropertyChanged(nameof(SubmitReport));
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Visibility of place holder for attach files 
        /// </summary>
        public Visibility AttachFilePlaceHolderVisibility
        {
            get => _attachFilePlaceHolderVisibility;
            set
            {
                if (_attachFilePlaceHolderVisibility == value) return;
                _attachFilePlaceHolderVisibility = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// All attach files ViewModel
        /// </summary>
        public AttachFilesViewModel AttachFiles
        {
            get => _attachFiles;
            set
            {
                if (Equals(_attachFiles, value)) return;
                _attachFiles = value;
                OnPropertyChanged(nameof(SubmitReport));
                OnPropertyChanged(nameof(AddFilesToReport));
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Verify if bug report in progress to send
        /// </summary>
        public bool IsSendBugReportRequest
        {
            get => _isSendBugReportRequest;
            set
            {
                if (_isSendBugReportRequest == value) return;
                _isSendBugReportRequest = value;
                OnPropertyChanged(nameof(SubmitReport));
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Value of progress bar for upload files
        /// </summary>
        public float ProgressValue
        {
            get => _progressValue;
            set
            {
                if (_progressValue == value) return;
                _progressValue = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Request for bug report
        /// </summary>
        private CustomWebRequest _bugReportRequest
        {
            get => _bugReportRequestValue;
            set
            {
                if (Equals(_bugReportRequestValue, value)) return;
                _bugReportRequestValue = value;
                OnPropertyChanged(nameof(SubmitReport));
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Number of current bug with '-1' as default value
        /// </summary>
        private int _reportId
        {
            get => _reportIdValue;
            set
            {
                if (_reportIdValue == value) return;
                _reportIdValue = value;
                OnPropertyChanged(nameof(SubmitReport));
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Object for upload files
        /// </summary>
        private UploadFilesProgress _uploadFiles
        {
            get => _uploadFilesValue;
            set
            {
                if (Equals(_uploadFilesValue, value)) return;
                _uploadFilesValue = value;
                OnPropertyChanged(nameof(SubmitReport));
                OnPropertyChanged();
            }
        }

        #endregion

        #region OverrideMethods

        public override void UnLoad()
        {
            base.UnLoad();
            // A cancelled request raises no callback, so its flag is cleared here.
            if (_bugReportRequest != null && _bugReportRequest.IsSending) IsSendBugReportRequest = false;
            // Dispatch is called whenever a request object exists, even if nothing is being sent;
            // the null-conditional only guards a missing request object.
            _bugReportRequest?.Dispatch();
        }

        public override void Reload()
        {
            base.Reload();
            // Restores the starting state: attachments and email reset through their own Reload,
            // the placeholder shows again, the text fields become empty and both selections return
            // to the first entry.
            AttachFiles.Reload();
            AttachFilePlaceHolderVisibility = Visibility.Visible;
            Email.Reload();
            Description = "";
            TitleText = "";
            CurrentBuildVersionId = 0;
            CurrentBugCategoryId = 0;
        }

        #endregion

        #region Commands

        /// <summary>
        /// This command will unload the page
        /// </summary>
        public ICommand UnloadPage => new RelayCommand(res =>
        {
            // Only calls UnLoad; the form contents stay until Reload runs.
            UnLoad();
        });
        /// <summary>
        /// This command will send bug report and his attached files
        /// </summary>
        public ICommand SubmitReport => new RelayCommand(res =>
        {
            // A second click while a report is posting or files are uploading is ignored.
            if (IsSendBugReportRequest) return;

            Email.Validate();

            // Only the email and the attachments are checked; an empty title or description is
            // sent as it is.
            if (!Email.IsValidate)
            {
                MainWindowViewModel.Instance?.ShowPopUp(PopUpType.ALERT_MESSAGE,
                    new AlertMessageArgs("A highlighted field is mandatory!", MessageLevelType.ERROR));
                return;
            }

            // A null list and an empty one are treated alike, so a report is never created without
            // at least one attached file.
            if (AttachFiles.GetAllAttachedFiles == null || AttachFiles.GetAllAttachedFiles.Count <= 0)
            {
                MainWindowViewModel.Instance?.ShowPopUp(PopUpType.ALERT_MESSAGE,
                    new AlertMessageArgs("Please add files to report!", MessageLevelType.ERROR));

                return;
            }

            // The progress bar is reset before the busy flag is raised, so a new submit does not
            // show the previous upload's value.
            ProgressValue = 0;
            IsSendBugReportRequest = true;
            var reportModel = new RaldaVio.Backend.Launcher.BugReport.BugReportModel();
            reportModel.Email = Email.TextValue;
            reportModel.Title = TitleText;
            // Both indexes select from the fixed four-entry lists, so valid ids are 0 to 3; for
            // example, CurrentBugCategoryId 1 sends the category "RaldaVio 2D".
            reportModel.VersionOfBuild = BuildVersion[CurrentBuildVersionId];
            reportModel.Category = BugCategory[CurrentBugCategoryId];
            reportModel.BodyOfReport = Description;
            // The result arrives later in ResponseForCreateBugReport, which is where the busy flag
            // is cleared.
            _bugReportRequest.CreateRequest(RequestUrlType.BUG_REPORT_CREATE, WebRequestType.POST, null, null,
                reportModel, ResponseForCreateBugReport);
        });

        /// <summary>
        /// This command will open dialog for select files
        /// </summary>
        public ICommand AddFilesToReport => new RelayCommand(res =>
        {
            // The placeholder is hidden only when the dialog reports files; otherwise it is left
            // as it is, and only Reload shows it again.
            AttachFiles.SelectFiles(isHaveFiles =>
            {
                if (isHaveFiles)
                {
                    AttachFilePlaceHolderVisibility = Visibility.Collapsed;
                }
            });
        });

        #endregion

        #region PrivateMethods

        
        /// <summary>
        /// This action will execute at the end of creating bug report
        /// </summary>
        /// <param name="obj">Current status of request</param>
        private void ResponseForCreateBugReport(RequestState obj)
        {
            // The flag drops as soon as the create request answers; on success SendFilesAsync
            // raises it again for the upload. A status other than SUCCESS or ERROR only clears the
            // flag, with no popup.
            IsSendBugReportRequest = false;

            switch (obj.Status)
            {
                case ResponseStatus.SUCCESS:
                    MainWindowViewModel.Instance?.ShowPopUp(PopUpType.MAIN_POP_UP, MainPopUpType.BUG_REPORT);
                    // The report data read from the success result may be null, and SendFilesAsync
                    // handles that case.
                    SendFilesAsync(obj.GetSuccessObj<BugReportData>());
                    break;
                case ResponseStatus.ERROR:
                    MainWindowViewModel.Instance?.ShowPopUp(PopUpType.ALERT_MESSAGE,
                        new AlertMessageArgs(obj.Error.GetDescription(), MessageLevelType.ERROR));
                    break;
            }
        }

        /// <summary>
        /// This method will Send all files to the server with progress
        /// </summary>
        /// <param name="reportData">Bug report data object</param>
        private void SendFilesAsync(BugReportData reportData)
        {
            IsSendBugReportRequest = true;

            // Without a returned id the files have no report to attach to, so the upload ends as
            // an error and the form is kept.
            if (reportData == null)
            {
                EndUploadFiles(new UploadFileStatus { StatusType = UploadFileStatusType.ERROR, Message = "Fail upload files!" });
                return;
            }
            _reportId = reportData.Id;

            // The id returned by the server ties the uploaded files to the new report;
            // UploadProgress receives progress values and EndUploadFiles receives the final
            // status.
            _uploadFiles?.UploadFiles(_reportId, AttachFiles.GetAllAttachedFiles, EndUploadFiles, UploadProgress);
            // Reload runs right after the upload is started, not when it ends, so the form is
            // emptied while the progress bar and the busy flag still track the upload.
            Reload();
        }

        /// <summary>
        /// This action will execute while uploading files
        /// </summary>
        /// <param name="progress">Value of current progress</param>
        private void UploadProgress(float progress)
        {
            // Passes each progress value straight to the bound bar, on whatever scale
            // UploadFilesProgress reports.
            ProgressValue = progress;
        }

        /// <summary>
        /// This action will execute when files will uploaded
        /// </summary>
        /// <param name="obj">Status of uploading files</param>
        private void EndUploadFiles(UploadFileStatus obj)
        {
            // Clearing the flag lets the form be submitted again, whatever the upload outcome.
            IsSendBugReportRequest = false;
            // SUCCESS is also the level for any status type not listed below; for example,
            // FAIL_CONNECTION shows the message as EXCEPTION and ERROR shows it as ERROR.
            MessageLevelType type = MessageLevelType.SUCCESS;
            switch (obj.StatusType)
            {
                case UploadFileStatusType.DONE:
                    type = MessageLevelType.SUCCESS;
                    break;
                case UploadFileStatusType.FAIL_CONNECTION:
                    type = MessageLevelType.EXCEPTION;
                    break;
                case UploadFileStatusType.ERROR:
                    type = MessageLevelType.ERROR;
                    break;
            }

            // The text comes from the upload status itself, including the fixed message
            // SendFilesAsync sets when no report data arrived.
            MainWindowViewModel.Instance?.ShowPopUp(PopUpType.ALERT_MESSAGE,
                new AlertMessageArgs(obj.Message, type));
        }

        #endregion
    }
}
