/*
 * Captures, crops and decodes screen images, and runs two network queries. A screenshot of all
 * monitors becomes a displayable WPF image, BildAusAuschnitt cuts out a region, and
 * SwissQRDecodieren reads every QR code in it. SwissQRDecodieren keeps the first text that passes
 * IstGueltigerSwissQRCode and returns it with CR LF line breaks. ErstelleVerbindungsQRCode draws
 * QR codes. LeseVonFTP returns null on a WebException and GetVersionResponse on any failure, both
 * after logging a warning.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Media.Imaging;
using log4net;
using Newtonsoft.Json;
using QRCoder;
using swiss.norrivio.swissqrcodereader.Dtos;
using swiss.norrivio.swissqrcodereader.Resources;
using ZXing;

namespace swiss.norrivio.swissqrcodereader.Services;

public class Service : IService
{
    private static readonly ILog _logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    /// <summary>
    /// Line breaks as CR LF, as the clipboard's readers on Windows expect them.
    /// </summary>
    public static string MitWindowsNewlines(string text) => text.ReplaceLineEndings("\r\n");

    public Bitmap ErstelleVerbindungsQRCode(string text)
    {
        using var generator = new QRCodeGenerator();
        // Uses error correction level M, and the text is encoded as given.
        using var qrCode = new QRCode(generator.CreateQrCode(text, QRCodeGenerator.ECCLevel.M));
        // Each module is drawn 10 pixels wide, so the bitmap grows with the amount of text.
        return qrCode.GetGraphic(10);
    }

    public Bitmap ErstelleScreenshot()
    {
        // The virtual screen spans all monitors, and its origin can be negative when a monitor
        // sits left of or above the primary one. Copying from that origin to (0,0) keeps the whole
        // desktop inside the bitmap.
        var bildschirm = SystemInformation.VirtualScreen;
        var screenshot = new Bitmap(bildschirm.Width, bildschirm.Height);
        using var grafik = Graphics.FromImage(screenshot);
        grafik.CopyFromScreen(bildschirm.Location, Point.Empty, bildschirm.Size);
        return screenshot;
    }

    public BitmapImage BitmapToBitmapImage(Bitmap bitmap)
    {
        using var stream = new MemoryStream();
        bitmap.Save(stream, ImageFormat.Png);
        stream.Position = 0;
        var bitmapImage = new BitmapImage();
        bitmapImage.BeginInit();
        // OnLoad reads the whole stream during EndInit, which lets the using block dispose the
        // MemoryStream on return.
        bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
        bitmapImage.StreamSource = stream;
        bitmapImage.EndInit();
        // Freezing makes the image read-only and usable from threads other than the one that
        // created it.
        bitmapImage.Freeze();
        return bitmapImage;
    }

    public Bitmap BildAusAuschnitt(Bitmap image, double x, double y, double width, double height)
    {
        // Fractional coordinates are truncated, e.g. 10.9 becomes 10. The rectangle must lie
        // inside the image, or Clone throws.
        return image.Clone(new Rectangle((int)x, (int)y, (int)width, (int)height), image.PixelFormat);
    }

    public string SwissQRDecodieren(Bitmap bild)
    {
        // Locking as 32bpp ARGB converts any source format to four bytes per pixel, stored in B,
        // G, R, A order in memory. That is the BGRA32 layout handed to ZXing below.
        var daten = bild.LockBits(new Rectangle(0, 0, bild.Width, bild.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
        // With four bytes per pixel a row needs no padding, so the buffer holds exactly Width ×
        // Height pixels.
        var bytes = new byte[daten.Stride * bild.Height];
        Marshal.Copy(daten.Scan0, bytes, 0, bytes.Length);
        // The pixels are already copied, so the bitmap can be unlocked before decoding.
        bild.UnlockBits(daten);

        var reader = new BarcodeReaderGeneric { Options = { PossibleFormats = new[] { BarcodeFormat.QR_CODE }, TryHarder = true } };
        var ergebnisse = reader.DecodeMultiple(new RGBLuminanceSource(bytes, bild.Width, bild.Height, RGBLuminanceSource.BitmapFormat.BGRA32));
        // DecodeMultiple gives null when it finds nothing. Otherwise non-Swiss codes, such as a
        // plain link code beside a payment slip, are skipped, and the first valid Swiss text wins.
        var text = ergebnisse?.Select(ergebnis => ergebnis.Text).FirstOrDefault(IstGueltigerSwissQRCode);
        return text == null ? null : MitWindowsNewlines(text);
    }

    public bool IstGueltigerSwissQRCode(string qr)
    {
        // Swiss Implementation Guidelines: header SPC, version 0200, coding 1; the trailer EPD is the 31st element.
        var zeilen = qr.Replace("\r\n", "\n").Split('\n');
        // Checking Length first keeps index 30 in range, so a 30-line text is rejected without
        // reading zeilen[30]. A line break after EPD adds a 32nd, empty element and still passes,
        // since only a minimum length is required.
        return zeilen.Length >= 31 && zeilen[0] == "SPC" && zeilen[1] == "0200" && zeilen[2] == "1" && zeilen[30] == "EPD";
    }

    public string LeseVonFTP(string ordnerName)
    {
        try
        {
            // ListDirectory answers with the folder's file names. A folder that doesn't exist
            // raises a WebException and yields null.
            var request = (FtpWebRequest)WebRequest.Create($"{Konstanten.FtpAdresse}/{ordnerName}/");
            request.Method = WebRequestMethods.Ftp.ListDirectory;
            using var response = request.GetResponse();
            using var reader = new StreamReader(response.GetResponseStream());
            return reader.ReadToEnd();
        }
        catch (WebException e)
        {
            _logger.Warn("FTP-Ordner konnte nicht gelesen werden", e);
            return null;
        }
    }

    public async Task<VersionResponse> GetVersionResponse()
    {
        try
        {
            using HttpClient client = new HttpClient();
            // Five seconds, so an unresponsive server holds up the caller for at most about that
            // long.
            client.Timeout = TimeSpan.FromMilliseconds(5000);
            var response = await client.GetAsync(Konstanten.VersionApiAdresse);
            // A non-success status gives null just like a network failure, so callers cannot tell
            // the two apart.
            if (!response.IsSuccessStatusCode)
            {
                return null;
            }

            return JsonConvert.DeserializeObject<VersionResponse>(await response.Content.ReadAsStringAsync());
        }
        catch (Exception e)
        {
            _logger.Warn("Version konnte nicht abgefragt werden", e);
            return null;
        }
    }
}
