using System.Windows.Controls;
using RaldaVio.Launcher.ViewModels.Pages.AvatarSelection;

namespace RaldaVio.Launcher.Views.Pages.AvatarSelection
{
    /// <summary>
    /// Interaction logic for AvatarSelectionView.xaml
    /// </summary>
    public partial class AvatarSelectionView : Page
    {
        public AvatarSelectionView()
        {
            InitializeComponent();
            Loaded += (sender, e) => ((AvatarSelectionViewModel)DataContext).PageLoaded.Execute(null);
        }
    }
}
