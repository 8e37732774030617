using System.Windows;
using System.Windows.Controls;
using RaldaVio.Launcher.Helpers;
using RaldaVio.Launcher.Models.Pages;
using RaldaVio.Launcher.ViewModels;
using RaldaVio.Launcher.ViewModels.PopUp;

namespace RaldaVio.Launcher.Views.Pages
{
    /// <summary>
    /// Interaction logic for AgreementsView.xaml. The start page until the terms are accepted;
    /// the terms text loads as in the terms popup.
    /// </summary>
    public partial class AgreementsView : Page
    {
        public AgreementsView()
        {
            InitializeComponent();
        }

        private void TermsText_Loaded(object sender, RoutedEventArgs e)
        {
            ((TermsAndConditionsViewModel)DataContext).PageLoaded.Execute(TermsText);
        }

        private void Accept_Click(object sender, RoutedEventArgs e)
        {
            StorageDataHelper.AcceptedAgreements = true;
            MainWindowViewModel.Instance.CurrentPageType = PageType.MAIN;
        }

        private void Decline_Click(object sender, RoutedEventArgs e)
        {
            App.CloseApp();
        }
    }
}
