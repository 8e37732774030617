/*
 * Keeps the list of files attached to a bug report: at most three files, each no larger than 10
 * whole megabytes, with no repeated names. Files arrive from the dialog in SelectFiles or from a
 * list passed to SelectedFiles. Both paths go through AddFiles, which filters and trims the
 * selection and then creates one item per file through AddFile. Each item is wired back to
 * DeleteFile, which removes it and, once the list is empty, shows the placeholder on the owning
 * bug report page. GetAllAttachedFiles and GetAllFilesName rebuild their lists from Files on each
 * access.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using RaldaVio.Launcher.Models;
using RaldaVio.Launcher.Models.SelectFileDialog;

namespace RaldaVio.Launcher.ViewModels.Pages.BugReport
{
    /// <summary>
    /// Design-time sample that fills Files with three items of different types. No owning report is
    /// set.
    /// </summary>
    public class AttachFilesDesigner : AttachFilesViewModel
    {
        public static AttachFilesDesigner Instance => new AttachFilesDesigner();

        public AttachFilesDesigner()
        {
            Files = new ObservableCollection<AttachFileItemViewModel>
            {
                new AttachFileItemViewModel {FileExtension = ".mp3", FileName = "Audio", FileType = Models.BugReport.AttachFileType.AUDIO},
                new AttachFileItemViewModel {FileExtension = ".avi", FileName = "Video", FileType = Models.BugReport.AttachFileType.VIDEO},
                new AttachFileItemViewModel {FileExtension = ".jpg", FileName = "Image", FileType = Models.BugReport.AttachFileType.IMAGE}
            };
        }
    }
    
    public class AttachFilesViewModel : ViewModelBase
    {
        #region - - - - - Files - - - - -

        private ObservableCollection<AttachFileItemViewModel> _files;

        public ObservableCollection<AttachFileItemViewModel> Files
        {
            get => _files;
            set
            {
                if (Equals(Files, value)) return;
                _files = value;
                // The path and name lists are computed from Files, so replacing the collection
                // also announces them. Adding or removing items in place does not raise these
                // notifications.
                OnPropertyChanged(nameof(GetAllAttachedFiles));
                OnPropertyChanged(nameof(GetAllFilesName));
                OnPropertyChanged(nameof(Files));
            }
        }

        #endregion

        #region - - - - - Controls - - - - -

        private BugReportViewModel _bugReportViewModel;

        private BugReportViewModel _reportViewModel
        {
            get => _bugReportViewModel;
            set
            {
                if (Equals(_bugReportViewModel, value)) return;
                _bugReportViewModel = value;
                OnPropertyChanged(nameof(_reportViewModel));
            }
        }

        #endregion
        
        #region - - - - - Constructor - - - - -

        public AttachFilesViewModel()
        {
            
        }

        /// <summary>
        /// DeleteFile needs the owning report later to show the placeholder.
        /// </summary>
        public AttachFilesViewModel(BugReportViewModel bugReportViewModel)
        {
            _reportViewModel = bugReportViewModel;
            Files = new ObservableCollection<AttachFileItemViewModel>();
        }
        
        #endregion

        #region - - - - - Inherited - - - - -

        /// <summary>
        /// Clears the attached files on reload but keeps the same collection instance, so existing
        /// bindings stay attached.
        /// </summary>
        public override void Reload()
        {
            base.Reload();
            Files.Clear();
        }

        #endregion

        #region - - - - - Methods - - - - -

        /// <summary>
        /// The size limit is in whole megabytes (units of 1048576 bytes). The second constant is
        /// the maximum number of attachments.
        /// </summary>
        private const int MAX_SIZE_OF_FILE = 10;
        private const int MAX_COUNT_OF_FILES = 3;

        public List<string> GetAllAttachedFiles
        {
            get
            {
                List<string> list = new List<string>();
                foreach (AttachFileItemViewModel file in Files)
                {
                    list.Add(file.FilePath);
                }

                return list;
            }
        }
        
        public List<string> GetAllFilesName
        {
            get
            {
                List<string> list = new List<string>();
                foreach (AttachFileItemViewModel file in Files)
                {
                    list.Add(file.FullFileName);
                }

                return list;
            }
        }
        
        public void SelectFiles(Action<bool> onSelected)
        {
            // Opens a file dialog titled "Select Files" in the user's documents folder, with all
            // file types shown.
            var selectFileDialog = new SelectFileDialog("Select Files", true, FilterFileType.ALL,
                Environment.GetFolderPath(Environment.SpecialFolder.Personal));
            selectFileDialog.OpenDialog(res =>
            {
                AddFiles(res);
                // Reports whether any file is attached after the selection, not whether this
                // selection added one.
                onSelected?.Invoke(Files != null && Files.Count > 0);
            });
        }

        /// <summary>
        /// Returns false only when every selected file was rejected. Otherwise it returns true,
        /// including the early return when three files are already attached.
        /// </summary>
        public bool AddFiles(List<FileInfo> selectedFiles)
        {
            if (Files.Count >= MAX_COUNT_OF_FILES)
            {
                MessageBox.Show($"Too many files!!!\n\nYou can attach up to {MAX_COUNT_OF_FILES} supporting files.",
                    "Can`t add some files!!!");
                return true;
            }

            var rejectedFiles = new List<string>();
            // Rejected entries are removed from the caller's own list. The index steps back so the
            // element that shifts into slot i is checked next.
            for (int i = 0; i < selectedFiles.Count; i++)
            {
                var file = selectedFiles[i];
                var isFileHasName = GetAllFilesName.Contains(file.Name);
                // Integer division truncates, so 11,000,000 bytes gives 10 and passes, while
                // 11,534,336 bytes gives 11 and is rejected. Names are compared against files
                // already attached, not against others in the same selection.
                if (file.Length / 1048576 <= MAX_SIZE_OF_FILE && !isFileHasName) continue;
                rejectedFiles.Add(file.Name);
                selectedFiles.RemoveAt(i);
                i--;
            }

            if (rejectedFiles.Count > 0)
            {
                string message = "Some files are too large or have same name:\n\n";
                foreach (string name in rejectedFiles)
                {
                    message += name + "\n";
                }

                MessageBox.Show(message, "Can`t add some files!!!");
            }

            if (selectedFiles.Count <= 0) return false;

            // Example: with one file attached and four accepted, 1 + 4 exceeds 3, so the message
            // offers 2 and only the first two selected files are added.
            if (MAX_COUNT_OF_FILES >= Files.Count + selectedFiles.Count)
            {
                foreach (var file in selectedFiles)
                {
                    AddFile(file);
                }
            }
            else
            {
                var count = Files.Count;
                MessageBox.Show(
                    $"You selected too many files!!!\n\nAdd only first {MAX_COUNT_OF_FILES - count} files.",
                    "Can`t add some files!!!");

                for (int i = 0; i < MAX_COUNT_OF_FILES - count; i++)
                {
                    AddFile(selectedFiles[i]);
                }
            }

            return true;
        }

        /// <summary>
        /// Ignores a null or empty list and discards the result of AddFiles.
        /// </summary>
        public void SelectedFiles(List<FileInfo> obj)
        {
            if (obj == null || obj.Count <= 0) return;
            AddFiles(obj);
        }

        /// <summary>
        /// Adds the file without any size, name or count check; those checks are done in AddFiles.
        /// </summary>
        public void AddFile(FileInfo fileInfo)
        {
            var item = new AttachFileItemViewModel(fileInfo);
            item.OnDelete += DeleteFile;
            Files.Add(item);
        }

        private void DeleteFile(AttachFileItemViewModel obj)
        {
            // An item that was already removed is ignored, so a repeated delete does nothing.
            if (!Files.Contains(obj)) return;
            Files.Remove(obj);

            if (Files.Count <= 0)
                _reportViewModel.AttachFilePlaceHolderVisibility = Visibility.Visible;
        }

        #endregion
    }
}
