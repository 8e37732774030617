using System.Windows;
using System.Windows.Controls;
using RaldaVio.Launcher.ViewModels.PopUp;

namespace RaldaVio.Launcher.Views.PopUp
{
    /// <summary>
    /// Interaction logic for PatchNotesView.xaml
    /// </summary>
    public partial class PatchNotesView : UserControl
    {
        public PatchNotesView()
        {
            InitializeComponent();
        }

        private void PatchNotesText_Loaded(object sender, RoutedEventArgs e)
        {
            ((PatchNotesViewModel)DataContext).PageLoaded.Execute(PatchNotesText);
        }
    }
}
