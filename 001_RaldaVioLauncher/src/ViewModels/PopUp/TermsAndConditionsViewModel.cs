/*
 * Loads the terms and conditions RTF file from the application folder into the RichTextBox passed
 * in when the view loads. A missing box, a missing file or empty text leaves the box as it is.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace RaldaVio.Launcher.ViewModels.PopUp
{
	public class TermsAndConditionsViewModel : PopUpBase
	{
		public const string PATH_TO_TERMS_AND_CONDITION_FILE = "License/Terms and Conditions.rtf";

		#region Properties

		public RichTextBox TextContainer
		{
			get => _textContainer;
			private set
			{
				if (Equals(_textContainer, value)) return;
				_textContainer = value;
				OnPropertyChanged(nameof(TextContainer));
			}
		}

		#endregion

		// Private Implementation.

		#region Private Members

		private RichTextBox _textContainer;

		#endregion

		// Events and Handlers.

		public override void PopUpLoaded(object res)
		{
			if (res == null) return;
			TextContainer = (RichTextBox)res;
			Load();
		}

		// Class Methods.

		#region Methods

		public override void Load()
		{
			if (TextContainer == null) return;
			// The path is built by plain concatenation, so App.GetPathApp has to end with a
			// directory separator for the file to be found.
			if (!File.Exists(App.GetPathApp + PATH_TO_TERMS_AND_CONDITION_FILE)) return;
			var textBinary = File.ReadAllText(App.GetPathApp + PATH_TO_TERMS_AND_CONDITION_FILE);
			if (string.IsNullOrEmpty(textBinary)) return;
			var stream = GetStream(textBinary);
			if (stream == null) return;
			TextContainer?.SelectAll();
			TextContainer?.Selection.Load(stream, DataFormats.Rtf);
			TextContainer?.Selection.Select(TextContainer.Selection.Start, TextContainer.Selection.Start);
			stream.Close();
		}

		private MemoryStream GetStream(string value)
		{
			var byteArray = new MemoryStream();
			// The writer is flushed but left open, because disposing it would close the stream
			// before Selection.Load reads it.
			var writer    = new StreamWriter(byteArray);
			writer.Write(value);
			writer.Flush();
			byteArray.Position = 0;
			return byteArray;
		}

		#endregion
	}
}
