using System;
using RaldaVio.Launcher.Models.PopUp;

namespace RaldaVio.Launcher.ViewModels.PopUp
{
	/// <summary>
	/// Shows one notice at a time; PopUpType picks which.
	/// </summary>
	public class MainPopUpViewModel : PopUpBase
	{
		#region Properties

		public MainPopUpType PopUpType
		{
			get => _popUpType;
			set
			{
				if (_popUpType == value) return;
				_popUpType = value;
				OnPropertyChanged(nameof(PopUpType));
			}
		}

		private MainPopUpType _popUpType;

		#endregion

		public override void ShowPopUp(object args = null)
		{
			PopUpType = args == null ? MainPopUpType.NONE : (MainPopUpType)args;
			if (PopUpType == MainPopUpType.NONE) return;
			// If this type is already open, nothing happens and no second timer starts.
			if (CheckOpenView(PopUpType)) return;
			base.ShowPopUp(args);
			
			switch (PopUpType)
			{
				// These two stay until closed; every other type hides after 5 seconds.
				case MainPopUpType.UPDATES:
				case MainPopUpType.TERMS_AND_CONDITION:
					return;
			}

			var timer = new System.Windows.Threading.DispatcherTimer();
			timer.Tick     += WaitHide;
			timer.Interval =  TimeSpan.FromSeconds(5);
			timer.Start();
		}

		public void HidePopUp(MainPopUpType popUpType)
		{
			// Hides only if the given type is the one currently open.
			if (!CheckOpenView(popUpType)) return;
			Hide();
		}

		private void WaitHide(object sender, EventArgs e)
		{
			((System.Windows.Threading.DispatcherTimer)sender).Stop();
			Hide();
		}

		private bool CheckOpenView(MainPopUpType popUpType) => IsOpenView && PopUpType == popUpType;
	}
}
