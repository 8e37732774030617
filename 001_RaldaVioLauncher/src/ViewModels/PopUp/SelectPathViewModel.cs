/*
 * Lets the user choose where game clients are installed and checks that choice before Install
 * stores it. The constructor starts from App.GetPathApp as Folder and StorageDataHelper's local
 * clients folder as Path, and validates at once. Browse opens a folder dialog, rebuilds Path
 * inside the chosen folder and validates again, leaving a message in Result. Install writes Path
 * to StorageDataHelper, passes it to OnPathSelected and hides the popup. The auto-update choice
 * reaches StorageDataHelper through the AutoUpdate command and on every Show.
 */
using System;
using System.IO;
using System.Security.Policy;
using System.Windows.Input;
using MHLab.PATCH.Utilities;
using RaldaVio.Core.Logger;
using RaldaVio.Launcher.Helpers;
using RaldaVio.Launcher.Models;

namespace RaldaVio.Launcher.ViewModels.PopUp
{
	public class SelectPathViewModel : PopUpBase
	{
		/// <summary>
		/// Install invokes this with the chosen Path before the popup starts to hide.
		/// </summary>
		public Action<string> OnPathSelected;

		public SelectPathViewModel()
		{
			IsAutoUpdate             = true;
			Folder                   = App.GetPathApp;
			Path                     = StorageDataHelper.GetLocalClientsFolder;
			// Validation checks Folder, the parent the user picked, not Path, whose "RaldaVio
			// Clients" subfolder may not exist yet.
			ValidationResult         = ValidatePath(Folder);

			RecommendedFreeSpaceAlias  = "* Recommended minimum free space for RaldaVio clients is [" + ChangeFormat(_minFreeSpaceNeeded, 2) + "]";
		}
		
		// Exposed Properties.

		#region Properties

		public bool ValidationResult
		{
			get => _validationResult;
			set
			{
				if (_validationResult == value) return;
				_validationResult = value;
				OnPropertyChanged(nameof(ValidationResult));
			}
		}

		public bool IsAutoUpdate
		{
			get => _isAutoUpdate;
			set
			{
				if (_isAutoUpdate == value) return;
				_isAutoUpdate = value;
				OnPropertyChanged(nameof(AutoUpdate));
				OnPropertyChanged(nameof(IsAutoUpdate));
			}
		}

		public string Folder
		{
			get => _folder;
			set
			{
				if (string.Equals(_folder, value, StringComparison.Ordinal)) return;
				_folder = value;
				OnPropertyChanged(nameof(Browse));
				OnPropertyChanged(nameof(Folder));
			}
		}

		public string Path
		{
			get => _path;
			set
			{
				if (string.Equals(_path, value, StringComparison.Ordinal)) return;
				_path = value;
				OnPropertyChanged(nameof(Browse));
				OnPropertyChanged(nameof(Install));
				OnPropertyChanged(nameof(Path));
			}
		}

		public string Result
		{
			get => _result;
			set
			{
				if (string.Equals(_result, value, StringComparison.Ordinal)) return;
				_result = value;
				OnPropertyChanged(nameof(Result));
			}
		}

		public string RecommendedFreeSpaceAlias
		{
			get => _recommendedFreeSpaceAlias;
			set
			{
				if (string.Equals(_recommendedFreeSpaceAlias, value, StringComparison.Ordinal)) return;
				_recommendedFreeSpaceAlias = value;
				OnPropertyChanged(nameof(RecommendedFreeSpaceAlias));
			}
		}

		#endregion

		// Private Implementation.

		#region Private Members

		private string _folder;
		private string _path;
		private string _result;
		private bool   _validationResult;
		private bool   _isAutoUpdate;
		
		/// <summary>
		/// 10 × 1024³ = 10,737,418,240 bytes; the Math.Pow result is a whole number, so the cast to
		/// long is exact.
		/// </summary>
		private long _minFreeSpaceNeeded = (10 * (long)(Math.Pow(1024, 3))); // Minimum 10 GB free space needed for install client.
		private string _recommendedFreeSpaceAlias = "";	

