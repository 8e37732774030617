using System.Windows.Controls;

namespace RaldaVio.Launcher.Views.OpenSea
{
    /// <summary>
    /// Interaction logic for OpenSeaItemCollectionView.xaml: one collection tile; its
    /// DataContext is an OpenSeaItemCollectionViewModel.
    /// </summary>
    public partial class OpenSeaItemCollectionView : UserControl
    {
        public OpenSeaItemCollectionView()
        {
            InitializeComponent();
        }
    }
}
