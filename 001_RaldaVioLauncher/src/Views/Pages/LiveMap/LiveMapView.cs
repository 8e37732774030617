using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RaldaVio.Launcher.Models.LiveMap;
using RaldaVio.Launcher.ViewModels.Pages.LiveMap;
using RaldaVio.Launcher.ViewModels.Pages.LiveMap.World;

namespace RaldaVio.Launcher.Views.Pages.LiveMap
{
    /// <summary>
    /// Interaction logic for LiveMapView.xaml
    /// </summary>
    public partial class LiveMapView : Page
    {
        public LiveMapView()
        {
            InitializeComponent();
            // LoadPage takes the map's ScrollViewer and its 3000x3000 content grid.
            Loaded += (sender, e) => ((LiveMapViewModel)DataContext).LoadPage.Execute(new MapElements { MapView = MapView, MapContentView = MapContentView });
            Unloaded += (sender, e) => ((LiveMapViewModel)DataContext).UnloadPage.Execute(null);
        }

        private void World_MouseEnter(object sender, MouseEventArgs e)
        {
            ((LiveMapWorldsViewModel)((FrameworkElement)sender).DataContext).WorldMouseEnter.Execute(null);
        }

        private void World_MouseLeave(object sender, MouseEventArgs e)
        {
            ((LiveMapWorldsViewModel)((FrameworkElement)sender).DataContext).WorldMouseLeave.Execute(null);
        }
    }
}
