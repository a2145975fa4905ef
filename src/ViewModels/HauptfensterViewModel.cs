/*
 * Drives the main window of a Swiss QR code reader. On load it checks the registration file, opens
 * a registration dialog or exits when the check fails, then clears the update folder and compares
 * the installed version with the one the service reports. A decoded text reaches the window in one
 * of three ways: a region scan through ScanView, a full-screen screenshot decoded by Service, or a
 * message pushed from a phone over a SignalR hub. Each of these sets TextDecodiert, puts it on the
 * clipboard and updates AnzeigeText, HintergrundFarbe, IstFehler and IstErfolgreich. The commands
 * enable or disable themselves depending on whether a ScanView is open, so every method that opens
 * or closes one re-raises CanExecuteChanged afterwards.
 */
using log4net;
using Microsoft.AspNetCore.SignalR.Client;
using Newtonsoft.Json;
using swiss.norrivio.swissqrcodereader.Commands;
using swiss.norrivio.swissqrcodereader.Dtos;
using swiss.norrivio.swissqrcodereader.Managers;
using swiss.norrivio.swissqrcodereader.Resources;
using swiss.norrivio.swissqrcodereader.Services;
using swiss.norrivio.swissqrcodereader.Views;
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace swiss.norrivio.swissqrcodereader.ViewModels
{
    public class HauptfensterViewModel : WindowViewModelBase
    {
        private static readonly ILog _logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private string _textDecodiert;
        private string _anzeigeText;
        private string _hintergrundFarbe;
        private bool _istFehler;
        private bool _istErfolgreich;
        /// <summary>
        /// True only while the connection QR code is on screen and no phone message or connection
        /// ID has arrived yet.
        /// </summary>
        private bool _istSmartphoneAmVerbinden;
        /// <summary>
        /// Filled by SucheUpdate and handed to InfoView. It stays null when the service returned no
        /// version.
        /// </summary>
        private VersionResponse _versionResponse;
        private RegistrierungsDetails _regDetails;
        private bool _istRegistriert;
        private bool _zeigeVerbindungVerlorenMeldung;
        private bool _zeigeVerbundenMeldung;
        private System.Windows.Media.Imaging.BitmapImage _verbindungsQR;
        private Service _service;
        private RegistrierungsFileService _registrierungsFileService;
        /// <summary>
        /// The current hub connection, replaced on each SmartphoneVerbinden call. Closed handlers
        /// compare their own connection with this field to decide whether to restart.
        /// </summary>
        private HubConnection connection;

        public RegistrierungsDetails RegDetails
        {
            get => _regDetails;
            set
            {
                _regDetails = value;
                OnPropertyChanged(nameof(RegDetails));
            }
        }

        public bool ZeigeVerbundenMeldung
        {
            get => _zeigeVerbundenMeldung;
            set
            {
                _zeigeVerbundenMeldung = value;
                OnPropertyChanged(nameof(ZeigeVerbundenMeldung));
            }
        }

        public bool ZeigeVerbindungVerlorenMeldung
        {
            get => _zeigeVerbindungVerlorenMeldung;
            set
            {
                _zeigeVerbindungVerlorenMeldung = value;
                OnPropertyChanged(nameof(ZeigeVerbindungVerlorenMeldung));
            }
        }

        public bool IstRegistriert
        {
            get => _istRegistriert;
            set
            {
                _istRegistriert = value;
                OnPropertyChanged(nameof(IstRegistriert));
            }
        }

        /// <summary>
        /// Resets IstRegistriert first, so only an Ok result, a ValidierungsFehler result, or the
        /// OnErfolgreichRegistriert callback from the modal registration dialog can set it back to
        /// true. A failed online check (ValidierungsFehler) therefore lets the program run. Every
        /// other result opens the dialog with a matching message.
        /// </summary>
        public async Task OnLoaded()
        {
            IstRegistriert = false;
            var istGeprueft = await ValidiereRegistrierung();
            switch (istGeprueft)
            {
                case RegistrierungValidierungErgebnis.Ok:
                    IstRegistriert = true;
                    break;

                case RegistrierungValidierungErgebnis.ValidierungsFehler:
                    IstRegistriert = true;
                    break;

                case RegistrierungValidierungErgebnis.TrialAbgelaufen:
                    StarteRegistrierung("Ihre Testversion ist abgelaufen.");
                    break;

                case RegistrierungValidierungErgebnis.KeyNichtGefunden:
                    StarteRegistrierung("Ihr Produktkey konnte nicht gefunden werden.");
                    break;

                case RegistrierungValidierungErgebnis.DateiFehlerhaft:
                    StarteRegistrierung("Ihre Registrierung ist fehlerhaft.");
                    break;

                case RegistrierungValidierungErgebnis.KeyGesperrt:
                    StarteRegistrierung("Ihr Produktkey wurde gesperrt.");
                    break;
            }

            // The registration dialog is modal, so by this point IstRegistriert already reflects
            // whether registration succeeded. Exiting here skips the update cleanup and the update
            // check.
            if (!IstRegistriert)
            {
                Environment.Exit(0);
            }

            LoescheUpdateOrdnerInhalt();
            await SucheUpdate();
        }

        /// <summary>
        /// CreateDirectory returns the existing folder or creates a missing one, so the enumeration
        /// never meets a missing path. Only top-level files are deleted; subfolders are left alone.
        /// </summary>
        private void LoescheUpdateOrdnerInhalt()
        {
            var di = Directory.CreateDirectory(Konstanten.UpdateOrdner);
            foreach (FileInfo file in di.EnumerateFiles())
            {
                file.Delete();
            }
        }

        /// <summary>
        /// Makes sure the key file exists before OnLoaded calls ValidiereRegistrierung. On a first
        /// run this writes a trial record whose clock starts now.
        /// </summary>
        public HauptfensterViewModel()
        {
            _service = new Service();
            _registrierungsFileService = new RegistrierungsFileService();
            AnzeigeText = "Sie können jetzt den QR Code scannen.";
            HintergrundFarbe = "#5a5a86";
            IstFehler = false;
            IstErfolgreich = false;
            IstSmartphoneAmVerbinden = false;
            WindowManager.TopMost<HauptfensterView>(true);
            if (!File.Exists(Konstanten.KeyDatei))
            {
                ErstelleKeyDatei();
            }
        }

        /// <summary>
        /// Writes a record with no key and Erstellt set to now, which starts the trial period. The
        /// attributes are ORed with the existing ones, so Hidden and System are added without
        /// clearing flags already set.
        /// </summary>
        private void ErstelleKeyDatei()
        {
            using (StreamWriter file = new StreamWriter(Konstanten.KeyDatei))
            {
                file.Write(JsonConvert.SerializeObject(new RegistrierungsDetails
                {
                    Erstellt = DateTime.Now,
                    KeyValue = null,
                    Name = null,
                    Firma = null,
                    Blockiert = false
                }));
            }

            var currentAttributes = File.GetAttributes(Konstanten.KeyDatei);
            File.SetAttributes(Konstanten.KeyDatei, currentAttributes | FileAttributes.Hidden | FileAttributes.System);            
        }

        /// <summary>
        /// Checks the registration in a fixed order: parse the file, correct a future creation
        /// date, handle the trial case, check the local block flag, and only then check the key
        /// online. Read errors other than JsonReaderException, such as a missing file, are not
        /// caught here and propagate to the caller. A file whose JSON content is null yields
        /// DateiFehlerhaft.
        /// </summary>
        public async Task<RegistrierungValidierungErgebnis> ValidiereRegistrierung()
        {
            try
            {
                 RegDetails = JsonConvert.DeserializeObject<RegistrierungsDetails>(File.ReadAllText(Konstanten.KeyDatei));

                if (RegDetails == null)
                {
                    return RegistrierungValidierungErgebnis.DateiFehlerhaft;
                }

            }
            catch (JsonReaderException e)
            {
                _logger.Warn("RegDetails konnten nicht gelesen werden", e);
                return RegistrierungValidierungErgebnis.DateiFehlerhaft;
            }

            // A creation date in the future is reset to now and saved, so the trial length is
            // measured from this run.
            if (RegDetails.Erstellt > DateTime.Now)
            {
                // Regdatei wurde manipuliert
                RegDetails.Erstellt = DateTime.Now;
                _registrierungsFileService.SchreibeRegistrierungsDetails(RegDetails);
            }

            // No key means trial mode. If TestVersionTage were 30, a record created 31 days ago
            // gives TrialAbgelaufen and one created 29 days ago gives Ok.
            if (string.IsNullOrEmpty(RegDetails.KeyValue))
            {
                TimeSpan? timeSpanErstellt = DateTime.Now - RegDetails?.Erstellt;
                var timeSpanTrial = TimeSpan.FromDays(Konstanten.TestVersionTage);
                // Compares ticks on nullable spans. An elapsed time exactly equal to the trial
                // length is still Ok.
                if (timeSpanErstellt?.Ticks > timeSpanTrial.Ticks)
                {
                    return RegistrierungValidierungErgebnis.TrialAbgelaufen;
                }

                return RegistrierungValidierungErgebnis.Ok;
            }

            // The block flag is stored locally, so a blocked key is rejected without contacting
            // the server.
            if (RegDetails.Blockiert == true)
            {
                return RegistrierungValidierungErgebnis.KeyGesperrt;
            }

            // The wait cursor is cleared in the finally block on every exit path, including early
            // returns and exceptions.
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                using HttpClient client = new HttpClient();
                // Ohne Timeout bleibt das Programm ewig hängen, wenn keine Internetverbindung besteht
                client.Timeout = TimeSpan.FromMilliseconds(5000);
                client.DefaultRequestHeaders.Accept.Clear();
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("text/plain"));

                // Posts the key as JSON with a single keyString field. Only a 400 response counts
                // as a rejection; any other status code falls through to Ok.
                var response = await client.PostAsJsonAsync(Konstanten.RegistrierungValidierungApiAdresse, new StringJson {keyString = RegDetails.KeyValue});
                if (response.StatusCode == HttpStatusCode.BadRequest)
                {
                    var strBody = await response.Content.ReadAsStringAsync();
                    // A 400 body containing "gesperrt" in any letter case persists the block flag,
                    // so later starts stop at the local Blockiert check. Any other 400 body means
                    // the key was not found.
                    if (strBody.Contains("gesperrt", StringComparison.CurrentCultureIgnoreCase))
                    {
                        RegDetails.Blockiert = true;
                        _registrierungsFileService.SchreibeRegistrierungsDetails(RegDetails);
                        return RegistrierungValidierungErgebnis.KeyGesperrt;
                    }
                    return RegistrierungValidierungErgebnis.KeyNichtGefunden;
                }

                return RegistrierungValidierungErgebnis.Ok;
            }
            catch (Exception e)
            {
                // Timeouts, missing connectivity and any other exception during the request all
                // map to ValidierungsFehler.
                _logger.Error("Registrierung konnte nicht überprüft werden", e);
                return RegistrierungValidierungErgebnis.ValidierungsFehler;
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Shows the registration dialog modally, with OnErfolgreichRegistriert as the success
        /// callback. If the dialog closes without calling it, OnLoaded exits.
        /// </summary>
        private void StarteRegistrierung(string meldung)
        {
            var regView = new RegistrierungView(meldung, OnErfolgreichRegistriert);
            regView.ShowDialog();
        }

        /// <summary>
        /// The clipboard must be accessed from an STA thread, so a dedicated STA thread is used,
        /// and Join blocks the caller until it finishes. After copying, SendKeys sends Ctrl+V to
        /// whichever window has focus, so the text is also pasted there.
        /// </summary>
        private void Kopieren(string text)
        {
            var thread = new Thread(() =>
            {
                Clipboard.SetText(text);
                System.Windows.Forms.SendKeys.SendWait("^{v}");
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
        }

        /// <summary>
        /// Builds a new hub connection, registers its handlers, disposes the previous connection,
        /// then starts the new one and shows a QR code that carries its connection ID. The local
        /// verbindung keeps this particular connection for the Closed handler, while the connection
        /// field may later be replaced.
        /// </summary>
        private async Task SmartphoneVerbinden()
        {
            Mouse.OverrideCursor = Cursors.Wait;
            var vorherigeVerbindung = connection;
            connection = new HubConnectionBuilder()
                .WithUrl("https://service.scanner-hub.example/qrmessage")
                .Build();
            var verbindung = connection;

            // A server-sent ConnectionClosed message, separate from the client-side Closed event
            // registered below.
            connection.On("ConnectionClosed", () =>
            {
                return ConnectionClosed();
            });

            // An empty message shows the not-recognised error status. Otherwise the text gets
            // Windows line endings and is copied and pasted through Kopieren, unlike
            // ZeigeErgebnis, which only copies.
            connection.On<string>("ReceiveQrMessage", (message) =>
            {
                if (string.IsNullOrEmpty(message))
                {
                    AnzeigeText = "QR-Code wurde leider nicht erkannt. Versuchen Sie es bitte nochmals.";
                    HintergrundFarbe = "#d43f3f";
                    IstFehler = true;
                    IstErfolgreich = false;
                }
                else
                {
                    TextDecodiert = Service.MitWindowsNewlines(message);
                    Kopieren(TextDecodiert);
                    AnzeigeText = "QR-Code wurde erfolgreich in die Zwischenablage kopiert.";
                    HintergrundFarbe = "#25d155";
                    IstFehler = false;
                    IstErfolgreich = true;
                }

                IstSmartphoneAmVerbinden = false;
            });
            // Received once the phone has joined. It removes the connection QR code, resets the
            // status to the idle values set in the constructor and shows the connected notice.
            connection.On<string>("ReceiveQrConnectionID", (message) =>
            {
                VerbindungsQR = null;
                AnzeigeText = "Sie können jetzt den QR Code scannen.";
                HintergrundFarbe = "#5a5a86";
                IstFehler = false;
                IstErfolgreich = false;
                IstSmartphoneAmVerbinden = false;
                ZeigeVerbundenMeldung = true;
            });

            // Waits 0 to 4 whole seconds, because Next excludes its upper bound of 5. It restarts
            // only if this connection is still the current one, so connections replaced by a later
            // SmartphoneVerbinden call stay closed.
            connection.Closed += async (error) =>
            {
                await Task.Delay(new Random().Next(0, 5) * 1000);
                if (verbindung == connection)
                {
                    await verbindung.StartAsync();
                }
            };

            try
            {
                // The connection field already points to the new connection here, so when the old
                // one is disposed its Closed handler sees a mismatch and does not restart it.
                if (vorherigeVerbindung != null)
                {
                    await vorherigeVerbindung.DisposeAsync();
                }

                await verbindung.StartAsync();
                // ConnectionId is read only after StartAsync has completed, then embedded in the
                // link that is encoded into the QR image.
                VerbindungsQR = _service.BitmapToBitmapImage(_service.ErstelleVerbindungsQRCode("https://app.scanner-hub.example?connectionID=" + verbindung.ConnectionId));
                IstSmartphoneAmVerbinden = true;
            }
            catch (Exception e)
            {
                // A failure either while starting the connection or while building the QR code
                // ends here and shows the connection error status.
                _logger.Error("Smartphone konnte nicht verbunden werden", e);
                AnzeigeText = "Das Smartphone konnte nicht verbunden werden. Versuchen Sie es bitte nochmals.";
                HintergrundFarbe = "#d43f3f";
                IstFehler = true;
                IstErfolgreich = false;
                IstSmartphoneAmVerbinden = false;
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Hides the connected notice and shows the connection-lost notice for 8 seconds.
        /// </summary>
        private async Task ConnectionClosed()
        {
            ZeigeVerbundenMeldung = false;
            ZeigeVerbindungVerlorenMeldung = true;
            await Task.Delay(8000);
            ZeigeVerbindungVerlorenMeldung = false;
        }

        /// <summary>
        /// Each command is created on first access and cached, so RaiseCanExecuteChanged always
        /// targets the same instance that the view is bound to.
        /// </summary>
        private RelayCommand _infoCommand;

        public RelayCommand InfoCommand
        {
            get
            {
                if (_infoCommand == null)
                    _infoCommand = new RelayCommand(param => InfoAnzeigen());
                return _infoCommand;
            }
        }

        private RelayCommand _neuCommand;

        public RelayCommand NeuCommand
        {
            get
            {
                if (_neuCommand == null)
                    _neuCommand = new RelayCommand(param => Scannen());
                return _neuCommand;
            }
        }

        private RelayCommand _smartphoneVerbindenCommand;

        /// <summary>
        /// Enabled only while no ScanView is open.
        /// </summary>
        public RelayCommand SmartphoneVerbindenCommand
        {
            get
            {
                if (_smartphoneVerbindenCommand == null)
                    _smartphoneVerbindenCommand = new RelayCommand(
                        param => SmartphoneVerbinden(),
                        param => !WindowManager.IstFensterGeoffnet<ScanView>());
                return _smartphoneVerbindenCommand;
            }
        }

        private RelayCommand _abbrechenCommand;

        /// <summary>
        /// The reverse of the other commands: enabled only while a ScanView is open.
        /// </summary>
        public RelayCommand AbbrechenCommand
        {
            get
            {
                if (_abbrechenCommand == null)
                    _abbrechenCommand = new RelayCommand(param => Abbrechen(),
                        param => WindowManager.IstFensterGeoffnet<ScanView>());
                return _abbrechenCommand;
            }
        }
        private RelayCommand _allesScannenCommand;

        /// <summary>
        /// Enabled only while no ScanView is open, like SmartphoneVerbindenCommand.
        /// </summary>
        public RelayCommand AllesScannenCommand
        {
            get
            {
                if (_allesScannenCommand == null)
                    _allesScannenCommand = new RelayCommand(
                        param => AllesScannen(),
                        param => !WindowManager.IstFensterGeoffnet<ScanView>()
                        );
                return _allesScannenCommand;
            }
        }

        public System.Windows.Media.Imaging.BitmapImage VerbindungsQR
        {
            get => _verbindungsQR;
            set
            {
                _verbindungsQR = value;
                OnPropertyChanged(nameof(VerbindungsQR));
            }
        }

        public string TextDecodiert
        {
            get => _textDecodiert;
            set
            {
                _textDecodiert = value;
                OnPropertyChanged(nameof(TextDecodiert));
            }
        }

        public string AnzeigeText
        {
            get => _anzeigeText;
            set
            {
                _anzeigeText = value;
                OnPropertyChanged(nameof(AnzeigeText));
            }
        }

        public string HintergrundFarbe
        {
            get => _hintergrundFarbe;
            set
            {
                _hintergrundFarbe = value;
                OnPropertyChanged(nameof(HintergrundFarbe));
            }
        }

        public bool IstFehler
        {
            get => _istFehler;
            set
            {
                _istFehler = value;
                OnPropertyChanged(nameof(IstFehler));
            }
        }

        public bool IstErfolgreich
        {
            get => _istErfolgreich;
            set
            {
                _istErfolgreich = value;
                OnPropertyChanged(nameof(IstErfolgreich));
            }
        }

        public bool IstSmartphoneAmVerbinden
        {
            get => _istSmartphoneAmVerbinden;
            set
            {
                _istSmartphoneAmVerbinden = value;
                OnPropertyChanged(nameof(IstSmartphoneAmVerbinden));
            }
        }

        private void InfoAnzeigen()
        {
            var infoView = new InfoView(RegDetails, OnErfolgreichRegistriertWaehrendTrial, OeffneUpdatePopup, _versionResponse);
            infoView.ShowDialog();
        }

        /// <summary>
        /// Resets the status, hides the main window and pauses 200 ms before opening ScanView with
        /// this view model. It then brings the main window back on top and re-evaluates all four
        /// commands, since their enabled state depends on whether ScanView is open.
        /// </summary>
        private void Scannen()
        {
            TextDecodiert = "";
            AnzeigeText = "Wählen Sie bitte den zu scannenden Bereich aus.";
            IstFehler = false;
            IstErfolgreich = false;
            IstSmartphoneAmVerbinden = false;
            HintergrundFarbe = "#5a5a86";
            WindowManager.Hide<HauptfensterView>();
            Thread.Sleep(200);
            WindowManager.Show<ScanView>(this);
            WindowManager.Show<HauptfensterView>();
            WindowManager.TopMost<HauptfensterView>(true);
            NeuCommand.RaiseCanExecuteChanged();
            AbbrechenCommand.RaiseCanExecuteChanged();
            AllesScannenCommand.RaiseCanExecuteChanged();
            SmartphoneVerbindenCommand.RaiseCanExecuteChanged();
        }


        /// <summary>
        /// The 200 ms pause after hiding gives the hide time to take effect before the screenshot
        /// is taken. A null screenshot leaves the status unchanged. Afterwards only NeuCommand and
        /// AbbrechenCommand are re-evaluated.
        /// </summary>
        private void AllesScannen()
        {
            TextDecodiert = "";
            WindowManager.Hide<HauptfensterView>();
            Thread.Sleep(200);
            var screenshot = _service.ErstelleScreenshot();
            if (screenshot != null)
            {
                var ergebnis = _service.SwissQRDecodieren(screenshot);
                ZeigeErgebnis(ergebnis);
            }

            IstSmartphoneAmVerbinden = false;
            WindowManager.Show<HauptfensterView>();
            WindowManager.TopMost<HauptfensterView>(true);
            NeuCommand.RaiseCanExecuteChanged();
            AbbrechenCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Copies a decoded Swiss QR code to the clipboard and shows the outcome; used by both scan jobs.
        /// </summary>
        public void ZeigeErgebnis(string ergebnis)
        {
            if (string.IsNullOrEmpty(ergebnis))
            {
                AnzeigeText = "QR-Code wurde leider nicht erkannt. Versuchen Sie es bitte nochmals.";
                HintergrundFarbe = "#d43f3f";
                IstFehler = true;
                IstErfolgreich = false;
            }
            else
            {
                TextDecodiert = ergebnis;
                // Copies only: no paste and no line-ending conversion, unlike the phone path.
                Clipboard.SetText(ergebnis);
                AnzeigeText = "QR-Code wurde erfolgreich in die Zwischenablage kopiert.";
                HintergrundFarbe = "#25d155";
                IstFehler = false;
                IstErfolgreich = true;
            }
        }

        /// <summary>
        /// Closes ScanView and resets only the text. The colour and flags keep their values. All
        /// four commands are then re-evaluated because ScanView is now closed.
        /// </summary>
        private void Abbrechen()
        {
            WindowManager.Close<ScanView>();
            AnzeigeText = "Sie können jetzt den QR Code scannen.";
            NeuCommand.RaiseCanExecuteChanged();
            AbbrechenCommand.RaiseCanExecuteChanged();
            SmartphoneVerbindenCommand.RaiseCanExecuteChanged();
            AllesScannenCommand.RaiseCanExecuteChanged();
            WindowManager.TopMost<HauptfensterView>(true);
        }

        /// <summary>
        /// Reloads the details from the file, then closes and reopens InfoView. InfoViewModel
        /// computes its trial state only in its constructor, so reopening is what makes it show the
        /// new registration.
        /// </summary>
        public void OnErfolgreichRegistriertWaehrendTrial()
        {
            RegDetails = _registrierungsFileService.LeseRegistrierungsDetails();
            WindowManager.Close<InfoView>();
            InfoAnzeigen();
        }

        /// <summary>
        /// Called by RegistrierungView on success. Setting IstRegistriert here is what stops
        /// OnLoaded from exiting once the modal dialog returns.
        /// </summary>
        public void OnErfolgreichRegistriert()
        {
            IstRegistriert = true;
            RegDetails = _registrierungsFileService.LeseRegistrierungsDetails();
        }

        /// <summary>
        /// A null response leaves _versionResponse null and shows no popup. Any difference in the
        /// version string, not only a newer version, opens the popup; only the local version is
        /// trimmed before the comparison.
        /// </summary>
        private async Task SucheUpdate()
        {
            _versionResponse = await _service.GetVersionResponse();
            if (_versionResponse == null)
            {
                return;
            }

            if (_versionResponse.VersionsNummer != System.Windows.Forms.Application.ProductVersion.Trim())
            {
                OeffneUpdatePopup(_versionResponse.DateiName);
            }
        }

        /// <summary>
        /// A blank or whitespace file name shows nothing.
        /// </summary>
        private void OeffneUpdatePopup(string dateiName)
        {
            if (String.IsNullOrWhiteSpace(dateiName))
            {
                return;
            }

            NeuesUpdatePopupView updatePopupView = new NeuesUpdatePopupView(dateiName);
            updatePopupView.ShowDialog();
        }

        /// <summary>
        /// Request body shape for the key check, serialised with keyString as its only field.
        /// </summary>
        private class StringJson
        {
            public string keyString { get; init; }
        }
    }
}
