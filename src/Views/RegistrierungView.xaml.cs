/*
 * Connects the registration view model to this window, which closes itself when the view model
 * announces Close. WindowViewModelBase announces Close only when it is set to true.
 */
using swiss.norrivio.swissqrcodereader.ViewModels;
using System;
using System.Windows;

namespace swiss.norrivio.swissqrcodereader.Views
{
    public partial class RegistrierungView : Window
    {
        public RegistrierungView(string meldung, Action erfolgreichRegistriertAction)
        {
            InitializeComponent();
            var viewModel = new RegistrierungViewModel(meldung, erfolgreichRegistriertAction);
            viewModel.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(RegistrierungViewModel.Close))
                    Close();
            };
            DataContext = viewModel;
        }
    }
}
