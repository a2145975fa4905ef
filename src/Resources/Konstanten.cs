/*
 * Holds the settable base addresses and file locations. The four API and download addresses are
 * rebuilt from ServerAdresse on every read, so changing ServerAdresse alone redirects all of them.
 */
using System;
using System.IO;

namespace swiss.norrivio.swissqrcodereader.Resources;

/// <summary>
/// Server addresses hang off ServerAdresse and FtpAdresse; tests point them and the paths at this machine.
/// </summary>
public static class Konstanten
{
    /// <summary>
    /// Trial length in days; the tests put the trial end this many days after creation.
    /// </summary>
    public const int TestVersionTage = 30;

    public static string ServerAdresse { get; set; } = "https://service.scanner-hub.example";
    public static string FtpAdresse { get; set; } = "ftp://service.scanner-hub.example";

    public static string RegistrierungApiAdresse => ServerAdresse + "/api/registrierung";
    public static string RegistrierungValidierungApiAdresse => ServerAdresse + "/api/registrierung/validierung";
    public static string VersionApiAdresse => ServerAdresse + "/api/version";
    /// <summary>
    /// Ends in a slash because callers append the installer's file name directly.
    /// </summary>
    public static string UpdateDownloadAdresse => ServerAdresse + "/updates/";

    /// <summary>
    /// Lies in the per-user application-data folder, so each Windows user has their own key file.
    /// </summary>
    public static string KeyDatei { get; set; } =
        Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "swissqrcodereader.key");
    public static string UpdateOrdner { get; set; } = Path.Combine(Path.GetTempPath(), "swissqrcodereader-update");
}