		#endregion

		// Helper Properties.

		#region Commands

		public ICommand Browse => new RelayCommand(res =>
		{
			OpenFolderSelect();
		});

		public ICommand AutoUpdate => new RelayCommand(res =>
		{
			StorageDataHelper.AutoUpdateClients = IsAutoUpdate;
		});

		public ICommand Install => new RelayCommand(res =>
		{
			StorageDataHelper.ClientsFolder = Path;
			OnPathSelected?.Invoke(Path);
			Hide();
		});

		#endregion

		public override void Show()
		{
			base.Show();
			// Stores the current choice, true by default, even when the user never toggles it.
			StorageDataHelper.AutoUpdateClients = IsAutoUpdate;
		}

		// Class Methods.

		#region Methods

		private void OpenFolderSelect()
		{
			var dialog = new System.Windows.Forms.FolderBrowserDialog();
			dialog.ShowNewFolderButton = true;
			dialog.Description         = "Selected path for install RaldaVio Clients";
			dialog.RootFolder          = Environment.SpecialFolder.MyComputer;
			// The dialog opens at the current Path, even though that folder may not exist yet.
			dialog.SelectedPath        = Path;
			var result = dialog.ShowDialog();
			if (result != System.Windows.Forms.DialogResult.OK) return;

			// Picking exactly the local clients folder leaves Folder and Path unchanged, and the
			// validation below then checks Folder, not the folder that was picked.
			if (!dialog.SelectedPath.Equals(StorageDataHelper.GetLocalClientsFolder))
			{
				Folder = dialog.SelectedPath;
				// Example: picking D:\Games gives Path D:\Games\RaldaVio Clients.
				Path   = Folder + System.IO.Path.DirectorySeparatorChar + "RaldaVio Clients";
			}

			Debugger.Log( result + "\n" + dialog.SelectedPath + "\n" + StorageDataHelper.GetLocalClientsFolder);
			ValidationResult = ValidatePath(Folder);
		}

		private bool ValidatePath(string path)
		{
			// The checks run in order and the first failure writes its own message to Result, so
			// only one reason is ever shown.
			if (string.IsNullOrEmpty(path))
			{
				Result = "* Selected path is empty!";
				return false;
			}

			var directory = new DirectoryInfo(path);
			if (!directory.Exists)
			{
				Result = "* Selected folder is not exist!";
				return false;
			}

			var driveInfo = new DriveInfo(directory.Root.Name);
			// Only fixed drives pass; removable, network, optical and RAM drives fail here.
			if (driveInfo.DriveType != DriveType.Fixed)
			{
				Result = "* This drive [" + driveInfo.Name + "] is not suitable!";
				return false;
			}

			// Readiness is checked before free space, because reading AvailableFreeSpace on a
			// drive that is not ready throws.
			if (!driveInfo.IsReady)
			{
				Result = "* This drive [" + driveInfo.Name + "] is not ready!";
				return false;
			}

			if (driveInfo.AvailableFreeSpace < _minFreeSpaceNeeded)
			{
				Result = "* This drive [" + driveInfo.Name + "] not have enought free space!\n* Available free space on this drive - [" +
				         ChangeFormat(driveInfo.AvailableFreeSpace, 2) + "]";
				return false;
			}

			Result = "* This drive [" + driveInfo.Name + "] is suitable.\n* Available free space on this drive - [" + ChangeFormat(driveInfo.AvailableFreeSpace, 2) + "]";
			return true;
		}

		public string ChangeFormat(long value, int dec)
		{
			// Swaps the binary unit suffixes from FormatSizeBinary for a space and a shorter
			// label; the replacements are independent, so only the suffix that is present changes.
			string sizeText = Utility.FormatSizeBinary(value, dec).Replace("MiB", " Mb");
			sizeText = sizeText.Replace("KiB", " Kb");
			sizeText = sizeText.Replace("GiB", " Gb");
			sizeText = sizeText.Replace("TiB", " TB");
			return sizeText;
		}

		#endregion
	}
}
