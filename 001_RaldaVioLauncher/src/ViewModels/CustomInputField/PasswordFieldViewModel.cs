/*
 * View model for a password input that validates its content and can compare it with a second
 * password field. The view passes its PasswordBox in through the ChangePassword command, which
 * keeps a reference to it. Every later read of the password goes through that reference, so it
 * reads as null until that command has run. Validate can only lower IsValidate; ChangePassword
 * raises it again for this field and for its RelatedField.
 */
using System.Windows.Controls;
using JetBrains.Annotations;
using RaldaVio.Launcher.Helpers;
using RaldaVio.Launcher.Models;
using RaldaVio.Launcher.Models.Interfaces;

namespace RaldaVio.Launcher.ViewModels.CustomInputField
{
	[UsedImplicitly]
	public class PasswordFieldViewModel : ViewModels.Pages.ViewModelBase,
		IValidateField
	{
		private bool _isValidate;
		private bool _isValidateRelatedField;
		private PasswordFieldViewModel _relatedField;
		private PasswordBox _passBoxRef;

		public PasswordFieldViewModel()
		{
			IsValidate = true;
		}
		
		public bool IsValidate
		{
			get { return _isValidate; }
			private set
			{
				if (_isValidate == value) return;
				_isValidate = value;
				// Raising ChangePassword makes bindings read the getter again, and each read
				// builds a new command.
				OnPropertyChanged(nameof(ChangePassword));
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

		public PasswordFieldViewModel RelatedField
		{
			get { return _relatedField; }
			set
			{
				if (Equals(_relatedField, value)) return;
				_relatedField = value;
				OnPropertyChanged(nameof(ChangePassword));
				OnPropertyChanged();
			}
		}

		public System.Windows.Input.ICommand ChangePassword
		{
			[UsedImplicitly]
			get
			{
				// The parameter must be the PasswordBox itself: null is ignored, and any other
				// type throws on the cast.
				return new RelayCommand(res =>
				{
					if (res == null) return;
					_passBoxRef = (PasswordBox) res;
					IsValidate = true;
                    RelatedField?.Validate(IsValidate);
                }, null);
			}
		}
		
		public System.Windows.Input.ICommand ShowPass
		{
			[UsedImplicitly]
			get
			{
				return new RelayCommand(res =>
				{
					if (res == null) return;
					var box = (PasswordBox) res;
					box.Focus();
				}, null);
			}
		}

		public string GetUnsecureString()
		{
            return _passBoxRef?.GetUnsecurePassword();
		}

		public bool Validate()
		{
			// A null or empty password, or one containing a space such as "ab c", sets IsValidate
			// to false.
			if (string.IsNullOrEmpty(GetUnsecureString()) || GetUnsecureString().Contains(" "))
				IsValidate = false;
			return IsValidate;
		}

		public bool ValidateRelatedField()
		{
			// With no related field the check passes; otherwise both passwords must be non-empty
			// and equal.
			if (RelatedField == null)
			{
				IsValidateRelatedField = true;
			}
			else if (string.IsNullOrEmpty(GetUnsecureString()) || string.IsNullOrEmpty(RelatedField?.GetUnsecureString()))
			{
				IsValidateRelatedField = false;
			}
			else
			{
				// string.Equals is ordinal and case-sensitive, so "Abc" against "abc" gives false.
				IsValidateRelatedField = GetUnsecureString().Equals(RelatedField?.GetUnsecureString());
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
			// Only the PasswordBox is cleared; IsValidate and IsValidateRelatedField keep their
			// last values.
			_passBoxRef?.Clear();
		}
	}
}
