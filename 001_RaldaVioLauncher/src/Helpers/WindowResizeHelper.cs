/*
 * Maximizes and restores one window by saving its bounds and resizing it by hand; minimizing is
 * the only state handed to WPF's WindowState. Maximized requests toggle: the first maximizes, the
 * next restores the saved bounds.
 */
using System.Windows;

namespace RaldaVio.Launcher.Helpers
{
	public class WindowResizeHelper
	{
		public WindowResizeHelper(Window mainWindowRef)
		{
			_windowRef = mainWindowRef;
			_currentState = WindowState.Normal;
		}

		private Window _windowRef { get; set; }

		private WindowState _currentState { get; set; }

		private double _height;
		private double _width;
		private double _top;
		private double _left;
		private bool _isMaximized;

		public void SetWindowState(WindowState windowState)
		{
			_currentState = windowState;

			// Each Maximized request flips the flag, so a second request turns into a restore.
			if(windowState == WindowState.Maximized)
			{
				_isMaximized = !_isMaximized;
				_currentState = _isMaximized ? WindowState.Maximized : WindowState.Normal;
			}

			switch (_currentState)
			{
				// Restores the bounds saved at the last maximize; before any maximize these fields
				// are still 0.
				case WindowState.Normal:
					_isMaximized = false;
					_windowRef.Height = _height;
					_windowRef.Width = _width;
					_windowRef.Top = _top;
					_windowRef.Left = _left;
					break;
				case WindowState.Minimized:
					_windowRef.WindowState = _currentState;
					break;
				case WindowState.Maximized:
					_height = _windowRef.Height;
					_width = _windowRef.Width;
					_top = _windowRef.Top;
					_left = _windowRef.Left;
					// Height is 9/16 of the work-area width, so a 1920-wide work area gives 1080.
					_windowRef.Height = (SystemParameters.WorkArea.Width / 16d) * 9d;
					_windowRef.Width = SystemParameters.WorkArea.Width;
					_windowRef.Left = 0;
					_windowRef.Top = 0;
					break;
				default:
					break;
			}
		}
	}
}
