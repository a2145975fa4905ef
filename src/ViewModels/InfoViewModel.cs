/*
 * Backs the info dialog, which shows the remaining trial time derived from the passed registration
 * details, the installed version, and an update command. The update command is enabled only when a
 * version reported by the service differs from the installed one. The creator supplies the success
 * callback, the update action and the last known version response. OnLoaded fetches a fresh
 * response and re-evaluates the update command whenever it changed.
 */
using swiss.norrivio.swissqrcodereader.Commands;
using swiss.norrivio.swissqrcodereader.Dtos;
using swiss.norrivio.swissqrcodereader.Managers;
using swiss.norrivio.swissqrcodereader.Resources;
using swiss.norrivio.swissqrcodereader.Views;
using System;
using System.Diagnostics;
using System.Windows.Forms;
using swiss.norrivio.swissqrcodereader.Services;

namespace swiss.norrivio.swissqrcodereader.ViewModels
{
    public class InfoViewModel : WindowViewModelBase
    {
        public bool IstTrialVersion { get; init; }

        private RegistrierungsDetails _regDetails;
        private TimeSpan _trialVerbleibendeZeit;
        private VersionResponse _versionResponse;
        private RelayCommand _updateCommand;
        private Action _erfolgreichRegistriertAction;
        private readonly Service _service = new();
        private RelayCommand _registrierenCommand;

        /// <summary>
        /// A negative span means the trial has expired. Otherwise the text depends on the whole
        /// units: 3 days gives "3 Tage", 1 day 5 hours gives "1 Tag", 0 days 7 hours gives "7
        /// Stunden", and 1 hour 59 minutes gives "weniger als 2 Stunden" because Hours is 1, which
        /// is not greater than 1.
        /// </summary>
        public string VerbleibendeZeitString
        {
            get
            {
                if (_trialVerbleibendeZeit.Ticks < 0)
                {
                    return "Testphase abgelaufen.";
                }
                else if (_trialVerbleibendeZeit.Days > 1)
                {
                    return $"{_trialVerbleibendeZeit.Days} Tage";
                }
                else if (_trialVerbleibendeZeit.Days == 1)
                {
                    return "1 Tag";
                }
                else if (_trialVerbleibendeZeit.Hours > 1)
                {
                    return $"{_trialVerbleibendeZeit.Hours} Stunden";
                }
                else
                {
                    return "weniger als 2 Stunden";
                }
            }
        }

        public string VersionInstalliertString => Application.ProductVersion.Trim();

        public Action<string> UpdateAction { get; init; }

        /// <summary>
        /// The can-execute check guards against a null response before the execute lambda reads
        /// DateiName. Both version strings are trimmed before comparing.
        /// </summary>
        public RelayCommand UpdateCommand
        {
            get
            {
                if (_updateCommand == null)
                    _updateCommand = new RelayCommand(
                        _ => UpdateAction.Invoke(_versionResponse.DateiName),
                        _ => _versionResponse != null && _versionResponse.VersionsNummer.Trim() != Application.ProductVersion.Trim());
                return _updateCommand;
            }
        }
        
        public RelayCommand RegistrierenCommand
        {
            get
            {
                if (_registrierenCommand == null)
                    _registrierenCommand = new RelayCommand(param => StarteRegistrierung());
                return _registrierenCommand;
            }
        }

        /// <summary>
        /// The remaining trial time is the creation date plus TestVersionTage days, minus now. With
        /// 30 days and a record created 10 days ago, that gives about 20 days. The trial flag
        /// checks for a null key only.
        /// </summary>
        public InfoViewModel(RegistrierungsDetails regDetails, Action erfolgreichRegistriertAction, Action<string> updateAction,
            VersionResponse versionResponse)
        {
            _regDetails = regDetails;
            UpdateAction = updateAction;
            _versionResponse = versionResponse;
            _erfolgreichRegistriertAction = erfolgreichRegistriertAction;
            IstTrialVersion = RegDetails.KeyValue == null;
            _trialVerbleibendeZeit = RegDetails.Erstellt - DateTime.Now.AddDays(-Konstanten.TestVersionTage);
        }

        /// <summary>
        /// Opens the registration dialog modally and forwards the success callback supplied by the
        /// creator.
        /// </summary>
        private void StarteRegistrierung()
        {
            var regView = new RegistrierungView("Ihre Testversion ist nicht mehr lange gültig.", _erfolgreichRegistriertAction);
            regView.ShowDialog();
        }

        public RegistrierungsDetails RegDetails
        {
            get => _regDetails;
            set
            {
                _regDetails = value;
                OnPropertyChanged(nameof(RegDetails));
            }
        }

        /// <summary>
        /// UseShellExecute lets the operating system open the URI with its default handler. The
        /// returned process handle is disposed straight away, without waiting for it.
        /// </summary>
        public void OeffneHyperlink(string uri)
        {
            var processStartInfo = new ProcessStartInfo() {FileName = uri, UseShellExecute = true};
            using var prozess = Process.Start(processStartInfo);
        }

        /// <summary>
        /// A response is treated as changed if either the version number or the file name differs.
        /// If the fetch returns null while an older response was stored, that also counts as a
        /// change, so the stored response becomes null and the update command turns off.
        /// </summary>
        public async void OnLoaded()
        {
            var newVersionResponse = await _service.GetVersionResponse();
            if (newVersionResponse?.VersionsNummer != _versionResponse?.VersionsNummer || newVersionResponse?.DateiName != _versionResponse?.DateiName)
            {
                _versionResponse = newVersionResponse;
                this.UpdateCommand.RaiseCanExecuteChanged();
            }
        }
    }
}
