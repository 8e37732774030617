using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using RaldaVio.Launcher.ViewModels.Pages;

namespace RaldaVio.Launcher.Views
{
    /// <summary>
    /// Interaction logic for MainPageView.xaml
    /// </summary>
    public partial class MainPageView : Page
    {
        public MainPageView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The account area's Frame goes to its view model once; it keeps its content when the
        /// page is shown again.
        /// </summary>
        private void AccountFrame_Loaded(object sender, RoutedEventArgs e)
        {
            AccountFrame.Loaded -= AccountFrame_Loaded;
            ((MainPageViewModel)DataContext).AccountViewModel.PageLoaded.Execute(AccountFrame);
        }
    }
}
