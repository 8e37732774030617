/*
 * Preset terms-and-conditions pop-up view model with IsOpenView set to true. Each read of
 * InstanceDesigner returns a new instance.
 */
using RaldaVio.Launcher.ViewModels.Pages;
using System.Windows;

namespace RaldaVio.Launcher.ViewModels.Designer
{
	public class TermsAndConditionsViewModelDesigner : ViewModels.PopUp.TermsAndConditionsViewModel
	{
		public static TermsAndConditionsViewModelDesigner InstanceDesigner
		{
			get { return new TermsAndConditionsViewModelDesigner(); }
		}

		public TermsAndConditionsViewModelDesigner()
		{
			IsOpenView = true;  
		}
	}
}
