/*
 * View model for a text input that validates its TextValue and can compare it with a RelatedField,
 * such as a repeated entry. Validate only clears IsValidate, and does so on null, empty or
 * space-containing text. The ChangeText command sets the flag back to true for this field and for
 * its related one.
 */
using System.Windows.Input;
using JetBrains.Annotations;
using RaldaVio.Launcher.Models;
using RaldaVio.Launcher.Models.Interfaces;

namespace RaldaVio.Launcher.ViewModels.CustomInputField
{
	[UsedImplicitly]
	public class TextFieldViewModel : ViewModels.Pages.ViewModelBase,
		IValidateField
	{
		private string _textValue;
		private bool _isValidate;
		private bool _isValidateRelatedField;
		private TextFieldViewModel _relatedField;

		public TextFieldViewModel()
		{
			IsValidate = true;
		}

		public string TextValue
		{
			get { return _textValue; }
			set
			{
				// Ordinal comparison, so a value that differs only in case still counts as a
				// change and raises the notification.
				if (string.Equals(_textValue, value, System.StringComparison.Ordinal)) return;

				_textValue = value;
				OnPropertyChanged();
			}
		}

		public bool IsValidate
		{
			get { return _isValidate; }
			private set
			{
				if (_isValidate == value) return;

				_isValidate = value;
				OnPropertyChanged(nameof(ChangeText));
				OnPropertyChanged(nameof(IsValidate));
			}
		}
		
		public bool IsValidateRelatedField
		{
			get { return _isValidateRelatedField; }
			private set
			{
				if (_isValidateRelatedField == value) return;

				_isValidateRelatedField = value;
				OnPropertyChanged(nameof(IsValidateRelatedField));
			}
		}

		public TextFieldViewModel RelatedField
		{
			get { return _relatedField; }
			set
			{
				if (Equals(_relatedField, value)) return;

				_relatedField = value; 
				OnPropertyChanged(nameof(ChangeText));
				OnPropertyChanged();
			}
		}
		
		public ICommand ChangeText
		{
			[UsedImplicitly]
			get
			{
				// The command parameter is ignored, and each read of ChangeText builds a new
				// command.
				return new RelayCommand(res =>
				{
					IsValidate = true;
                    RelatedField?.Validate(IsValidate);
                }, null);
			}
		}

		public bool Validate()
		{
			if (string.IsNullOrEmpty(TextValue) || TextValue.Contains(" "))
				IsValidate = false;
			return IsValidate;
		}

		public bool ValidateRelatedField()
		{
			// With no related field the check passes; otherwise both values must be non-empty and
			// equal.
			if (RelatedField == null)
			{
				IsValidateRelatedField = true;
			}
			else if (string.IsNullOrEmpty(TextValue) || string.IsNullOrEmpty(RelatedField.TextValue))
			{
				IsValidateRelatedField = false;
			}
			else
			{
				// Ordinal and case-sensitive, so "user" against "User" gives false.
				IsValidateRelatedField = TextValue.Equals(RelatedField.TextValue);
			}

			return IsValidateRelatedField;
		}

		public void Validate(bool validateState)
		{
			IsValidate = validateState;
		}

		public override void Reload()
		{
			base.Reload();
			// This is an empty string rather than null, and Validate treats both as invalid.
			TextValue = "";
		}
	}
}
