/*
 * Runs an import dialog where the user pairs saved devices with discovered target devices, and
 * each pair is held as an ImportConnection in Matchings. A submitted drag adds a connection in
 * ConnectionEstablished, and Remove or ClearMatches take connections away. Each of these changes
 * calls UpdateCounters to refresh the counts. Apply and Finish are both gated by CanApplyCommand
 * and close the dialog, but only Apply sets each connection's reference status first. Usage is
 * reported both to the shared analytics service and to the per-dialog import analytics object.
 */
#region USINGS

using System;
using System.Collections.Concurrent;
using System.Collections.Immutable;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Communication;
using Model;
using Model.Analytics;
using Model.Controller;
using ViewModels.CommandArgs;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.Import;

#endregion

namespace ViewModels.DialogsAndWindows
{
    public partial class ImportDialogViewModel : ObservableObject, IImportDialogViewModel, IDisposable
    {
        [ObservableProperty]
        private bool _isDragging;

        /// <summary>
        /// Changing this count raises change notification for CanApply and re-queries
        /// ApplyCommand's CanExecute, so bound controls update without extra code.
        /// </summary>
        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(CanApply))]
        [NotifyCanExecuteChangedFor(nameof(ApplyCommand))]
        private int _currentMatchesCount;

        [ObservableProperty]
        private int _maxMatchesCount;

        [ObservableProperty]
        private bool _hasAllMatches;

        /// <summary>
        /// Like the match count, a change here refreshes CanApply and ApplyCommand's enabled state.
        /// </summary>
        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(CanApply))]
        [NotifyCanExecuteChangedFor(nameof(ApplyCommand))]
        private int _issuesCount;

        [ObservableProperty]
        private TargetDevice? _dragOverDevice;

        /// <summary>
        /// Every service is read from the application context. Origins start empty, while targets
        /// are taken from the discovery data source's device collection.
        /// </summary>
        public ImportDialogViewModel(
            IApplicationContext applicationContext
        )
        {
            IsDragging = false;
            _dialogTitle = Strings.Import.Title;

            _serverLogger = applicationContext.Logger;
            _analyticsService = applicationContext.Analytics;
            _dialogService = applicationContext.DialogService;
            _ideDebugRecorder = applicationContext.IdeDebugRecorder;
            _settingsDataBinder = applicationContext.SettingsDataBinder;
            _deviceDiscoverySource = applicationContext.DeviceDiscoveryDataSource;
            _interfaceSelectionDialogFactory = applicationContext.InterfaceSelectionDialogFactory;

            _originItems = new ObservableCollection<SavedDevice>();
            _targetItems = applicationContext.DeviceDiscoveryDataSource.Devices.SourceCollection;

            Matchings = new ObservableCollection<ImportConnection>();
            Projects = new ObservableCollection<NavigliProjectFile>();
        }

        public string DialogTitle => _dialogTitle;

        public ObservableCollection<SavedDevice> Origins => _originItems;

        public ObservableCollection<ImportConnection> Matchings { get; }

        public ObservableCollection<NavigliProjectFile> Projects { get; }

        [RelayCommand(CanExecute = nameof(CanApplyCommand))]
        private void Apply(object? _)
        {
            // The warning is shown once, when the user applies while any mapping has issues.
            var hadIssues = Matchings.Any(device => device.IssuesCount > 0);
            var issuesCount = Matchings.Sum(device => device.IssuesCount);
            if (hadIssues && issuesCount > 0)
            {
                _dialogService.ShowWarning(Strings.Import.WarningTitle, Strings.Import.WarningText);
            }

            foreach (var mapping in Matchings)
            {
                var device = mapping.TargetItem;
                // A mapping is marked Match when the device id differs from its model's controller
                // id, or when the device's project lists the saved config file name. A null
                // project counts as not listing it.
                if (device.DeviceId != device.Model.ControllerId ||
                    (device.Project?.Project.Files.Any(file => file == mapping.SavedItem.ConfigFileName) ?? false))
                {
                    mapping.MatchReferenceStatus = MatchStatusEnum.Match;
                    continue;
                }

                // Splits the slash-separated remote path and rejoins it with the platform
                // separator, so "a/b.cfg" becomes "a\b.cfg" on Windows and can be compared with
                // the saved file name. A null remote path yields null.
                var localPath = device.Model.RemoteFilePath == null ? null :
                        Path.Combine(device.Model.RemoteFilePath.Split('/'));

                // The comparison ignores case. A null localPath compared with a non-null name is
                // nonzero, so that mapping falls through to NoMatch.
                if (string.Compare(localPath, mapping.SavedItem.ConfigFileName, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    mapping.MatchReferenceStatus = MatchStatusEnum.Match;
                    continue;
                }

                mapping.MatchReferenceStatus = MatchStatusEnum.NoMatch;
            }

            // The dialog is closed only after every mapping's status has been set.
            CloseDialog(string.Empty);
        }

        /// <summary>
        /// The result depends only on HasSameMatchesMultiple, not on the issue count; the issues
        /// warning is shown by Apply, so a command state refresh shows no dialog.
        /// </summary>
        private bool CanApplyCommand(object? _)
        {
            return !HasSameMatchesMultiple;
        }

        [RelayCommand]
        private async Task ShowInterfaceSelectionDialog(object? _)
        {
            await _dialogService.ShowInterfaceSelectionDialogAsync(_interfaceSelectionDialogFactory);
        }

        private void ClearMatchesCore()
        {
            Matchings.Clear();
            UpdateCounters();
        }

        [RelayCommand]
        private void ConnectionEstablished(ImportConnectionEstablishedCommandArgs args)
        {
            // Anything other than a submitted drag of a SavedDevice onto a TargetDevice only ends
            // the drag state and adds no connection.
            if (args.ActionType != NavigliMapInputActionType.DragSubmitted ||
                args.TargetItem is not TargetDevice targetDevice ||
                args.SourceItem is not SavedDevice savedDevice)
            {
                IsDragging = false;
                return;
            }

            _importAnalytics.ClickAddConnectionCount++;
            Matchings.Add(new ImportConnection(savedDevice, targetDevice));

            // A relaxed drag is reported as its own strategy, and every other strategy counts as
            // plain drag and drop.
            var matchStrategy = args.DraggingStrategy == NavigliMapDraggingStrategy.Relaxed
                ? ImportDialogDeviceMatchStrategy.DragAndDropRelaxed
                : ImportDialogDeviceMatchStrategy.DragAndDrop;
            _analyticsService.ReportImportCreatedMatchStrategy(matchStrategy);

            UpdateCounters();
            IsDragging = false;
        }

        [RelayCommand]
        private void Browse(object? _)
        {
            // A file is loaded only when the browser returns true with exactly one path.
            // Cancelling or picking several files changes nothing.
            if (_dialogService.ShowFileBrowser(Strings.Usb.BrowseDialog.Filter, out var paths, _windowTitle) &&
                paths.Length == 1)
            {
                NavigliContext.Load(paths[0], false);

                _importAnalytics.ConnectionsUsed = true;
                _analyticsService.ReportImportUsedConnections();
            }
        }

        [RelayCommand]
        private void Cancel()
        {
            _analyticsService.ReportImportCanceled();

            _dialogService.CloseDialog();
        }

        [RelayCommand(CanExecute = nameof(CanApplyCommand))]
        private void Finish(object? _)
        {
            // Unlike Apply, Finish reports the configuration change but leaves the connections'
            // match statuses untouched.
            _importAnalytics.ReportChangedConfiguration();

            CloseDialog(string.Empty);
        }

        [RelayCommand]
        private void ClearMatches()
        {
            // The clear is recorded in analytics even when Matchings is already empty.
            _importAnalytics.ClearConnectionsUsed = true;
            ClearMatchesCore();
        }

        [RelayCommand]
        public async Task Identify(TargetDevice targetDevice)
        {
            // The identification dialog is shown only after this analytics call completes.
            await _analyticsService.HoldOne();

            await _dialogService.ShowIdentificationDialog(targetDevice);
        }

        [RelayCommand]
        private void Remove(TargetDevice? device)
        {
            // A null device from the command parameter is ignored, so no analytics are recorded.
            if (device is null)
            {
                return;
            }

            // Matching is by device id, so every connection to that device is removed at once, not
            // just one.
            Matchings.RemoveWhere(item => item.TargetItem.DeviceId == device.DeviceId);
            _importAnalytics.ClearConnectionsUsed = true;
            UpdateCounters();
        }
    }
}
