using System.Windows;
using System.Windows.Controls;
using RaldaVio.Launcher.Models.ImportImageProfile;
using RaldaVio.Launcher.ViewModels.PopUp;

namespace RaldaVio.Launcher.Views.PopUp
{
    /// <summary>
    /// Interaction logic for ImportProfileImageView.xaml
    /// </summary>
    public partial class ImportProfileImageView : UserControl
    {
        public ImportProfileImageView()
        {
            InitializeComponent();
        }

        private void ImportProfileImageView_Loaded(object sender, RoutedEventArgs e)
        {
            ((PopUpBase)DataContext).PageLoaded.Execute(new ZoomElements
            {
                ImageView = ImageView,
                ContentView = ContentView,
                ImagePreviewView = ImagePreviewView
            });
        }
    }
}
