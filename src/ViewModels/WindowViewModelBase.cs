/*
 * Base for view models: raises PropertyChanged for derived properties and offers a Close flag that
 * views watch to close their window.
 */
using System.ComponentModel;

namespace swiss.norrivio.swissqrcodereader.ViewModels
{
    public class WindowViewModelBase : INotifyPropertyChanged
    {
        private bool _close;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Set to true to have the view close its window.
        /// </summary>
        public bool Close
        {
            get => _close;
            set
            {
                _close = value;
                // Only true is announced, so setting it back to false never reaches listeners, and
                // any Close notification can be treated as a close request.
                if (_close)
                    OnPropertyChanged(nameof(Close));
            }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
