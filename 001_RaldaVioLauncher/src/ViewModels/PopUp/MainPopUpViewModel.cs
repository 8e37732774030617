/*
 * Shows the main notice popup for one MainPopUpType at a time and hides it again. Types other than
 * UPDATES and TERMS_AND_CONDITION close by themselves five seconds after showing. HidePopUp closes
 * a notice only when that type is the one open.
 */
using System;
using RaldaVio.Launcher.Models.PopUp;

namespace RaldaVio.Launcher.ViewModels.PopUp
{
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
		private System.Windows.Threading.DispatcherTimer _hideTimer;

		#endregion

		public override void ShowPopUp(object args = null)
		{
			// A null argument means NONE, which is stored but shows nothing; any other argument
			// must be a boxed MainPopUpType.
			var popUpType = args == null ? MainPopUpType.NONE : (MainPopUpType)args;
			// Showing the type that is already open does nothing, so its timer is not restarted.
			if (CheckOpenView(popUpType)) return;
			PopUpType = popUpType;
			if (PopUpType == MainPopUpType.NONE) return;
			base.ShowPopUp(args);
			// The previous notice's timer must not hide this one.
			_hideTimer?.Stop();
			
			switch (PopUpType)
			{
				case MainPopUpType.UPDATES:
				case MainPopUpType.TERMS_AND_CONDITION:
					return;
			}

			_hideTimer = new System.Windows.Threading.DispatcherTimer();
			_hideTimer.Tick     += WaitHide;
			_hideTimer.Interval =  TimeSpan.FromSeconds(5);
			_hideTimer.Start();
		}

		public void HidePopUp(MainPopUpType popUpType)
		{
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
