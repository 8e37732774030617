using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RaldaVio.Launcher.ViewModels.Pages.Feedback;

namespace RaldaVio.Launcher.Views.Pages.Feedback
{
    /// <summary>
    /// Interaction logic for FeedbackView.xaml. Pointer enter and exit reach each star here; the
    /// click goes through MouseEventHelper.
    /// </summary>
    public partial class FeedbackView : Page
    {
        public FeedbackView()
        {
            InitializeComponent();
        }

        private void Star_MouseEnter(object sender, MouseEventArgs e)
        {
            ((StarViewModel)((FrameworkElement)sender).DataContext).OnPointerEnter.Execute(null);
        }

        private void Star_MouseLeave(object sender, MouseEventArgs e)
        {
            ((StarViewModel)((FrameworkElement)sender).DataContext).OnPointerExit.Execute(null);
        }
    }
}
