/*
 * Turns a FileInfo chosen for a bug report into a bindable list item. The constructor copies the
 * file's name, extension and path, sorts the extension into video, image or text, and leaves every
 * other extension as audio; it then picks the matching icon pack URI. The owning list subscribes
 * to OnDelete, and the DeleteItem command hands the item back through it so the owner can remove
 * it. OpenFileFolder shows the file in Explorer. The designer subclass and the parameterless
 * constructor set fields directly and skip the extension lookup.
 */
using System.Diagnostics;
using System.IO;
using System.Windows.Input;
using RaldaVio.Launcher.Models;
using RaldaVio.Launcher.Models.BugReport;

namespace RaldaVio.Launcher.ViewModels.Pages.BugReport
{
    /// <summary>
    /// Design-time sample with fixed audio values, built through the parameterless base constructor
    /// so no file is read.
    /// </summary>
    public class AttachFileItemDesigner : AttachFileItemViewModel
    {
        /// <summary>
        /// Each read returns a new sample object.
        /// </summary>
        public static AttachFileItemDesigner Instance => new AttachFileItemDesigner();

        public AttachFileItemDesigner()
        {
            FileType = AttachFileType.AUDIO;
            FileName = "Au dioasdsadasdasd";
            FileExtension = ".www";
        }
    }
    
    public class AttachFileItemViewModel : ViewModelBase
    {
        public AttachFileItemViewModel()
        {
        }

        /// <summary>
        /// FileType starts as AUDIO and changes only for a recognised extension, so ".mp3", ".zip"
        /// or an empty extension all get the audio icon. The extension is lower-cased before
        /// matching, so ".JPG" becomes IMAGE.
        /// </summary>
        public AttachFileItemViewModel(FileInfo fileInfo)
        {
            _infoFile = fileInfo;
            FileType = AttachFileType.AUDIO;
            FileName = Path.GetFileNameWithoutExtension(fileInfo.FullName);
            // FullFileName keeps the extension ("clip.mp4") while FileName drops it ("clip"). The
            // owning list compares FullFileName to refuse duplicate names.
            FullFileName = fileInfo.Name;
            FileExtension = fileInfo.Extension;
            FilePath = fileInfo.FullName;
            // The tooltip shows the name on the first line and the full path on the second.
            ToolTipValue = FullFileName + "\n" + FilePath;

            switch (FileExtension.ToLower())
            {
                case ".avi":
                case ".mp4":
                    FileType = AttachFileType.VIDEO;
                    break;
                case ".png":
                case ".jpeg":
                case ".jpg":
                case ".gif":
                    FileType = AttachFileType.IMAGE;
                    break;
                case ".txt":
                case ".pdf":
                    FileType = AttachFileType.TEXT;
                    break;
            }

            // This runs after the extension switch so the icon always matches the final FileType.
            switch (FileType)
            {
                case AttachFileType.AUDIO:
                    // Pack URIs name the assembly "RaldaVio Launcher"; if the assembly is renamed,
                    // the icons no longer resolve.
                    FileIcon = "/RaldaVio Launcher;component/Images/FilesIcon/AudioIcon.png";
                    break;
                case AttachFileType.VIDEO:
                    FileIcon = "/RaldaVio Launcher;component/Images/FilesIcon/VideoIcon.png";
                    break;
                case AttachFileType.IMAGE:
                    FileIcon = "/RaldaVio Launcher;component/Images/FilesIcon/ImageIcon.png";
                    break;
                case AttachFileType.TEXT:
                    FileIcon = "/RaldaVio Launcher;component/Images/FilesIcon/TextIcon.png";
                    break;
            }
        }

        #region - - - - - File members - - - - -

        private AttachFileType _fileType;
        private string _fileIcon;
        private string _filePath;
        private string _fileName;
        private string _fullFileName;
        private string _fileExtension;
        private string _toolTipValue;

        public AttachFileType FileType
        {
            get => _fileType;
            set
            {
                if (_fileType == value) return;
                _fileType = value;
                OnPropertyChanged(nameof(FileType));
            }
        }

        public string FileIcon
        {
            get => _fileIcon;
            set
            {
                if (string.Equals(_fileIcon, value, System.StringComparison.Ordinal)) return;
                _fileIcon = value;
                OnPropertyChanged(nameof(FileIcon));
            }
        }

        public string FilePath
        {
            get => _filePath;
            set
            {
                if (string.Equals(_filePath, value, System.StringComparison.Ordinal)) return;
                _filePath = value;
                // OpenFileFolder returns a new command on every read, so raising its change makes
                // bindings fetch one that uses the new path.
                OnPropertyChanged(nameof(OpenFileFolder));
                OnPropertyChanged(nameof(FilePath));
            }
        }

        public string FileName
        {
            get => _fileName;
            set
            {
                if (string.Equals(_fileName, value, System.StringComparison.Ordinal)) return;
                _fileName = value;
                OnPropertyChanged(nameof(FileName));
            }
        }

        public string FullFileName
        {
            get => _fullFileName;
            private set
            {
                if (string.Equals(_fullFileName, value, System.StringComparison.Ordinal)) return;
                _fullFileName = value;
                OnPropertyChanged(nameof(FullFileName));
            }
        }

        public string FileExtension
        {
            get => _fileExtension;
            set
            {
                if (string.Equals(_fileExtension, value, System.StringComparison.Ordinal)) return;
                _fileExtension = value;
                OnPropertyChanged(nameof(FileExtension));
            }
        }

        public string ToolTipValue
        {
            get => _toolTipValue;
            set
            {
                if (string.Equals(_toolTipValue, value, System.StringComparison.Ordinal)) return;
                _toolTipValue = value;
                OnPropertyChanged(nameof(ToolTipValue));
            }
        }

        #endregion

        #region - - - - - Controls - - - - -

        private FileInfo _infoFileValue;
        /// <summary>
        /// Set by the owning list. The item never removes itself; it only reports the request
        /// through this delegate.
        /// </summary>
        public System.Action<AttachFileItemViewModel> OnDelete;

        private FileInfo _infoFile
        {
            get => _infoFileValue;
            set
            {
                if (Equals(_infoFileValue, value)) return;
                _infoFileValue = value;
                OnPropertyChanged(nameof(_infoFile));
            }
        }

        /// <summary>
        /// A new RelayCommand is built on each read. With no subscriber on OnDelete, the command
        /// does nothing.
        /// </summary>
        public ICommand DeleteItem => new RelayCommand(res =>
        {
            {
                OnDelete?.Invoke(this);
            }
        });

        public ICommand OpenFileFolder => new RelayCommand(res =>
        {
            // Explorer's /select switch opens the containing folder with the file highlighted. The
            // quotes keep a path with spaces as a single argument.
            Process.Start("explorer.exe", "/select,\"" + FilePath + "\"");
        });

        #endregion
    }
}
