using System;
using System.ComponentModel;
using System.Windows.Media.Imaging;

namespace RaldaVio.Launcher.Models.OpenSea
{
    /// <summary>
    /// The asset's info menu: its DataContext, opened under the asset's tile.
    /// </summary>
    public class OpenSeaAssetInfo : INotifyPropertyChanged
    {
        private readonly OpenSeaAssetInfoElements _elements;
        private BitmapImage _image;

        public Action OnClosed;

        public event PropertyChangedEventHandler PropertyChanged;

        public OpenSeaAssetInfo(OpenSeaAsset asset, OpenSeaAssetInfoElements elements)
        {
            Asset = asset;
            _elements = elements;
            if (_elements?.Menu != null)
            {
                _elements.Menu.Closed += (sender, e) => OnClosed?.Invoke();
            }
        }

        public OpenSeaAsset Asset { get; }

        public BitmapImage Image
        {
            get => _image;
            private set
            {
                _image = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Image)));
            }
        }

        public void OpenInfo(BitmapImage image)
        {
            Image = image;
            if (_elements != null)
            {
                _elements.IsOpen = true;
            }
        }
    }
}
