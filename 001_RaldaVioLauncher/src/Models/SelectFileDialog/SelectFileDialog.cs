/*
 * Wraps a WinForms OpenFileDialog. Its settings are fixed at construction, and OpenDialog shows it
 * modally and hands the chosen paths to a callback as FileInfo objects.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

namespace RaldaVio.Launcher.Models.SelectFileDialog
{
    public class SelectFileDialog
    {
        private Action<List<FileInfo>> _onFilesSelected;

        private OpenFileDialog _dialog;

        public SelectFileDialog(string title, bool multiselect, string filter, string initDirectory)
        {
            _dialog = new OpenFileDialog();
            _dialog.Title = title;
            _dialog.Multiselect = multiselect;
            _dialog.Filter = filter;
            _dialog.InitialDirectory = initDirectory;
            _dialog.FileOk += FileSelected;
        }

        /// <summary>
        /// Turns the flag set into a filter string through GetFilterAlias, then uses the string
        /// constructor.
        /// </summary>
        public SelectFileDialog(string title, bool multiselect, FilterFileType filter, string initDirectory) : this(title, multiselect, filter.GetFilterAlias(), initDirectory) { }

        public void OpenDialog(Action<List<FileInfo>> filesSelected)
        {
            // Stored before ShowDialog because FileOk is raised while the modal dialog is still
            // open; a later call replaces the earlier callback.
            _onFilesSelected = filesSelected;
            _dialog?.ShowDialog();
        }

        private void FileSelected(object sender, CancelEventArgs e)
        {
            // A handler that ran earlier on FileOk may already have cancelled the choice, and in
            // that case no callback is made.
            if (e.Cancel)
            {
                return;
            }

            OpenFileDialog dialog = (OpenFileDialog)sender;
            List<FileInfo> files = new List<FileInfo>();

            if(dialog.Multiselect)
            {
                foreach(string fileName in dialog.FileNames)
                {
                    files.Add(new FileInfo(fileName));
                }
            }
            else
            {
                files.Add(new FileInfo(dialog.FileName)); 
            }

            _onFilesSelected?.Invoke(files);
        }
    }
}
