/*
 * Makes a new main view model the DataContext and runs its asynchronous start-up work once the
 * window has loaded.
 */
using swiss.norrivio.swissqrcodereader.ViewModels;
using System.Windows;

namespace swiss.norrivio.swissqrcodereader.Views
{
    public partial class HauptfensterView : Window
    {
        public HauptfensterView()
        {
            InitializeComponent();
            var viewModel = new HauptfensterViewModel();
            DataContext = viewModel;
            Loaded += async (sender, e) => await viewModel.OnLoaded();
        }
    }
}
