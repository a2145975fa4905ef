/*
 * Tests the key file, a rejected registration and the trial display. The constructor gives each
 * test a new temporary key file, and the registration test points ServerAdresse at a ServerStandIn
 * that rejects the key. Because these settings are static, the assembly runs its tests one at a
 * time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using swiss.norrivio.swissqrcodereader.Dtos;
using swiss.norrivio.swissqrcodereader.Resources;
using swiss.norrivio.swissqrcodereader.Services;
using swiss.norrivio.swissqrcodereader.ViewModels;
using Xunit;

namespace swiss.norrivio.swissqrcodereader.Tests;

public class RegistrierungTests
{
    public RegistrierungTests()
    {
        // xUnit creates a new instance per test, so every test starts with its own empty temp file
        // instead of the user's real key file.
        Konstanten.KeyDatei = Path.GetTempFileName();
    }

    [Fact]
    public void KeyDatei_WirdUeberschriebenUndGelesen()
    {
        var service = new RegistrierungsFileService();
        var erstellt = new DateTime(2026, 11, 2, 8, 30, 0);
        // The first record is longer than the second, so reading back exactly the second shows the
        // write truncates; leftover text would break the JSON.
        service.SchreibeRegistrierungsDetails(new RegistrierungsDetails
            { KeyValue = "AAAA-BBBB-CCCC-DDDD", Name = "Erika Mustermann", Firma = "Mustermann und Partner AG", Erstellt = DateTime.Now });
        service.SchreibeRegistrierungsDetails(new RegistrierungsDetails
            { KeyValue = "K1", Name = "E", Firma = "F", Erstellt = erstellt, Blockiert = true });

        var gelesen = service.LeseRegistrierungsDetails();

        Assert.Equal(("K1", "E", "F", erstellt, (bool?)true),
            (gelesen.KeyValue, gelesen.Name, gelesen.Firma, gelesen.Erstellt, gelesen.Blockiert));
    }

    [Fact]
    public async Task Registrieren_ZeigtDieAbweisungUndLaesstDieKeyDateiWieSieWar()
    {
        // The server answers the registration path with 400 and a message body.
        using var server = new ServerStandIn(new() { ["/api/registrierung"] = (400, "Produktkey nicht gefunden.") });
        Konstanten.ServerAdresse = server.Adresse;
        // A key file exists beforehand so the test can show that a rejection leaves it unchanged,
        // byte for byte.
        new RegistrierungsFileService().SchreibeRegistrierungsDetails(new RegistrierungsDetails { Erstellt = DateTime.Now });
        var vorher = File.ReadAllText(Konstanten.KeyDatei);
        var aufgerufen = false;
        var viewModel = new RegistrierungViewModel("Ihre Testversion ist abgelaufen.", () => aufgerufen = true)
            { KeyString = "AAAA-BBBB-CCCC-DDDD", Name = "Erika Mustermann", Firma = "Muster AG" };

        await viewModel.Registrieren();

        Assert.Equal("Produktkey nicht gefunden.", viewModel.Fehlermeldung);
        Assert.Equal(vorher, File.ReadAllText(Konstanten.KeyDatei));
        Assert.False(aufgerufen);
        Assert.False(viewModel.Close);
    }

    [Fact]
    public void InfoViewModel_ZeigtDieVerbleibendeTestzeitUndDenTrialStatus()
    {
        InfoViewModel Info(DateTime erstellt, string key = null) =>
            new(new RegistrierungsDetails { Erstellt = erstellt, KeyValue = key }, null, null, null);
        // The trial end as the test computes it: 30 days before now.
        var ende = DateTime.Now.AddDays(-Konstanten.TestVersionTage);

        // Created just now, the remaining time is a moment under 30 days, and the test expects it
        // to read as 29 days.
        Assert.Equal("29 Tage", Info(DateTime.Now).VerbleibendeZeitString);
        // 30 hours left reads as one day, 5.5 hours as 5 hours and 1.5 hours as under two; a start
        // 31 days back reads as expired.
        Assert.Equal("1 Tag", Info(ende.AddHours(30)).VerbleibendeZeitString);
        Assert.Equal("5 Stunden", Info(ende.AddHours(5.5)).VerbleibendeZeitString);
        Assert.Equal("weniger als 2 Stunden", Info(ende.AddHours(1.5)).VerbleibendeZeitString);
        Assert.Equal("Testphase abgelaufen.", Info(ende.AddHours(-1)).VerbleibendeZeitString);
        Assert.True(Info(DateTime.Now).IstTrialVersion);
        // A stored key makes it no longer a trial.
        Assert.False(Info(DateTime.Now, "AAAA-BBBB-CCCC-DDDD").IstTrialVersion);
    }
}
