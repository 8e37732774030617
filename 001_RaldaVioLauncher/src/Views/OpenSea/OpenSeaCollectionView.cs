using System.Windows;
using System.Windows.Controls;
using RaldaVio.Launcher.ViewModels.Pages.OpenSea;

namespace RaldaVio.Launcher.Views.OpenSea
{
    /// <summary>
    /// Interaction logic for OpenSeaCollectionView.xaml. The waiting storyboard animates the dots
    /// of both the collections strip and the assets panel.
    /// </summary>
    public partial class OpenSeaCollectionView : UserControl
    {
        public OpenSeaCollectionView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// PageLoaded gets the collections strip.
        /// </summary>
        private void OpenSeaCollectionView_Loaded(object sender, RoutedEventArgs e)
        {
            ((OpenSeaCollectionViewModel)DataContext).PageLoaded.Execute(CollectionView);
        }

        private void OpenSeaCollectionView_Unloaded(object sender, RoutedEventArgs e)
        {
            ((OpenSeaCollectionViewModel)DataContext).PageUnloaded.Execute(null);
        }
    }
}
