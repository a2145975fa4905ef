/*
 * Sends the key, name and company from the registration window to the registration API. Only on a
 * success status does it write them to the key file, close the window through Close and call the
 * success callback. A rejection shows the server's response text, or a fixed message when that
 * text is empty, and a network failure shows another message. In both failure cases the key file,
 * the window and the callback are left untouched.
 */
using log4net;
using swiss.norrivio.swissqrcodereader.Commands;
using swiss.norrivio.swissqrcodereader.Dtos;
using swiss.norrivio.swissqrcodereader.Resources;
using swiss.norrivio.swissqrcodereader.Services;
using System;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;

namespace swiss.norrivio.swissqrcodereader.ViewModels
{
    public class RegistrierungViewModel : WindowViewModelBase
    {
        private static readonly ILog _logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// May be null; it runs after the key file is written and the window has been told to
        /// close.
        /// </summary>
        private readonly Action _erfolgreichRegistriertAction;
        private readonly RegistrierungsFileService _registrierungsFileService = new();
        private string _fehlermeldung;
        private RelayCommand _registrierenCommand;

        public RegistrierungViewModel(string meldung, Action erfolgreichRegistriertAction)
        {
            Meldung = meldung;
            _erfolgreichRegistriertAction = erfolgreichRegistriertAction;
        }

        public string Meldung { get; }
        /// <summary>
        /// These three are set by the view's bindings and are sent with the values they hold when
        /// Registrieren runs.
        /// </summary>
        public string KeyString { get; set; }
        public string Name { get; set; }
        public string Firma { get; set; }

        /// <summary>
        /// Raises PropertyChanged so a rejection message appears while the window stays open.
        /// </summary>
        public string Fehlermeldung
        {
            get => _fehlermeldung;
            set
            {
                _fehlermeldung = value;
                OnPropertyChanged(nameof(Fehlermeldung));
            }
        }

        public RelayCommand RegistrierenCommand
        {
            get
            {
                if (_registrierenCommand == null)
                    _registrierenCommand = new RelayCommand(param => Registrieren());
                return _registrierenCommand;
            }
        }

        public async Task Registrieren()
        {
            try
            {
                using HttpClient client = new HttpClient();
                // After five seconds the request fails and the "unreachable" message is shown.
                client.Timeout = TimeSpan.FromMilliseconds(5000);
                var response = await client.PostAsJsonAsync(Konstanten.RegistrierungApiAdresse,
                    new ProduktKeyDto { KeyString = KeyString, Name = Name, Firma = Firma });
                if (!response.IsSuccessStatusCode)
                {
                    var strBody = await response.Content.ReadAsStringAsync();
                    // A 400 with body "Produktkey nicht gefunden." shows exactly that text, while
                    // a 400 with an empty body shows the generic message.
                    Fehlermeldung = string.IsNullOrWhiteSpace(strBody) ? "Die Registrierung ist fehlgeschlagen." : strBody;
                    return;
                }
            }
            catch (Exception e)
            {
                _logger.Error("Registrierung konnte nicht durchgeführt werden", e);
                Fehlermeldung = "Die Registrierung konnte nicht erreicht werden.";
                return;
            }

            // Erstellt records the local registration time, and Blockiert starts false.
            _registrierungsFileService.SchreibeRegistrierungsDetails(new RegistrierungsDetails
            {
                KeyValue = KeyString,
                Name = Name,
                Firma = Firma,
                Erstellt = DateTime.Now,
                Blockiert = false
            });
            // Set before the callback, so the window is asked to close first.
            Close = true;
            _erfolgreichRegistriertAction?.Invoke();
        }
    }
}
