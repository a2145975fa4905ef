/*
 * Lists the update popup's states: before, during and after download, or error.
 */
namespace swiss.norrivio.swissqrcodereader.Resources;

public enum UpdatePopupStatus
{
    VorDownload,
    WaehrendDownload,
    NachDownload,
    Fehler
}
