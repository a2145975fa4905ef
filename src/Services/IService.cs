/*
 * Defines the app's image and QR operations: building a QR bitmap from text, taking a screenshot,
 * cropping, converting to a WPF BitmapImage, and decoding and checking Swiss QR codes, plus
 * reading from FTP and fetching version info.
 */
using System.Drawing;
using swiss.norrivio.swissqrcodereader.Dtos;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;

namespace swiss.norrivio.swissqrcodereader.Services;
 
public interface IService
{
    Bitmap ErstelleVerbindungsQRCode(string text);

    Bitmap ErstelleScreenshot();

    BitmapImage BitmapToBitmapImage(Bitmap bitmap);

    Bitmap BildAusAuschnitt(Bitmap image, double x, double y, double width, double height);

    string SwissQRDecodieren(Bitmap bild);

    bool IstGueltigerSwissQRCode(string qr);

    string LeseVonFTP(string ordnerName);

    Task<VersionResponse> GetVersionResponse();
}
