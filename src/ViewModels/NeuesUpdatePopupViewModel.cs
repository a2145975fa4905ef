/*
 * Moves the update popup through a one-way sequence: VorDownload, then WaehrendDownload while
 * Herunterladen fetches the installer into UpdateOrdner, ending in NachDownload or Fehler. Each
 * Status change re-raises StatusText and both commands' CanExecuteChanged. As a result,
 * downloading is possible only before the download and installing only after it has succeeded.
 * Installieren starts the saved file and ends the process.
 */
using log4net;
using swiss.norrivio.swissqrcodereader.Commands;
using swiss.norrivio.swissqrcodereader.Resources;
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;

namespace swiss.norrivio.swissqrcodereader.ViewModels
{
    public class NeuesUpdatePopupViewModel : WindowViewModelBase
    {
        private static readonly ILog _logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private readonly string _dateiName;
        private UpdatePopupStatus _status = UpdatePopupStatus.VorDownload;
        private string _fehlermeldung;
        private RelayCommand _herunterladenCommand;
        private RelayCommand _installierenCommand;

        public NeuesUpdatePopupViewModel(string dateiName)
        {
            _dateiName = dateiName;
        }

        /// <summary>
        /// The file keeps the server's name inside UpdateOrdner. That folder must already exist, or
        /// the write throws and the popup ends in Fehler.
        /// </summary>
        private string Dateipfad => Path.Combine(Konstanten.UpdateOrdner, _dateiName);

        public UpdatePopupStatus Status
        {
            get => _status;
            set
            {
                _status = value;
                OnPropertyChanged(nameof(Status));
                OnPropertyChanged(nameof(StatusText));
                // The getters create the commands on first use, so this also works before the view
                // has bound them.
                HerunterladenCommand.RaiseCanExecuteChanged();
                InstallierenCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// The default arm covers Fehler and appends the message Herunterladen stored.
        /// </summary>
        public string StatusText => Status switch
        {
            UpdatePopupStatus.VorDownload => "Eine neue Version ist verfügbar.",
            UpdatePopupStatus.WaehrendDownload => "Die neue Version wird heruntergeladen ...",
            UpdatePopupStatus.NachDownload => "Die neue Version wurde heruntergeladen und kann installiert werden.",
            _ => "Die neue Version konnte nicht heruntergeladen werden: " + _fehlermeldung
        };

        public RelayCommand HerunterladenCommand
        {
            get
            {
                // The predicate reads Status, which is why the setter raises CanExecuteChanged.
                // The Task from Herunterladen isn't awaited here; Herunterladen catches its own
                // exceptions.
                if (_herunterladenCommand == null)
                    _herunterladenCommand = new RelayCommand(
                        param => Herunterladen(),
                        param => Status == UpdatePopupStatus.VorDownload);
                return _herunterladenCommand;
            }
        }

        public RelayCommand InstallierenCommand
        {
            get
            {
                if (_installierenCommand == null)
                    _installierenCommand = new RelayCommand(
                        param => Installieren(),
                        param => Status == UpdatePopupStatus.NachDownload);
                return _installierenCommand;
            }
        }

        public async Task Herunterladen()
        {
            // Set before the request, so the download button disables at once and a second click
            // cannot start another download.
            Status = UpdatePopupStatus.WaehrendDownload;
            try
            {
                using HttpClient client = new HttpClient();
                var response = await client.GetAsync(Konstanten.UpdateDownloadAdresse + _dateiName);
                // A 404 or other error status throws here and ends in Fehler, as for a file the
                // server doesn't have.
                response.EnsureSuccessStatusCode();
                // The whole installer is held in memory before it is written.
                await File.WriteAllBytesAsync(Dateipfad, await response.Content.ReadAsByteArrayAsync());
                Status = UpdatePopupStatus.NachDownload;
            }
            catch (Exception e)
            {
                _logger.Error("Update konnte nicht heruntergeladen werden", e);
                // Stored before Status is set, because the setter raises StatusText and the view
                // reads the message at that moment.
                _fehlermeldung = e.Message;
                Status = UpdatePopupStatus.Fehler;
            }
        }

        private void Installieren()
        {
            Process.Start(new ProcessStartInfo { FileName = Dateipfad, UseShellExecute = true });
            // Ends the application right after starting the installer, without waiting for it.
            Environment.Exit(0);
        }
    }
}
