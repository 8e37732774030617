using System.Windows;
using System.Windows.Controls;
using RaldaVio.Launcher.Models.OpenSea;
using RaldaVio.Launcher.ViewModels.Pages.OpenSea;

namespace RaldaVio.Launcher.Views.OpenSea
{
    /// <summary>
    /// Interaction logic for OpenSeaAssetView.xaml: one asset tile; its info menu opens under the
    /// tile's corner.
    /// </summary>
    public partial class OpenSeaAssetView : UserControl
    {
        public OpenSeaAssetView()
        {
            InitializeComponent();
        }

        private void OpenSeaAssetView_Loaded(object sender, RoutedEventArgs e)
        {
            ((OpenSeaAssetViewModel)DataContext).PageLoaded.Execute(new OpenSeaAssetInfoElements
            {
                CornerTip = CornerTip,
                Menu = AssetInfoTip,
                ContextObject = ContextObject
            });
        }
    }
}
