using System.Windows.Controls;
using RaldaVio.Launcher.ViewModels.Events;

namespace RaldaVio.Launcher.Views.MainPage
{
    /// <summary>
    /// Interaction logic for EventsView.xaml
    /// </summary>
    public partial class EventsView : UserControl
    {
        public EventsView()
        {
            InitializeComponent();
            // EventViewModel.Loaded takes the view itself to reach EventScroll.
            Loaded += (sender, e) => (DataContext as EventViewModel)?.Loaded.Execute(this);
        }
    }
}
