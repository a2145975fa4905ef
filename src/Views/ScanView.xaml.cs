/*
 * Takes a screenshot at construction, keeps it as a GDI bitmap for cutting, shows it as a frozen
 * WPF image, and stretches the window over the whole virtual screen. Mouse down records the start
 * point and captures the mouse, and mouse moves resize the Auswahl rectangle. On release the
 * selection is converted to pixels and decoded, and the text or null goes to the main view model
 * before the window closes.
 */
using swiss.norrivio.swissqrcodereader.Services;
using swiss.norrivio.swissqrcodereader.ViewModels;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace swiss.norrivio.swissqrcodereader.Views
{
    /// <summary>
    /// Shows a screenshot over the whole screen; the dragged rectangle is cut out of it and decoded.
    /// </summary>
    public partial class ScanView : Window
    {
        private readonly HauptfensterViewModel _viewModel;
        private readonly Service _service = new();
        /// <summary>
        /// The selection is cut from this one capture, taken when the window opened, not from a new
        /// screenshot.
        /// </summary>
        private readonly Bitmap _screenshot;
        private System.Windows.Point _start;

        public ScanView(HauptfensterViewModel viewModel)
        {
            InitializeComponent();
            _viewModel = viewModel;
            _screenshot = _service.ErstelleScreenshot();
            Bildschirm.Source = _service.BitmapToBitmapImage(_screenshot);
            // SystemParameters reports device-independent units, matching the window's own
            // coordinates.
            Left = SystemParameters.VirtualScreenLeft;
            Top = SystemParameters.VirtualScreenTop;
            Width = SystemParameters.VirtualScreenWidth;
            Height = SystemParameters.VirtualScreenHeight;
        }

        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _start = e.GetPosition(this);
            CaptureMouse();
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            // The mouse is captured only between button down and up, so plain hovering is ignored.
            if (!IsMouseCaptured)
            {
                return;
            }

            // A Rect built from two points takes the smaller coordinates as its origin, so
            // dragging up or left also gives a positive width and height.
            var auswahl = new Rect(_start, e.GetPosition(this));
            Canvas.SetLeft(Auswahl, auswahl.X);
            Canvas.SetTop(Auswahl, auswahl.Y);
            Auswahl.Width = auswahl.Width;
            Auswahl.Height = auswahl.Height;
        }

        private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ReleaseMouseCapture();
            // The screenshot is in pixels, the window in device-independent units.
            var faktor = _screenshot.Width / ActualWidth;
            var auswahl = new Rect(_start, e.GetPosition(this));
            // Selections smaller than one pixel are ignored, and the window stays open for another
            // try.
            if ((int)(auswahl.Width * faktor) < 1 || (int)(auswahl.Height * faktor) < 1)
            {
                return;
            }

            var bereich = _service.BildAusAuschnitt(_screenshot, auswahl.X * faktor, auswahl.Y * faktor,
                auswahl.Width * faktor, auswahl.Height * faktor);
            _viewModel.ZeigeErgebnis(_service.SwissQRDecodieren(bereich));
            Close();
            // After closing, the main window's commands re-check whether they can run.
            _viewModel.NeuCommand.RaiseCanExecuteChanged();
            _viewModel.AbbrechenCommand.RaiseCanExecuteChanged();
            _viewModel.SmartphoneVerbindenCommand.RaiseCanExecuteChanged();
            _viewModel.AllesScannenCommand.RaiseCanExecuteChanged();
        }
    }
}
