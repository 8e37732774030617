using System.Windows.Controls;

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
        }
    }
}
