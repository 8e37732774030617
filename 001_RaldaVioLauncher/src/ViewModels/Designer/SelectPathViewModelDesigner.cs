/*
 * Preset path-selection pop-up view model whose only change from its defaults is being visible.
 * Each read of InstanceDesigner returns a new one.
 */
using RaldaVio.Launcher.ViewModels.Pages;
using System.Windows;

namespace RaldaVio.Launcher.ViewModels.Designer
{
	public class SelectPathViewModelDesigner : ViewModels.PopUp.SelectPathViewModel
	{
		public static SelectPathViewModelDesigner InstanceDesigner
		{
			get { return new SelectPathViewModelDesigner(); }
		}

		public SelectPathViewModelDesigner()
		{
			EnabledStatus = Visibility.Visible; 
		}
	}
}
