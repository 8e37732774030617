/*
 * Base for the popup view models. Show makes the view visible and open at once, while Hide marks
 * it closed at once and collapses it 400 ms later on a DispatcherTimer. PageLoaded forwards its
 * command parameter to PopUpLoaded, which subclasses override to take hold of their view elements.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using RaldaVio.Launcher.Models;
using RaldaVio.Launcher.ViewModels.Pages;

namespace RaldaVio.Launcher.ViewModels.PopUp
{
	public class PopUpBase : ViewModelBase
	{
		public PopUpBase()
		{
			EnabledStatus = Visibility.Collapsed;
			IsOpenView    = false;
		}

		// Exposed Properties.

		#region Properties

		public Visibility EnabledStatus
		{
			get => _enabledStatus;
			set
			{
				if (_enabledStatus == value) return;
				_enabledStatus = value;
				OnPropertyChanged(nameof(EnabledStatus));
			}
		}

		public bool IsOpenView
		{
			get => _isOpenView;
			set
			{
				if (_isOpenView == value) return;
				_isOpenView = value;
				OnPropertyChanged(nameof(IsOpenView));
			}
		}

		#endregion

		// Private Implementation.

		#region Private Members

		private Visibility _enabledStatus;
		private bool       _isOpenView;

		#endregion

		// Helper Properties.

		#region Commands

		public ICommand PageLoaded => new RelayCommand(res =>
		{
			PopUpLoaded(res);
		});

		public ICommand ClosePage => new RelayCommand(res =>
		{
			Hide();
		});

		#endregion

		/// <summary>
		/// Subclasses that override this decide for themselves whether to call Show.
		/// </summary>
		public virtual void ShowPopUp(object args = null)
		{
			Show();
		}

		public virtual void PopUpLoaded(object args)
		{
		}

		public override void Hide()
		{
			var timer = new DispatcherTimer();
			timer.Tick     += HideView;
			// Each Hide starts its own timer; a tick that finds the view shown again leaves it.
			timer.Interval =  TimeSpan.FromMilliseconds(400);
			timer.Start();
			// IsOpenView drops before the delay ends, so subclass checks already treat the popup
			// as closed while it is still visible.
			IsOpenView = false;
		}

		private void HideView (object sender, EventArgs e)
		{
			((DispatcherTimer)sender).Stop();
			if (IsOpenView) return;
			EnabledStatus = Visibility.Collapsed;
		}

		public override void Show()
		{
			EnabledStatus = Visibility.Visible;
			IsOpenView    = true;
		}
	}
}
