/*
 * Binds the popup to a new NeuesUpdatePopupViewModel for the given installer file name; all logic
 * lives there.
 */
using swiss.norrivio.swissqrcodereader.ViewModels;
using System.Windows;

namespace swiss.norrivio.swissqrcodereader.Views
{
    public partial class NeuesUpdatePopupView : Window
    {
        public NeuesUpdatePopupView(string dateiName)
        {
            InitializeComponent();
            DataContext = new NeuesUpdatePopupViewModel(dateiName);
        }
    }
}
