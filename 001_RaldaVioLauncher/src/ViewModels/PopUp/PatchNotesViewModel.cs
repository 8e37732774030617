/*
 * Downloads the patch notes once the remote config has loaded. It publishes their version through
 * App.GlobalVersion and App.OnPatchNotesLoaded and shows their RTF text in the RichTextBox that
 * PopUpLoaded supplies. _isStartLoad lets only one download start per instance; an empty URL
 * clears it, so a later config event can try again.
 */
using System.IO;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using Newtonsoft.Json;
using RaldaVio.Launcher.Models.PatchNotes;
using RaldaVio.Launcher.Models;
using RaldaVio.Core.Logger;

namespace RaldaVio.Launcher.ViewModels.PopUp
{
	public class PatchNotesViewModel : PopUpBase
	{
		public PatchNotesViewModel()
		{
			App.OnRemoteConfigLoaded += RemoteConfigLoaded;
			// A config loaded before this popup exists raises no event for it.
			if (App.IsLoadedConfig) RemoteConfigLoaded();
		}

		private RichTextBox _patchNotesText;
		private bool        _isStartLoad;

		public override void PopUpLoaded(object args)
		{
			_patchNotesText = (RichTextBox)args;
		}

		private void RemoteConfigLoaded()
		{
			LoadPatchNotes(App.Config?.GetPatchNotesFileUrl());
		}

		private void LoadPatchNotes(string patchNotesFileUrl)
		{
			if (_isStartLoad) return;
			_isStartLoad = true;
			if (string.IsNullOrEmpty(patchNotesFileUrl))
			{
				Debugger.Log("Error load Patch Notes from : [" + patchNotesFileUrl + "]");
				_isStartLoad = false;
				return;
			}

			var request = new WebClient();
			request.DownloadStringCompleted += PatchNotesDownloadComplete;
			request.Credentials              =  new NetworkCredential("anonymous", "none");
			request.DownloadStringAsync(new System.Uri(patchNotesFileUrl));
		}

		private void PatchNotesDownloadComplete(object sender, DownloadStringCompletedEventArgs e)
		{
			if (e.Error != null)
			{
				Debugger.Log("Error load Patch Notes : [" + e.Error.Message + "]");
				return;
			}

			if (e.Result == null) return;
			SetPatchNotesText(e.Result);
		}

		public void SetPatchNotesText(string requestResult)
		{
			var patchNotesData = JsonConvert.DeserializeObject<PatchNotesData>(requestResult);
			// The version and the event go out even when the JSON deserializes to null, which
			// leaves the version null.
			App.GlobalVersion = patchNotesData?.Version;
			App.OnPatchNotesLoaded?.Invoke();
			if (patchNotesData == null) return;
			var stream = GetStream(patchNotesData.GetPatchNotesData());
			// If PopUpLoaded has not yet supplied the box, the text is dropped here, after the
			// version has already been published.
			if (_patchNotesText == null || stream == null) return;
			_patchNotesText?.SelectAll();
			// Loading into a select-all selection replaces the whole document; the next line then
			// collapses the selection to the start.
			_patchNotesText?.Selection.Load(stream, DataFormats.Rtf);
			_patchNotesText?.Selection.Select(_patchNotesText.Selection.Start, _patchNotesText.Selection.Start);
			stream.Close();
		}

		public MemoryStream GetStream(string value)
		{
			var stream    = new MemoryStream();
			// The writer is flushed but not disposed, because disposing it would also close the
			// stream being returned.
			var writer    = new StreamWriter(stream);
			writer.Write(value);
			writer.Flush();
			stream.Position = 0;
			return stream;
		}
	}
}
