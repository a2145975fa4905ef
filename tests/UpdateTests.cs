/*
 * Checks the update path against ServerStandIn: the version query with and without a listening
 * server, and the popup download for an installer the server has and for one it lacks.
 */
using System.IO;
using System.Threading.Tasks;
using swiss.norrivio.swissqrcodereader.Resources;
using swiss.norrivio.swissqrcodereader.Services;
using swiss.norrivio.swissqrcodereader.ViewModels;
using Xunit;

namespace swiss.norrivio.swissqrcodereader.Tests;

public class UpdateTests
{
    [Fact]
    public async Task GetVersionResponse_LiefertVersionUndDateiOderNullOhneServer()
    {
        using (var server = new ServerStandIn(new()
                   { ["/api/version"] = (200, "{\"VersionsNummer\":\"1.2.0\",\"DateiName\":\"setup-1.2.0.exe\"}") }))
        {
            Konstanten.ServerAdresse = server.Adresse;
            var antwort = await new Service().GetVersionResponse();
            Assert.Equal(("1.2.0", "setup-1.2.0.exe"), (antwort.VersionsNummer, antwort.DateiName));
        }

        // A port just freed has no listener, so the request fails and GetVersionResponse yields
        // null.
        Konstanten.ServerAdresse = $"http://127.0.0.1:{ServerStandIn.FreierPort()}";
        Assert.Null(await new Service().GetVersionResponse());
    }

    [Fact]
    public async Task Herunterladen_LegtDenInstallerAbOderEndetImFehler()
    {
        using var server = new ServerStandIn(new() { ["/updates/setup-1.2.0.exe"] = (200, "Installer 1.2.0") });
        Konstanten.ServerAdresse = server.Adresse;
        // A new folder that already exists, because Herunterladen doesn't create one.
        Konstanten.UpdateOrdner = Directory.CreateTempSubdirectory().FullName;
        var popup = new NeuesUpdatePopupViewModel("setup-1.2.0.exe");
        // This file isn't in the server's table, so the request gets a 404 and the popup must end
        // in Fehler.
        var fehlendesPopup = new NeuesUpdatePopupViewModel("setup-9.9.9.exe");

        await popup.Herunterladen();
        await fehlendesPopup.Herunterladen();

        Assert.Equal(UpdatePopupStatus.NachDownload, popup.Status);
        Assert.Equal("Installer 1.2.0", File.ReadAllText(Path.Combine(Konstanten.UpdateOrdner, "setup-1.2.0.exe")));
        Assert.Equal(UpdatePopupStatus.Fehler, fehlendesPopup.Status);
    }
}
