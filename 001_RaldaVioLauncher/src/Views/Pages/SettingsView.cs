using System.Windows.Controls;
using RaldaVio.Launcher.ViewModels.Pages.Settings;

namespace RaldaVio.Launcher.Views.Pages
{
    /// <summary>
    /// Interaction logic for SettingsView.xaml
    /// </summary>
    public partial class SettingsView : Page
    {
        public SettingsView()
        {
            InitializeComponent();
            // The page is cached; each visit loads it again and re-reads the clients.
            Loaded += (sender, e) => ((SettingsViewModel)DataContext).PageLoaded.Execute(null);
        }
    }
}
