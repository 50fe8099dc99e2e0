/*
 * Mirrors the debug window's state onto this program's services and turns the window's commands
 * into service calls. The constructor seeds the pending-operation switch, the five feature-flag
 * switches and the virtual-device list from their services. It then subscribes to each service's
 * change event, and every handler is queued onto the UI thread through the dispatcher, so bound
 * properties and Devices change only there. Commands mostly hand off to methods in the other
 * pieces of this class, or call a service directly.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Model;
using Model.Controller;
using Model.FeatureFlags;
using Model.MessageCenter;
using ViewModels.CommonObservables;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.Services;
using ViewModels.Services.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;

namespace ViewModels.DialogsAndWindows;

/// <summary>
/// The debug window's state, constructor and commands over this program's services: virtual
/// devices loaded from a network-state file or unloaded, the controller's feature flags, debug
/// logs, a simulated pending operation, and resets of the settings and the teaching tips (the other
/// pieces of this class hold the file picking, the flags update and the unload calls).
/// </summary>
public partial class DebugWindowViewModel : ObservableObject, IDebugWindowViewModel
{
    private readonly IDevicesService _devicesService;
    private readonly IFilePickerDialogService _filePickerDialogService;
    private readonly IDispatcherService _dispatcherService;
    private readonly INavigliDialogService _navigliDialogService;
    private readonly IMessageCenterService _messageCenterService;
    private readonly IAppSettingsService _settingsService;
    private readonly IPendingOperationService _pendingOperationService;
    private readonly TeachingTipsService _teachingTipsService;
    private readonly IFeatureFlagsService _featureFlagsService;
    /// <summary>
    /// Passed as the parent tag to every dialog and picker call, and never assigned anything but
    /// null.
    /// </summary>
    private readonly string? _parentWindowTag = null;

    [ObservableProperty] private bool _isFeatureFlagsProcessing;
    /// <summary>
    /// These five switches are filled from the service's flag state and sent back together as one
    /// snapshot when a flag changes.
    /// </summary>
    [ObservableProperty] private bool _isSystemIdFeatureEnabled;
    [ObservableProperty] private bool _isSignalingFeatureEnabled;
    [ObservableProperty] private bool _isFastEnumerationFeatureEnabled;
    [ObservableProperty] private bool _isAemCacheFeatureEnabled;
    [ObservableProperty] private bool _isRedundantControllerEnabled;
    [ObservableProperty] private bool _debugLogsEnabled;
    /// <summary>
    /// Follows the pending-operation service through IsProcessingChanged, so it shows the service's
    /// state rather than only the user's last click.
    /// </summary>
    [ObservableProperty] private bool _simulatePendingOperation;

    public DebugWindowViewModel(IDevicesService devicesService, IFilePickerDialogService filePickerDialogService,
        IDispatcherService dispatcherService, INavigliDialogService navigliDialogService,
        IMessageCenterService messageCenterService, IAppSettingsService settingsService,
        IPendingOperationService pendingOperationService, TeachingTipsService teachingTipsService,
        IFeatureFlagsService featureFlagsService)
    {
        _devicesService = devicesService;
        _filePickerDialogService = filePickerDialogService;
        _dispatcherService = dispatcherService;
        _navigliDialogService = navigliDialogService;
        _messageCenterService = messageCenterService;
        _settingsService = settingsService;
        _pendingOperationService = pendingOperationService;
        _teachingTipsService = teachingTipsService;
        _featureFlagsService = featureFlagsService;

        // The backing field is written directly, so no change notification is raised during
        // construction.
        _simulatePendingOperation = pendingOperationService.IsProcessing;
        pendingOperationService.IsProcessingChanged += (_, e) =>
            _dispatcherService.EnqueueOnUiThread(() => SimulatePendingOperation = e.IsProcessing);
        // The current state is read before subscribing; later changes come through the event
        // handler below.
        UpdateFeatureFlagsState(featureFlagsService.FlagsState);
        featureFlagsService.FeatureFlagsStateChanged += (_, e) =>
            _dispatcherService.EnqueueOnUiThread(() => UpdateFeatureFlagsState(e.State));
        UpdateDevices();
        devicesService.DeviceCollectionChanged += (_, _) => _dispatcherService.EnqueueOnUiThread(UpdateDevices);
    }

    /// <summary>
    /// The virtual devices, which the unload commands act on.
    /// </summary>
    public ObservableCollection<ObservableDevice> Devices { get; } = new();

    private void UpdateDevices()
    {
        // Devices is reconciled with the service's virtual devices instead of being rebuilt, so
        // existing wrappers survive. Example: Devices wraps A and B and the service reports B and
        // C; A is removed, C gets a new wrapper, B keeps its own.
        var present = _devicesService.GetDevices().Where(device => device.IsVirtual).ToList();
        // ToList copies the stale items first, so Devices is not changed while it is being
        // enumerated.
        foreach (var device in Devices.Where(item => !present.Contains(item.CoreDevice)).ToList())
            Devices.Remove(device);
        foreach (var device in present.Where(device => Devices.All(item => !item.CoreDevice.Equals(device))))
            Devices.Add(new ObservableDevice(device));
    }

    private void UpdateFeatureFlagsState(FeatureFlagsState? state)
    {
        // A null state leaves all five switches as they are.
        if (state is null)
            return;
        // The controller reports the flags that changed; a flag it does not name keeps its switch.
        IsSystemIdFeatureEnabled = state.IsSystemIdeFeatureEnabled ?? IsSystemIdFeatureEnabled;
        IsSignalingFeatureEnabled = state.IsSignalingFeatureEnabled ?? IsSignalingFeatureEnabled;
        IsFastEnumerationFeatureEnabled = state.IsFastEnumerationFeatureEnabled ?? IsFastEnumerationFeatureEnabled;
        IsAemCacheFeatureEnabled = state.IsAemCacheFeatureEnabled ?? IsAemCacheFeatureEnabled;
        IsRedundantControllerEnabled = state.IsRedundantControllerEnabled ?? IsRedundantControllerEnabled;
    }

    /// <summary>
    /// Loads the devices of a network-state file as virtual devices.
    /// </summary>
    [RelayCommand]
    private async Task LoadVirtualEntities()
    {
        // Only files with the nav extension are offered, and a cancelled pick does nothing.
        var path = await OpenBrowseDialog(["nav"]);
        if (path is null)
            return;
        await OpenFolderPath(path);
    }

    /// <summary>
    /// UnloadAllVirtualDevices is async void, so this command completes before the unload does.
    /// </summary>
    [RelayCommand]
    private void UnloadVirtualEntities() => UnloadAllVirtualDevices();

    /// <summary>
    /// The null-forgiving operator only silences the compiler; a null argument still reaches the
    /// pattern match and is ignored there.
    /// </summary>
    [RelayCommand]
    private Task UnloadVirtualEntity(object? device) => UnloadVirtualDevice(device!);

    /// <summary>
    /// Sends the window's switches to the controller as its feature flags.
    /// </summary>
    [RelayCommand]
    private Task FeatureFlagCheckedChanged() => SendFeatureFlags();

    /// <summary>
    /// Runs whenever DebugLogsEnabled changes. The setup task is discarded, so the property change
    /// does not wait for it.
    /// </summary>
    partial void OnDebugLogsEnabledChanged(bool value) => _ = _messageCenterService.SetupDebugLogs(value);

    [RelayCommand]
    private Task ToggleSimulatedPendingOperation() => _pendingOperationService.SimulatePendingOperation(!SimulatePendingOperation);

    [RelayCommand]
    private async Task ResetSettings()
    {
        // Defaults are restored before persisting, because persisting first would store the old
        // values.
        _settingsService.RestoreDefaults();
        await _settingsService.Persist();
    }

    [RelayCommand]
    private void ResetTeachingTips() => _teachingTipsService.RestoreAll();
}
