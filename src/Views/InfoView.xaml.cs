/*
 * Passes the registration details, version answer and both callbacks through to InfoViewModel, and
 * runs its OnLoaded when the window appears. Hyperlink clicks from the XAML are forwarded to the
 * view model as absolute URI strings.
 */
using swiss.norrivio.swissqrcodereader.Dtos;
using swiss.norrivio.swissqrcodereader.ViewModels;
using System;
using System.Windows;
using System.Windows.Navigation;

namespace swiss.norrivio.swissqrcodereader.Views
{
    public partial class InfoView : Window
    {
        private readonly InfoViewModel _viewModel;

        public InfoView(RegistrierungsDetails regDetails, Action erfolgreichRegistriertAction, Action<string> updateAction,
            VersionResponse versionResponse)
        {
            InitializeComponent();
            _viewModel = new InfoViewModel(regDetails, erfolgreichRegistriertAction, updateAction, versionResponse);
            DataContext = _viewModel;
            Loaded += (sender, e) => _viewModel.OnLoaded();
        }

        private void OnRequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            _viewModel.OeffneHyperlink(e.Uri.AbsoluteUri);
        }
    }
}
