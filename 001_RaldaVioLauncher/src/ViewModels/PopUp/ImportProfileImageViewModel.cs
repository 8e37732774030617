/*
 * Lets the user pick an image, preview it, zoom it between 1.0 and 3.0 and upload the result as
 * the profile picture. PopUpLoaded must run first to create the ImageProfileZoom that the zoom
 * commands, its OnZoom event and GetImage all go through. FileSelected sets PathToImage and
 * SelectedImage from the dialog's files. Upload runs UploadImage, which writes the converted image
 * to a fixed temp file that TryUpload reads back and sends by HTTP PUT. IsUploadSendRequest spans
 * both steps so that only one upload runs at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Newtonsoft.Json;
using RaldaVio.Core.Logger;
using RaldaVio.Launcher.Helpers;
using RaldaVio.Launcher.Models;
using RaldaVio.Launcher.Models.ImportImageProfile;
using RaldaVio.Launcher.Models.PatchNotes;
using RaldaVio.Launcher.Models.PopUp;
using RaldaVio.Launcher.Models.User;
using RaldaVio.Launcher.ViewModels.Pages.Profile;

namespace RaldaVio.Launcher.ViewModels.PopUp
{
	public class ImportProfileImageViewModel : PopUpBase
	{
		public ImportProfileImageViewModel()
		{
			IsUploadSendRequest = false;
			PathToImage = "";
			ZoomValue   = 1.0f;
		}

		// Exposed Properties.

		#region Properties

		public string PathToImage
		{
			get => _pathToImage;
			set
			{
				if (string.Equals(_pathToImage, value, StringComparison.Ordinal)) return;
				_pathToImage = value;
				// The command properties build a new RelayCommand on each read, so raising change
				// for them makes bindings fetch fresh instances along with the path.
				OnPropertyChanged(nameof(OpenImportDialog));
				OnPropertyChanged(nameof(Upload));
				OnPropertyChanged(nameof(PathToImage));
			}
		}

		public float ZoomValue
		{
			get => _zoomValue;
			set
			{
				if (Math.Equals(_zoomValue, value)) return;
				_zoomValue = value;
				OnPropertyChanged(nameof(ZoomIn));
				OnPropertyChanged(nameof(ZoomOut));
				OnPropertyChanged(nameof(ZoomValue));
			}
		}

		public bool IsUploadSendRequest
		{
			get => _isUploadSendRequest;
			set
			{
				if (_isUploadSendRequest == value) return;
				_isUploadSendRequest = value;
				OnPropertyChanged(nameof(Upload));
				OnPropertyChanged(nameof(IsUploadSendRequest));
			}
		}

		public BitmapImage SelectedImage
		{
			get => _selectedImage;
			set
			{
				if (Equals(_selectedImage, value)) return;
				_selectedImage = value;
				OnPropertyChanged(nameof(SelectedImage));
			}
		}

		#endregion

		// Private Implementation.

		#region Private Members



		private float _zoomValue;
		private bool _isUploadSendRequest;
		private BitmapImage _selectedImage;
		private string _pathToImage;
		private ImageProfileZoom _zoomImageView;

		
		private string _fileName => "UserProfileImage.png";
		/// <summary>
		/// Every upload writes to and reads from this one path under App.GetTempFolder, so each new
		/// image overwrites the last.
		/// </summary>
		private string _filePath => Path.Combine(App.GetTempFolder, _fileName);
		

		#endregion

		// Helper Properties.

		#region Commands

		public ICommand OpenImportDialog => new RelayCommand(res =>
		{
			var selectFile =
				new Models.SelectFileDialog.SelectFileDialog("Select Image", false, Models.SelectFileDialog.FilterFileType.IMAGE,
					Environment.GetFolderPath(Environment.SpecialFolder.MyPictures));

			selectFile.OpenDialog(FileSelected);
		});

		public ICommand ZoomIn => new RelayCommand(res =>
		{
			// Steps of 0.25 are exact in float, so from 1.0 the value lands on exactly 3.0 after
			// eight presses and this check stops it there; ZoomImageView keeps the same limits.
			if (ZoomValue >= 3.0f) return;
			ZoomValue += 0.25f;
			_zoomImageView?.UpdateZoom();
		});

		public ICommand ZoomOut => new RelayCommand(res =>
		{
			if (ZoomValue <= 1.0f) return;
			ZoomValue -= 0.25f;
			_zoomImageView?.UpdateZoom();
		});

		public ICommand Upload => new RelayCommand(res =>
		{
			if (string.IsNullOrEmpty(PathToImage))
			{
				MessageBox.Show("Please select first image!!", "Profile Image",
					MessageBoxButton.OK, MessageBoxImage.Asterisk);
				return;
			}

			UploadImage();
		});
		
		public ICommand OpenTermsConditions => new RelayCommand(res =>
		{
			MainWindowViewModel.Instance?.ShowPopUp(PopUpType.TERMS_AND_CONDITION);
		});

		#endregion

		// Events and Handlers.

		public override void PopUpLoaded(object res)
		{
			// The load parameter must be a ZoomElements or the cast throws; until this runs, the
			// zoom commands change only ZoomValue.
			_zoomImageView = new ImageProfileZoom((ZoomElements)res);
			_zoomImageView.OnZoom += ZoomImageView;
		}

		// Class Methods.

		#region Methods

		private void ZoomImageView(int value)
		{
			// A positive value zooms in and a negative one zooms out. Zero changes nothing but
			// still refreshes the view, while a step at either limit returns before the refresh.
			if (value > 0)
			{
				if (ZoomValue >= 3.0f) return;
				ZoomValue += 0.25f;
			}

			if (value < 0)
			{
				if (ZoomValue <= 1.0f) return;
				ZoomValue -= 0.25f;
			}

			_zoomImageView?.UpdateZoom();
		}

		private void FileSelected(List<FileInfo> files)
		{
			if (files == null || files.Count <= 0) return;
			// Only the first file is used, and the path is kept even if the image then fails to
			// load.
			PathToImage = files[0].FullName;
			try
			{
				if (!File.Exists(PathToImage))
				{
					Debugger.Log("Try create image [" + PathToImage + "]. File doesn't exist.");
					return;
				}

				// Reading every byte up front means the image decodes from memory, and no handle
				// on the file stays open.
				var fileData = File.ReadAllBytes(PathToImage);

				var imageStream = new MemoryStream();
				imageStream.Write(fileData, 0, fileData.Length);
				// Write leaves the position at the end, so without this rewind the bitmap would
				// find no data to decode.
				imageStream.Seek(0, SeekOrigin.Begin);
				var image = new BitmapImage();
				image.BeginInit();
				image.StreamSource = imageStream;
				image.EndInit();
				SelectedImage = image;
			}
			catch (Exception e)
			{
				Debugger.Log("Error generate iamge from : [" + PathToImage + "]. " + e.Message);
			}
		}

		private void UploadImage()
		{
			// Blocks a second upload; the flag is cleared in TryUpload only after the PUT response
			// arrives or the request fails.
			if (IsUploadSendRequest) return;
			IsUploadSendRequest = true;

			var             croppedImage = _zoomImageView?.GetImage();

			// The profile page preview changes before the upload starts, whatever the upload's
			// outcome.
			ProfileInfoViewModel.Instance?.ChangePreviewImage(croppedImage);

			ConvertImageHelper helper    = new ConvertImageHelper();
			byte[] imageArray = helper.TryConvertImage(croppedImage);

			// File.WriteAllBytes does not create missing folders, so the temp folder is made
			// first.
			if (!Directory.Exists(App.GetTempFolder))
			{
				Debugger.Log("Create folder in temp folder " + App.GetTempFolder);
				Directory.CreateDirectory(App.GetTempFolder);
			}

			File.WriteAllBytes(_filePath, imageArray);
			// TryUpload is async void, so this method returns while the request is still running.
			TryUpload();
		}

		public async void TryUpload()
		{
			string token    = UserConfig.Token;
			// With the fixed file name, the extension gives the format "png" and the content type
			// "image/png".
			string format   = Path.GetExtension(_filePath).Trim('.');
			string fileName = Path.GetFileName(_filePath);

			var url = RequestUrlHelper.Instance.GetUrlByRequestType(Models.WebRequestClient.RequestUrlType.UPLOAD_PROFILE_IMAGE);


			using (var client = new HttpClient())
			{
				// The token goes in unparsed as the whole Authorization value, with no scheme
				// added.
				client.DefaultRequestHeaders.TryAddWithoutValidation("Authorization", token);
				using (var formData = new MultipartFormDataContent())
				{
					var fileContent = new ByteArrayContent(File.ReadAllBytes(_filePath));
					fileContent.Headers.ContentType = new MediaTypeHeaderValue("image/" + format);
					formData.Add(fileContent, "file", fileName);
					
					HttpResponseMessage result = null;
					try
					{
						result = await client.PutAsync(url, formData);
					}
					catch (Exception e)
					{
						Debugger.Log("Error Upload Profile Image : " + e.Message);
					}
					Debugger.Log("Result Upload Profile Image \n[" + result + "\n]");

					IsUploadSendRequest = false;
					// Only 200 counts as success; any other status, other 2xx included, or no
					// response at all shows the error alert.
					if (result?.StatusCode == System.Net.HttpStatusCode.OK)
					{
						MainWindowViewModel.Instance?.ShowPopUp(PopUpType.ALERT_MESSAGE,
							new AlertMessageArgs("Success Upload Profile Image!",
								Models.AlertMessage.MessageLevelType.SUCCESS));
						return;
					}

					MainWindowViewModel.Instance?.ShowPopUp(PopUpType.ALERT_MESSAGE,
						new AlertMessageArgs("Error Upload Profile Image! " + result?.StatusCode.ToString(),
							Models.AlertMessage.MessageLevelType.ERROR));
				}
			}
		}

		#endregion
	}
}
