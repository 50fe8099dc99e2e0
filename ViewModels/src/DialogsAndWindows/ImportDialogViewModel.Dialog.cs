/*
 * Runs one import session. SetData resets the session state, lists the file's saved devices and
 * the present online Milan devices, subscribes to changes in that online set and then
 * auto-matches. Each line between a saved and a present device is an ImportConnection in
 * Matchings, and every removal goes through RemoveConnection. Each command that changes the lines
 * ends in UpdateCounters, which refreshes the counts that enable Apply. Apply reports analytics
 * and then calls ImportForRegisteredDeviceAsync, while online-set changes are applied through the
 * UI dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Model;
using Model.Analytics;
using Model.Controller;
using Model.Import;
using Model.SamplingRate;
using ViewModels.CommandArgs;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.Import;
using ViewModels.NetworkInterface;
using ViewModels.Services.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;

namespace ViewModels.DialogsAndWindows;

/// <summary>
/// The import dialog's state, constructor and commands over this program's model: the saved
/// devices of the file, the present online Milan devices, the lines matching them (auto-match, a
/// line drawn by the user, remove, clear) and apply, which loads the file onto the matched devices
/// (the other pieces of this class hold the auto-match sets, the apply call and Dispose).
/// </summary>
public partial class ImportDialogViewModel : ObservableObject, IImportDialogViewModel, IDisposable
{
    private readonly IImportDialogService _dialogService;
    private readonly IDevicesService _devicesService;
    private readonly IDispatcherService _dispatcherService;
    private readonly INavigliDialogService _navigliDialogService;
    private readonly ISamplingRateService _samplingRateService;
    private readonly IAnalyticsService _analyticsService;
    private readonly IControllerService _controllerService;
    private readonly INetworkInterfaceStatusViewModel _networkInterfaceStatusViewModel;

    /// <summary>
    /// Replaced on every SetData call; the old instance is unsubscribed and disposed first, so only
    /// the current one feeds OnOnlineMilanDevicesChanged.
    /// </summary>
    private IFilteredDevicesService? _onlineMilanDevicesService;
    private DeviceImportData? _deviceImportData;
    /// <summary>
    /// Overwritten by each auto-match run, so Apply reports the counts of the latest run, not a sum
    /// over runs.
    /// </summary>
    private ImportAutoMatchAnalyticsData _lastAutoMatch = new();
    private ImportAnalytics _importAnalytics = new();
    /// <summary>
    /// These flags and the counter are reset by SetData and are only read when Apply reports
    /// analytics.
    /// </summary>
    private bool _automatchUsed;
    private bool _clearAllMatchesUsed;
    private int _addConnectionCount;

    /// <summary>
    /// Changing it re-evaluates CanApply and ApplyCommand's CanExecute, so Apply is disabled while
    /// it runs.
    /// </summary>
    [NotifyPropertyChangedFor(nameof(CanApply))]
    [NotifyCanExecuteChangedFor(nameof(ApplyCommand))]
    [ObservableProperty]
    private bool _isPendingOperation;

    [NotifyPropertyChangedFor(nameof(CanApply))]
    [NotifyCanExecuteChangedFor(nameof(ApplyCommand))]
    [ObservableProperty]
    private int _currentMatchesCount;

    /// <summary>
    /// The smaller of the saved and present counts, because each line pairs one of each.
    /// </summary>
    [ObservableProperty]
    private int _maxMatchesCount;

    /// <summary>
    /// True when every saved device has a line; with no saved devices and no lines it is also true
    /// (0 == 0).
    /// </summary>
    [ObservableProperty]
    private bool _hasAllMatches;

    [ObservableProperty]
    private bool _isApplied;

    /// <summary>
    /// Saved and present devices in error, and matched saved devices whose pair differs.
    /// </summary>
    [NotifyPropertyChangedFor(nameof(HasNoIssues))]
    [ObservableProperty]
    private int _issuesCount;

    public bool HasNoIssues => IssuesCount == 0;

    public ImportDialogViewModel(IImportDialogService dialogService, IDevicesService devicesService, IDispatcherService dispatcherService, INavigliDialogService navigliDialogService,
        ISamplingRateService samplingRateService, IAnalyticsService analyticsService, IControllerService controllerService,
        INetworkInterfaceStatusViewModel networkInterfaceStatusViewModel)
    {
        _dialogService = dialogService;
        _devicesService = devicesService;
        _dispatcherService = dispatcherService;
        _navigliDialogService = navigliDialogService;
        _samplingRateService = samplingRateService;
        _analyticsService = analyticsService;
        _controllerService = controllerService;
        _networkInterfaceStatusViewModel = networkInterfaceStatusViewModel;
    }

    public ObservableCollection<SavedDevice> OriginItems { get; } = new();

    public ObservableCollection<TargetDevice> TargetItems { get; } = new();

    /// <summary>
    /// The commands keep one line per saved device and per present device: drawing removes
    /// conflicting lines, and auto-match takes only devices that are still free.
    /// </summary>
    public ObservableCollection<ImportConnection> Matchings { get; } = new();

    /// <summary>
    /// Apply needs at least one line and no pending operation.
    /// </summary>
    public bool CanApply => !IsPendingOperation && CurrentMatchesCount > 0;

    /// <summary>
    /// Lists the file's saved devices and the present online Milan devices, then matches them
    /// automatically as far as the rules allow.
    /// </summary>
    public async Task SetData(DeviceImportData data)
    {
        // The handler is detached before the field is replaced; otherwise the old service could
        // keep editing this dialog's lists.
        Unsubscribe();
        _onlineMilanDevicesService?.Dispose();
        _deviceImportData = data;
        _importAnalytics = new ImportAnalytics();
        _automatchUsed = _clearAllMatchesUsed = false;
        _addConnectionCount = 0;
        IsApplied = false;
        // Old lines are disconnected while their devices are still listed, before both lists are
        // cleared.
        ClearMatchesCore();
        OriginItems.Clear();
        TargetItems.Clear();
        foreach (var preload in data.Devices)
            OriginItems.Add(new SavedDevice(preload));
        _onlineMilanDevicesService = _devicesService.CreateFilteredDevicesService(DevicesFilter.OnlineMilan);
        foreach (var device in _onlineMilanDevicesService.GetDevices())
            TargetItems.Add(new TargetDevice(device));
        _onlineMilanDevicesService.DeviceCollectionChanged += OnOnlineMilanDevicesChanged;
        // Counted before any live change arrives, so it records the present devices at load time.
        _importAnalytics.TargetDevicesCount = TargetItems.Count;

        await AutoMatchCore();
    }

    [RelayCommand]
    private async Task AutoMatch()
    {
        _automatchUsed = true;
        await AutoMatchCore();
    }

    /// <summary>
    /// Matches the saved devices not matched yet: first to the present device with the same entity
    /// id, then, where a model has one saved and one present device left, by entity model id, then
    /// to a present device with the same capabilities.
    /// </summary>
    private Task AutoMatchCore()
    {
        // A re-run keeps existing lines and only fills the gaps: saved devices already matched and
        // targets already in a line are left out.
        var savedDevices = OriginItems.Where(device => !device.IsMatchedToAnyDevice).ToList();
        var targets = TargetItems.Where(device => Matchings.All(connection => connection.TargetDevice != device)).ToList();
        var data = new AutoMatchData(savedDevices.GroupBy(device => device.EntityModelId).ToList(),
            targets.GroupBy(device => device.EntityModelId).ToList());
        var analytics = new ImportAutoMatchAnalyticsData { SavedPresetCount = OriginItems.Count };
        var pairs = new List<(SavedDevice Saved, TargetDevice Target)>();
        // AddMatch can refuse a pair; accepted pairs are collected and only turned into lines
        // after all three passes.
        bool Match(SavedDevice savedDevice, TargetDevice target)
        {
            if (!data.AddMatch(savedDevice, target))
                return false;
            pairs.Add((savedDevice, target));
            return true;
        }

        foreach (var savedDevice in savedDevices)
        {
            // First pass: a saved device goes to the present device whose Id equals its own.
            var target = targets.FirstOrDefault(device => device.Id.Equals(savedDevice.Id));
            if (target is not null && Match(savedDevice, target))
                analytics.MatchesByEntityId++;
        }

        // Second pass, per model. For example, saved A and B of model M with A already matched,
        // and present X and Y of M with X taken, leave [B] and [Y], so B–Y is matched. Two or more
        // free devices on either side are ambiguous and skipped.
        foreach (var savedGroup in data.SavedDevicesByModel)
        {
            var saved = savedGroup.Where(device => !data.MatchedSavedDevices.Contains(device)).ToList();
            // Null when no present device has this model; the pattern below then fails and nothing
            // is matched.
            var present = data.TargetDevicesByModel.FirstOrDefault(group => group.Key == savedGroup.Key)?
                .Where(device => !data.MatchedTargetDevices.Contains(device)).ToList();
            if (saved.Count == 1 && present is { Count: 1 } && Match(saved[0], present[0]))
                analytics.MatchesByEntityModelId++;
        }

        // Third pass: saved devices are taken in list order, each getting the first free target
        // with the same capabilities, so earlier ones choose first.
        foreach (var savedDevice in savedDevices.Where(device => !data.MatchedSavedDevices.Contains(device)))
        {
            var target = targets.FirstOrDefault(device => !data.MatchedTargetDevices.Contains(device) && savedDevice.HasSameCapabilities(device));
            if (target is not null && Match(savedDevice, target))
                analytics.MatchesByCapabilities++;
        }

        foreach (var (savedDevice, target) in pairs)
            Matchings.Add(new ImportConnection(savedDevice, target));

        // Counts pairs whose target has a device that is not virtual; a pair with no Device counts
        // as not physical.
        analytics.MatchesFoundForPhysicalDevicesCount = pairs.Count(pair => !(pair.Target.Device?.IsVirtual ?? true));
        _lastAutoMatch = analytics;
        UpdateCounters();
        return Task.CompletedTask;
    }

    /// <summary>
    /// A line drawn from a saved device to a present one: it replaces the lines that either of the
    /// two had.
    /// </summary>
    [RelayCommand]
    private void ConnectionEstablished(ImportConnectionEstablishedCommandArgs args)
    {
        // Only a finished drag from a saved device onto a present device makes a line; every other
        // input is ignored.
        if (args.ActionType != NavigliMapInputActionType.DragSubmitted ||
            args.SourceItem is not SavedDevice savedDevice ||
            args.TargetItem is not TargetDevice targetDevice)
        {
            return;
        }

        // For example, if S had a line to T1 and S2 had a line to T2, drawing S→T2 removes both
        // before adding S–T2. The copy is needed because RemoveConnection changes Matchings.
        foreach (var connection in Matchings.Where(item => item.SavedDevice == savedDevice || item.TargetDevice == targetDevice).ToList())
            RemoveConnection(connection);
        Matchings.Add(new ImportConnection(savedDevice, targetDevice));
        _addConnectionCount++;
        // Relaxed maps to ClickAndRelease, Pressed to ClickAndHold, and every other strategy to
        // DragDrop.
        _analyticsService.ReportImportCreatedMatchStrategy(args.DraggingStrategy switch
        {
            NavigliMapDraggingStrategy.Relaxed => ImportDialogDeviceMatchStrategy.ClickAndRelease,
            NavigliMapDraggingStrategy.Pressed => ImportDialogDeviceMatchStrategy.ClickAndHold,
            _ => ImportDialogDeviceMatchStrategy.DragDrop
        });
        UpdateCounters();
    }

    [RelayCommand]
    private void Remove(TargetDevice? targetDevice)
    {
        var connection = Matchings.FirstOrDefault(item => item.TargetDevice == targetDevice);
        // A device without a line leaves everything as it is and is not counted.
        if (connection is null)
            return;
        RemoveConnection(connection);
        _importAnalytics.ClickRemoveConnectionCount++;
        UpdateCounters();
    }

    [RelayCommand]
    private void ClearMatches()
    {
        // Lines cannot be cleared while Apply runs.
        if (IsPendingOperation)
            return;
        _clearAllMatchesUsed = true;
        // Unlike Remove, clearing adds nothing to the removal count.
        ClearMatchesCore();
    }

    [RelayCommand]
    private async Task Identify(TargetDevice? targetDevice)
    {
        if (targetDevice?.Device is not { } device)
            return;
        await device.Identify();
        _analyticsService.ReportIdentify(ApplicationPlaceAnalytics.ImportDialog);
    }

    [RelayCommand(CanExecute = nameof(CanApply))]
    private async Task Apply()
    {
        // Set before the report and the import so the command stays disabled throughout; the
        // finally block re-enables it even if the import throws.
        IsPendingOperation = true;
        try
        {
            // Reported before the import, so it is sent even if the import fails. Missing devices
            // are saved devices without a line, and not-saved devices are present devices without
            // one.
            _analyticsService.ReportImport(new ImportAnalyticsData
            {
                SavedPresetCount = OriginItems.Count,
                MissingPhisicalDevicesCount = OriginItems.Count(device => !device.IsMatchedToAnyDevice),
                NotSavedOnlineDevicesCount = TargetItems.Count(device => Matchings.All(connection => connection.TargetDevice != device)),
                MatchesByEntityId = _lastAutoMatch.MatchesByEntityId,
                MatchesByEntityModelId = _lastAutoMatch.MatchesByEntityModelId,
                MatchesByCapabilities = _lastAutoMatch.MatchesByCapabilities,
                ClearAllMatchesUsed = _clearAllMatchesUsed,
                AutomatchUsed = _automatchUsed,
                AddConnectionCount = _addConnectionCount,
                RemoveConnectionCount = _importAnalytics.ClickRemoveConnectionCount
            });
            await ImportForRegisteredDeviceAsync();
        }
        finally
        {
            IsPendingOperation = false;
        }
    }

    [RelayCommand]
    private void Cancel()
    {
        _analyticsService.ReportImportCanceled();
        Close();
    }

    private void Close()
    {
        _dialogService.CloseDialog();
    }

    /// <summary>
    /// The rate that all matched saved devices ran at, or null when they differ.
    /// </summary>
    private Freq? SelectCommonSamplingRate()
    {
        // Freq.Empty is skipped, so devices without a rate do not break agreement: {R1, Empty, R1}
        // gives R1, {R1, R2} gives null, and all Empty gives an empty list and null.
        var rates = Matchings.Select(connection => connection.SavedDevice.AudioUnitSamplingRate)
            .Where(rate => rate != Freq.Empty).Distinct().ToList();
        return rates.Count == 1 ? rates[0] : null;
    }

    private void ClearMatchesCore()
    {
        // Iterates over a copy because RemoveConnection removes from Matchings.
        foreach (var connection in Matchings.ToList())
            RemoveConnection(connection);
        UpdateCounters();
    }

    private void RemoveConnection(ImportConnection connection)
    {
        // Every removal path goes through here, so a connection is always disconnected as it
        // leaves the list.
        connection.Disconnect();
        Matchings.Remove(connection);
    }

    private void UpdateCounters()
    {
        CurrentMatchesCount = Matchings.Count;
        MaxMatchesCount = Math.Min(OriginItems.Count, TargetItems.Count);
        // For example, 3 saved, 2 present and 2 lines give MaxMatchesCount 2 and HasAllMatches
        // false.
        HasAllMatches = CurrentMatchesCount == OriginItems.Count;
        // Saved devices count for an error or a warning, present devices only for an error.
        IssuesCount = OriginItems.Count(device => device.IsError || device.IsWarning) + TargetItems.Count(device => device.IsError);
    }

    /// <summary>
    /// Present devices that come or go while the dialog is open come and go in its list.
    /// </summary>
    private void OnOnlineMilanDevicesChanged(object? sender, DeviceCollectionChangedEventArgs e)
    {
        // The changes are queued on the UI thread, so the collections bound to the view are edited
        // only there.
        _dispatcherService.EnqueueOnUiThread(() =>
        {
            // Removed devices are found by EntityId against the listed Id, and their lines are
            // removed before the device leaves the list.
            foreach (var target in TargetItems.Where(item => e.RemovedDevices.Any(device => device.EntityId.Equals(item.Id))).ToList())
            {
                foreach (var connection in Matchings.Where(item => item.TargetDevice == target).ToList())
                    RemoveConnection(connection);
                TargetItems.Remove(target);
            }
            // An added device whose EntityId is already listed is skipped, so a repeated report
            // does not duplicate it.
            foreach (var device in e.AddedDevices.Where(device => TargetItems.All(item => !item.Id.Equals(device.EntityId))))
                TargetItems.Add(new TargetDevice(device));
            UpdateCounters();
        });
    }

    private void Unsubscribe()
    {
        if (_onlineMilanDevicesService is not null)
            _onlineMilanDevicesService.DeviceCollectionChanged -= OnOnlineMilanDevicesChanged;
    }
}
