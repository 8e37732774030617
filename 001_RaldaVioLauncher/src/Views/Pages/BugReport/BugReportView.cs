using System.Windows.Controls;
using RaldaVio.Launcher.ViewModels.Pages;

namespace RaldaVio.Launcher.Views.Pages.BugReport
{
    /// <summary>
    /// Interaction logic for BugReportView.xaml
    /// </summary>
    public partial class BugReportView : Page
    {
        public BugReportView()
        {
            InitializeComponent();
            // The page is cached; leaving it cancels a report request in flight.
            Unloaded += (sender, e) => ((BugReportViewModel)DataContext).UnloadPage.Execute(null);
        }

        /// <summary>
        /// Editing the email clears its highlight.
        /// </summary>
        private void Email_TextChanged(object sender, TextChangedEventArgs e)
        {
            ((BugReportViewModel)DataContext).Email.ChangeText.Execute(null);
        }
    }
}
