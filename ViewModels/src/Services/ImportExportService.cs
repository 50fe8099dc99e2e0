/*
 * Lets the user pick a network-state file and then export to it, import it, move a temporary file
 * onto it, or load it offline. Each public method first shows an open or save picker limited to
 * the nav extension and stops early if the picker returns null. Failures are shown as an
 * operation-failed dialog owned by the window named by parentWindowTag. Export and move both
 * report the number of online devices to analytics, but only export notifies change tracking.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Communication.Exceptions;
using Model.Analytics;
using Model.Controller;
using NLog;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.Services.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;

namespace ViewModels.Services
{
    public class ImportExportService : IImportExportService
    {
        private readonly Logger _logger;
        private readonly IDevicesService _devicesService;
        private readonly ILocalizationService _localizationService;
        private readonly IFilePickerDialogService _filePickerDialogService;
        private readonly IImportDialogService _importDialogService;
        private readonly ILoadOfflineNetworkStateDialogService _loadOfflineNetworkStateDialogService;
        private readonly INavigliDialogService _navigliDialogService;
        private readonly IExportingProgressDialogService _exportingProgressDialogService;
        private readonly IAnalyticsService _analyticsService;
        private readonly IControllerService _controllerService;
        private readonly IChangeTrackingService _changeTrackingService;

        public ImportExportService(IDevicesService devicesService, ILocalizationService localizationService, IFilePickerDialogService filePickerDialogService,
            IImportDialogService importDialogService, ILoadOfflineNetworkStateDialogService loadOfflineNetworkStateDialogService,
            INavigliDialogService navigliDialogService, IExportingProgressDialogService exportingProgressDialogService,
            IAnalyticsService analyticsService, IControllerService controllerService, IChangeTrackingService changeTrackingService)
        {
            // The logger is taken from NLog for this class rather than injected like the other
            // dependencies.
            _logger = LogManager.GetCurrentClassLogger();
            _devicesService = devicesService;
            _localizationService = localizationService;
            _filePickerDialogService = filePickerDialogService;
            _importDialogService = importDialogService;
            _loadOfflineNetworkStateDialogService = loadOfflineNetworkStateDialogService;
            _navigliDialogService = navigliDialogService;
            _exportingProgressDialogService = exportingProgressDialogService;
            _analyticsService = analyticsService;
            _controllerService = controllerService;
            _changeTrackingService = changeTrackingService;
        }

        /// <summary>
        /// isOnline only reaches the analytics report. Returns the chosen Uri on success, or null
        /// if the picker returned null or a CommunicationException was handled; any other exception
        /// propagates to the caller.
        /// </summary>
        public async Task<Uri?> ExportWithFilePicker(bool isOnline, string? parentWindowTag = null)
        {
            var fileDestination = await _filePickerDialogService.ShowSaveDialog(CreateImportExtensions(), null, parentWindowTag);

            if (fileDestination is null)
                return null;

            // AbsolutePath keeps percent escapes, so a folder named "My Files" would appear as
            // "My%20Files". Unescaping turns it back into a file-system path before writing.
            var fileDestinationPath = Uri.UnescapeDataString(fileDestination.AbsolutePath);

            try
            {
                using var cancellationTokenSource = new CancellationTokenSource();

                // The export runs on the thread pool so the awaiting caller is not blocked.
                // Nothing here cancels the token source, and it is disposed when the try block
                // exits.
                await Task.Run(() => _controllerService.ExportNetworkState(fileDestinationPath, false, cancellationTokenSource.Token), cancellationTokenSource.Token);

                // Analytics and change tracking are reached only after the export finishes without
                // throwing, so a failed export leaves changes marked as unsaved.
                _analyticsService.ReportExport(_devicesService.GetDevices(DevicesFilter.AllOnlineDevices).Count, isOnline);
                _changeTrackingService.NotifySaveChanges();

                return fileDestination;
            }
            catch (CommunicationException commEx)
            {
                _logger.Error(commEx);

                // The exception is logged above and then shown to the user; the method falls
                // through to return null.
                await _navigliDialogService.ShowDialog(x => x.UseOperationFailedDialogTemplate(commEx, false).Build(), parentWindowTag);

                return null;
            }
        }

        /// <summary>
        /// All import work happens inside the import dialog. Only CommunicationException is caught,
        /// and unlike in the export path it is not logged.
        /// </summary>
        public async Task ImportWithFilePicker(string? parentWindowTag = null)
        {
            var sourceFile = await _filePickerDialogService.ShowOpenDialog(CreateImportExtensions(), parentWindowTag);

            if (sourceFile is null)
                return;

            try
            {
                await _importDialogService.ShowDialog(sourceFile);
            }
            catch (CommunicationException ex)
            {
                await _navigliDialogService.ShowDialog(x => x.UseOperationFailedDialogTemplate(ex, false).Build(), parentWindowTag);
            }
        }

        /// <summary>
        /// Returns the destination Uri on success or null on failure; the path is unescaped the
        /// same way as in the export.
        /// </summary>
        public async Task<Uri?> CopyTempFileWithFilePicker(string sourceFilePath, string? parentWindowTag = null)
        {
            var fileDestination = await _filePickerDialogService.ShowSaveDialog(CreateImportExtensions(), null, parentWindowTag);

            if (fileDestination is null)
                return null;

            var fileDestinationPath = Uri.UnescapeDataString(fileDestination.AbsolutePath);

            try
            {
                // The source is moved, not copied, so it no longer exists at sourceFilePath
                // afterwards. The overwrite flag replaces an existing destination file.
                File.Move(sourceFilePath, fileDestinationPath, true);

                // This path always reports the export as not online, whatever the device state.
                _analyticsService.ReportExport(_devicesService.GetDevices(DevicesFilter.AllOnlineDevices).Count, false);

                return fileDestination;
            }
            catch (Exception ex)
            {
                _logger.Error(ex);

                await _navigliDialogService.ShowDialog(x => x.UseOperationFailedDialogTemplate(ex, false).Build(), parentWindowTag);

                return null;
            }
        }

        /// <summary>
        /// Mirrors ImportWithFilePicker but hands the file to the offline-load dialog, with the
        /// same unlogged handling of CommunicationException.
        /// </summary>
        public async Task LoadOfflineWithFilePicker(string? parentWindowTag = null)
        {
            var sourceFile = await _filePickerDialogService.ShowOpenDialog(CreateImportExtensions(), parentWindowTag);

            if (sourceFile is null)
                return;

            try
            {
                await _loadOfflineNetworkStateDialogService.ShowDialog(sourceFile);
            }
            catch (CommunicationException ex)
            {
                await _navigliDialogService.ShowDialog(x => x.UseOperationFailedDialogTemplate(ex, false).Build(), parentWindowTag);
            }
        }

        /// <summary>
        /// Network states are saved to and loaded from .nav files.
        /// </summary>
        private static string[] CreateImportExtensions() => ["nav"];
    }
}
