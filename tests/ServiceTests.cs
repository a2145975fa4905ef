/*
 * Tests QR encoding, decoding and FTP listing on generated data. ErstelleBildschirm draws a plain
 * QR code and a Swiss QR code onto one white bitmap and returns a rectangle around each, which the
 * decoding tests scan whole or cut out. The validation test alters single elements of
 * SwissPayload. The FTP test starts a local vsftpd serving two files and lists them through
 * LeseVonFTP.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using swiss.norrivio.swissqrcodereader.Resources;
using swiss.norrivio.swissqrcodereader.Services;
using Xunit;

namespace swiss.norrivio.swissqrcodereader.Tests;

public class ServiceTests
{
    /// <summary>
    /// Thirty-one LF-separated elements: SPC, 0200 and 1 at the start, seven empty elements after
    /// the first address block, and EPD last at index 30.
    /// </summary>
    private const string SwissPayload = "SPC\n0200\n1\nCH4431999123000889012\nS\nRobert Schneider AG\nRue du Lac\n1268\n2501\nBiel\nCH" +
        "\n\n\n\n\n\n\n\n1949.75\nCHF\nS\nPia-Maria Rutschmann-Schnyder\nGrosse Marktgasse\n28\n9400\nRorschach\nCH" +
        "\nQRR\n210000000003139471430009017\nAuftrag vom 15.06.2020\nEPD";

    private readonly Service _service = new();

    /// <summary>
    /// A screen with a plain QR code at the top left and a Swiss QR code further right and down.
    /// </summary>
    private (Bitmap Bildschirm, Rectangle Andere, Rectangle Swiss) ErstelleBildschirm()
    {
        // A QR code with no Swiss payload, which decoding must skip.
        var andere = _service.ErstelleVerbindungsQRCode("https://app.scanner-hub.example?connectionID=abc");
        var swiss = _service.ErstelleVerbindungsQRCode(SwissPayload);
        // Leaves a 130-pixel gap between the codes and a 50-pixel margin right of the Swiss code.
        // The Swiss code has 100 pixels above it and 50 below.
        var bildschirm = new Bitmap(swiss.Width + andere.Width + 200, swiss.Height + 150);
        using var grafik = Graphics.FromImage(bildschirm);
        // A new Bitmap is transparent, and white gives both codes a light background.
        grafik.Clear(Color.White);
        grafik.DrawImage(andere, 20, 20, andere.Width, andere.Height);
        grafik.DrawImage(swiss, andere.Width + 150, 100, swiss.Width, swiss.Height);
        // Each rectangle adds a 10-pixel margin around its code; the Swiss one starts 10 pixels
        // left of and above the point where the code was drawn.
        return (bildschirm, new Rectangle(10, 10, andere.Width + 20, andere.Height + 20),
            new Rectangle(andere.Width + 140, 90, swiss.Width + 20, swiss.Height + 20));
    }

    [Fact]
    public void AllesScannen_FindetDenSwissQRCodeNebenEinemAnderen()
    {
        var (bildschirm, _, _) = ErstelleBildschirm();

        // The whole screen holds both codes, yet only the Swiss text comes back, with CR LF line
        // breaks.
        Assert.Equal(SwissPayload.Replace("\n", "\r\n"), _service.SwissQRDecodieren(bildschirm));
    }

    [Fact]
    public void BereichScannen_DecodiertNurDenAusgeschnittenenBereich()
    {
        var (bildschirm, andere, swiss) = ErstelleBildschirm();

        var swissBereich = _service.BildAusAuschnitt(bildschirm, swiss.X, swiss.Y, swiss.Width, swiss.Height);
        Assert.Equal(SwissPayload.Replace("\n", "\r\n"), _service.SwissQRDecodieren(swissBereich));
        var andererBereich = _service.BildAusAuschnitt(bildschirm, andere.X, andere.Y, andere.Width, andere.Height);
        // The plain code alone decodes but fails the Swiss check, so the result is null.
        Assert.Null(_service.SwissQRDecodieren(andererBereich));
    }

    [Fact]
    public void IstGueltigerSwissQRCode_PrueftKopfVersionCodierungUndTrailer()
    {
        Assert.True(_service.IstGueltigerSwissQRCode(SwissPayload));
        // CR LF input is normalised before splitting, so it passes too.
        Assert.True(_service.IstGueltigerSwissQRCode(SwissPayload.Replace("\n", "\r\n")));
        Assert.False(_service.IstGueltigerSwissQRCode(SwissPayload.Replace("SPC", "SPX")));
        Assert.False(_service.IstGueltigerSwissQRCode(SwissPayload.Replace("0200", "0100")));
        // Changes the coding element from 1 to 2.
        Assert.False(_service.IstGueltigerSwissQRCode(SwissPayload.Replace("\n1\n", "\n2\n")));
        // Keeps 31 elements but leaves the last one empty.
        Assert.False(_service.IstGueltigerSwissQRCode(SwissPayload.Replace("EPD", "")));
        // Removes the last element, leaving only 30.
        Assert.False(_service.IstGueltigerSwissQRCode(SwissPayload.Replace("\nEPD", "")));
    }

    [Fact]
    public void LeseVonFTP_ListetDenOrdnerUndGibtNullFuerEinenFehlenden()
    {
        // A unique temp root holds two folders: an empty one vsftpd needs as secure_chroot_dir,
        // and one with two files to list.
        var wurzel = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
        var leer = Directory.CreateDirectory(Path.Combine(wurzel, "leer")).FullName;
        var ordner = Directory.CreateDirectory(Path.Combine(wurzel, "belege")).FullName;
        File.WriteAllText(Path.Combine(ordner, "rechnung1.pdf"), "1");
        File.WriteAllText(Path.Combine(ordner, "rechnung2.pdf"), "2");
        var port = ServerStandIn.FreierPort();
        var konfiguration = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".conf");
        // Allows anonymous login only and binds to loopback on the free port, serving the temp
        // root. background=NO keeps vsftpd in the started process, so Kill stops it.
        File.WriteAllText(konfiguration, $"listen=YES\nlisten_address=127.0.0.1\nlisten_port={port}\nanonymous_enable=YES\n" +
            $"no_anon_password=YES\nlocal_enable=NO\nanon_root={wurzel}\nsecure_chroot_dir={leer}\nseccomp_sandbox=NO\nbackground=NO\n");
        // Needs vsftpd installed at this path.
        using var vsftpd = Process.Start("/usr/sbin/vsftpd", konfiguration);
        try
        {
            // Waits at most 50 × 100 ms, about five seconds, for the server to accept connections.
            for (var versuch = 0; versuch < 50 && !NimmtVerbindungAn(port); versuch++)
                Thread.Sleep(100);
            Konstanten.FtpAdresse = $"ftp://127.0.0.1:{port}";

            var liste = _service.LeseVonFTP("belege");

            // The listing holds the bare file names separated by CR LF.
            Assert.Equal(new[] { "rechnung1.pdf", "rechnung2.pdf" },
                liste.Split("\r\n", StringSplitOptions.RemoveEmptyEntries));
            // A folder that doesn't exist gives null.
            Assert.Null(_service.LeseVonFTP("fehlt"));
        }
        finally
        {
            // Runs even when an assertion fails, so no server process is left running.
            vsftpd.Kill();
        }
    }

    /// <summary>
    /// Returns true as soon as a TCP connection to the port succeeds.
    /// </summary>
    private static bool NimmtVerbindungAn(int port)
    {
        try
        {
            using var client = new TcpClient("127.0.0.1", port);
            return true;
        }
        catch (SocketException)
        {
            return false;
        }
    }
}
