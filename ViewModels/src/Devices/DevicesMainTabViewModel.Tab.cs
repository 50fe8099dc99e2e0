/*
 * Runs the devices tab. It lists the online devices of the selected system as
 * DevicesTabObservableDevice wrappers, keeps the sampling rates their first audio units support,
 * and tracks whether any device cannot run at the selected rate. The constructor wires service
 * events to state: device collection changes are applied on the UI thread, sampling-rate,
 * online-mode and teaching-tip changes update properties, and sorting changes are written to the
 * app settings. Most device commands choose their targets through ResolveTargets, then hand the
 * work to the core device, the controller or a dialog service.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Model;
using Model.Analytics;
using Model.Controller;
using Model.SamplingRate;
using ViewModels.CommandArgs;
using ViewModels.CommonObservables;
using ViewModels.DialogsAndWindows.Content;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.Services.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;
using ViewModels.Teaching;
using ViewModels.Utils;

namespace ViewModels.Devices;

/// <summary>
/// The devices tab's state, constructor and the commands IDevicesMainTabViewModel names, over this
/// program's model services (the other pieces of this class hold the table settings and the
/// sampling-rate list).
/// </summary>
public partial class DevicesMainTabViewModel : ObservableObject, IDevicesMainTabViewModel, IAppTab
{
    private readonly IDevicesService _devicesService;
    /// <summary>
    /// A filtered view created in the constructor. It is the only source of the devices that fill
    /// the Devices list.
    /// </summary>
    private readonly IFilteredDevicesService _currentSystemDevicesService;
    private readonly ISamplingRateService _samplingRateService;
    private readonly IAppSettingsService _appSettingsService;
    private readonly IMainAppStateService _mainAppStateService;
    private readonly ITeachingTipsService _teachingTipsService;
    private readonly IDispatcherService _dispatcherService;
    private readonly IFilePickerDialogService _filePickerDialogService;
    private readonly IFirmwareUpgradeDialogService _firmwareUpgradeDialogService;
    private readonly IGenericDialogService<IEntityModelPickerDialogViewModel> _entityModelPickerDialogService;
    private readonly IAnalyticsService _analyticsService;
    private readonly INavigliDialogService _navigliDialogService;
    private readonly IControllerService _controllerService;
    private readonly ILocalizationService _localizationService;
    private readonly string _tabNameKey;

    [ObservableProperty] private bool _isTabSelected;
    [ObservableProperty] private Freq _currentSamplingRate;
    [ObservableProperty] private bool _isAnyDeviceNotCompliant;
    [ObservableProperty] private bool _teachingTipOfflineAddDevicesIsVisible;
    [ObservableProperty] private List<double> _columnsWidth;
    /// <summary>
    /// Starts at column 1, which the sorting delegate sorts by name.
    /// </summary>
    [ObservableProperty] private int _sortingIndex = 1;

    public DevicesMainTabViewModel(string tabNameKey, IDevicesService devicesService, ISamplingRateService samplingRateService,
        IAppSettingsService appSettingsService, IMainAppStateService mainAppStateService,
        ITeachingTipsService teachingTipsService, IDispatcherService dispatcherService,
        IFilePickerDialogService filePickerDialogService, IFirmwareUpgradeDialogService firmwareUpgradeDialogService,
        IGenericDialogService<IEntityModelPickerDialogViewModel> entityModelPickerDialogService,
        IAnalyticsService analyticsService, INavigliDialogService navigliDialogService,
        IControllerService controllerService, ILocalizationService localizationService)
    {
        _devicesService = devicesService;
        _samplingRateService = samplingRateService;
        _appSettingsService = appSettingsService;
        _mainAppStateService = mainAppStateService;
        _teachingTipsService = teachingTipsService;
        _dispatcherService = dispatcherService;
        _filePickerDialogService = filePickerDialogService;
        _firmwareUpgradeDialogService = firmwareUpgradeDialogService;
        _entityModelPickerDialogService = entityModelPickerDialogService;
        _analyticsService = analyticsService;
        _navigliDialogService = navigliDialogService;
        _controllerService = controllerService;
        _localizationService = localizationService;
        _tabNameKey = tabNameKey;
        _isTabSelectable = true;
        _isTabVisible = true;
        // Takes the online mode once from the state service. Later values come from the
        // OnlineModeChange handler below.
        _isOnlineMode = _mainAppStateService.IsOnlineMode;

        // The table lists the online devices of the selected system, as the other tabs do.
        _currentSystemDevicesService = devicesService.CreateFilteredDevicesService(DevicesFilter.AllOnlineDevices with { IsInCurrentSystem = true });

        // Runs before the PropertyChanged handler is attached, so sorting values set while loading
        // are not written back to the app settings as a change.
        LoadTableSettings();
        _samplingRateService.GeneralSamplingRateChanged += OnSamplingRateService_GeneralSamplingRateChanged;
        // The service starts on the saved rate without raising its change, so the tab takes it here.
        if (_samplingRateService.GeneralSamplingRate != Freq.Empty)
            OnSamplingRateService_GeneralSamplingRateChanged(_samplingRateService, new GeneralSamplingRateChangedEventArgs(_samplingRateService.GeneralSamplingRate));
        // Each collection change is queued onto the UI thread before it edits Devices and the rate
        // list that views bind to.
        _currentSystemDevicesService.DeviceCollectionChanged += (_, e) => _dispatcherService.EnqueueOnUiThread(() => UpdateDevices(e));
        // Follows the requested mode of each change as soon as the change is raised.
        _mainAppStateService.OnlineModeChange += (_, e) => IsOnlineMode = e.DesiredState == Model.OnlineMode.OperationMode.Online;
        // Visibility is read again from the service on every tip change, whatever tip changed.
        _teachingTipsService.TipsToShowChanged += (_, _) =>
            TeachingTipOfflineAddDevicesIsVisible = _teachingTipsService.ShouldShow(TeachingTip.OfflineAddDevices);
        // A change to either sorting property saves both together, as one SortColumnOption.
        PropertyChanged += (_, e) =>
        {
            if (e.PropertyName is nameof(SortingIndex) or nameof(SortingDirection))
                _appSettingsService.SetDevicesTabSortingSetting(new SortColumnOption(SortingIndex, SortingDirection));
        };
        // A null argument fills the list with every device the filtered service currently holds.
        UpdateDevices(null);
    }

    /// <summary>
    /// Returns the key as given, without localizing it.
    /// </summary>
    public string TabName => _tabNameKey;

    public IMainAppStateService AppState => _mainAppStateService;

    /// <summary>
    /// Returns the same service as AppState, under a second name.
    /// </summary>
    public IMainAppStateService Session => _mainAppStateService;

    public ObservableCollection<DevicesTabObservableDevice> Devices { get; } = new();

    public ObservableCollection<Freq> AvailableSamplingRates { get; } = new();

    /// <summary>
    /// Column 1 sorts by name, 2 by vendor and type, 3 by firmware, 4 by entity id.
    /// </summary>
    public Func<object, object, int, ListSortDirection, int?, int> SortingDelegate { get; } = (first, second, column, direction, _) =>
    {
        // Items that are not ObservableDevice compare as equal. The fifth argument is never read.
        if (first is not ObservableDevice a || second is not ObservableDevice b)
            return 0;
        // Any column other than 2, 3 or 4, including 0 and 1, falls back to name order. Column 2
        // compares vendor and type joined: vendor "A" with type "Zeta" gives "AZeta", which sorts
        // after "AAlpha".
        var result = column switch
        {
            2 => string.Compare(a.Vendor + a.Type, b.Vendor + b.Type, StringComparison.CurrentCultureIgnoreCase),
            3 => string.Compare(a.Firmware, b.Firmware, StringComparison.CurrentCultureIgnoreCase),
            4 => a.EntityId.CompareTo(b.EntityId),
            _ => string.Compare(a.Name, b.Name, StringComparison.CurrentCultureIgnoreCase)
        };
        // Descending order negates the comparison, so a result of -1 becomes 1.
        return direction == ListSortDirection.Ascending ? result : -result;
    };

    /// <summary>
    /// With null, the list is filled from the service; otherwise the event's devices come and go.
    /// </summary>
    private void UpdateDevices(DeviceCollectionChangedEventArgs? e)
    {
        // With no event there is nothing to remove, and every device of the service counts as
        // added.
        var removed = e?.RemovedDevices ?? Enumerable.Empty<IDevice>();
        var added = e?.AddedDevices ?? _currentSystemDevicesService.GetDevices();
        // ToList takes a snapshot first, because Devices is edited inside the loop. Each removed
        // wrapper is disposed after it leaves the list.
        foreach (var device in Devices.Where(item => removed.Contains(item.CoreDevice)).ToList())
        {
            Devices.Remove(device);
            device.Dispose();
        }
        // The Where clause runs lazily, so the check sees wrappers added earlier in the same loop.
        // A device already wrapped, or listed twice in one batch, is added only once.
        foreach (var device in added.Where(device => Devices.All(item => !item.CoreDevice.Equals(device))))
        {
            Devices.Add(new DevicesTabObservableDevice(device, _samplingRateService));
            // Only the first audio unit's rates that are not yet listed are passed on, in
            // ascending order. A device without audio units adds no rates.
            InsertAvailableSamplingRate(device.AudioUnits.Count > 0
                ? device.AudioUnits[0].SupportedSamplingRates.Except(AvailableSamplingRates).Order()
                : []);
        }
        // Recomputed after every update, against the selected rate, so new devices and removed
        // devices both refresh the flag.
        IsAnyDeviceNotCompliant = ResolveNonCompliantDevices(SelectedSamplingRate).Count > 0;
    }

    /// <summary>
    /// Devices whose audio unit cannot run at the given rate.
    /// </summary>
    private List<DevicesTabObservableDevice> ResolveNonCompliantDevices(Freq samplingRate) =>
        samplingRate == Freq.Empty
            ? []
            : Devices.Where(device => device.CoreDevice.AudioUnits.Count > 0
                                      && !device.CoreDevice.AudioUnits[0].SupportedSamplingRates.Contains(samplingRate)).ToList();

    /// <summary>
    /// The selected devices, or the clicked one when it is not among them.
    /// </summary>
    private List<DevicesTabObservableDevice> ResolveTargets(object? clicked)
    {
        var selected = Devices.Where(device => device.IsSelected).ToList();
        // With devices A and B selected, clicking C targets only C, while clicking A targets A and
        // B. A null click returns the selection, which may be empty.
        if (clicked is DevicesTabObservableDevice device && !selected.Contains(device))
            return [device];
        return selected;
    }

    [RelayCommand]
    private void TeachingTipOfflineAddDevicesAccept() =>
        _teachingTipsService.Accept(TeachingTip.OfflineAddDevices, TeachingTipAnalyticsBehavior.Default);

    [RelayCommand]
    private void TeachingTipOfflineAddDevicesRemindLater() =>
        _teachingTipsService.RemindLater(TeachingTip.OfflineAddDevices, TeachingTipAnalyticsBehavior.Default);

    [RelayCommand]
    private void ToggleIsFilterOpenHotKey(HotKeyCommandArgs? args)
    {
        // The second argument is true when the command arrives with hotkey arguments.
        _analyticsService.ReportHotkeyInteraction(HotkeyAction.Devices_Filter, args != null);
        IsFilterOpen = !IsFilterOpen;
    }

    [RelayCommand]
    private async Task ChangeDeviceName(NameChangedCommandArgs args)
    {
        // A sender that is not an ObservableDevice is ignored.
        if (args.Sender is ObservableDevice device)
            await device.ChangeName(args.Name);
    }

    /// <summary>
    /// The configuration drop-down hands the chosen configuration with its row's device as
    /// [configuration, device].
    /// </summary>
    [RelayCommand]
    private async Task ConfigurationChanged(object? obj)
    {
        // A two-item list from the drop-down is turned into the arguments type. Any other value
        // that is not already that type is ignored.
        if (obj is IReadOnlyList<object?> { Count: 2 } pair && pair[0] is IConfiguration configuration && pair[1] is ObservableDevice device)
            obj = new DeviceConfigurationChangedCommandArgs(device, configuration);
        if (obj is DeviceConfigurationChangedCommandArgs args)
            await args.Device.CoreDevice.SelectConfiguration(args.Configuration);
    }

    /// <summary>
    /// A device that cannot lead at the rate (an Empty current rate falls back to the device's own
    /// rate) gets a warning and false, so the leader button keeps its clock-source flyout shut.
    /// </summary>
    [RelayCommand]
    private async Task<bool> SelectClockDomainLeader(object? obj)
    {
        if (obj is not ObservableDevice device)
            return false;
        // With CurrentSamplingRate Empty and the device's first audio unit running at rate X, X is
        // checked. A device without audio units is checked with Empty.
        var samplingRate = CurrentSamplingRate == Freq.Empty
            ? device.CoreDevice.AudioUnits.Values.FirstOrDefault()?.CurrentSamplingRate ?? Freq.Empty
            : CurrentSamplingRate;
        if (!device.CanBeALeaderForSamplingRate(samplingRate))
        {
            await _navigliDialogService.ShowDialog(builder => builder
                .SetTitleResourceKey("DevicesTab_ClockDomainLeader_CannotLeadDialog_Title")
                .SetContentResourceKey("DevicesTab_ClockDomainLeader_CannotLeadDialog_Content")
                .SetPrimaryButtonText(CommonDialogButtons.Ok)
                .Build());
            return false;
        }
        // Runs only after the check passes. The command returns true once the device has taken the
        // leader role.
        await device.CoreDevice.SelectAsClockDomainLeader(samplingRate);
        return true;
    }

    [RelayCommand]
    private async Task Identify(object? obj)
    {
        // Identifies all targets at the same time and finishes when every call has finished. No
        // targets means it finishes at once.
        await Task.WhenAll(ResolveTargets(obj).Select(device => device.CoreDevice.Identify()));
    }

    [RelayCommand]
    private async Task SelectClockSource(object? obj)
    {
        if (obj is SelectClockSourceCommandArgs args)
            await args.Device.CoreDevice.SelectClockSource(args.ClockSource);
    }

    [RelayCommand]
    private Task SetGlobalSamplingRate(Freq samplingRate) => ChangeSamplingRateAsync(samplingRate);

    /// <summary>
    /// Asks whether to go on although streams of the devices will be interrupted (primary button:
    /// true).
    /// </summary>
    private INavigliDialogViewModel BuildInterruptedDevicesDialog() =>
        _navigliDialogService.GetViewModelBuilder()
            .SetTitleResourceKey("DevicesTab_SamplingRate_InterruptedDialog_Title")
            .SetContentResourceKey("DevicesTab_SamplingRate_InterruptedDialog_Content")
            .SetPrimaryButtonText(CommonDialogButtons.Ok)
            .SetCancelButtonText(CommonDialogButtons.Cancel)
            .Build();

    /// <summary>
    /// Lists the devices that cannot run at the selected rate and asks whether to go on.
    /// </summary>
    private INavigliDialogViewModel BuildNonCompliantDevicesDialog(List<DevicesTabObservableDevice> devices) =>
        _navigliDialogService.GetViewModelBuilder()
            .SetTitleResourceKey("DevicesTab_SamplingRate_NotCompliantDialog_Title")
            .SetContent(new NavigliDialogSamplingRateNotCompliantContent(devices, SelectedSamplingRate))
            .SetPrimaryButtonText(CommonDialogButtons.Ok)
            .SetCancelButtonText(CommonDialogButtons.Cancel)
            .Build();

    [RelayCommand]
    private async Task FirmwareUpgrade(object? obj)
    {
        // Offers every file type. Cancelling the picker returns null and ends the command.
        var file = await _filePickerDialogService.ShowOpenDialog(["*"]);
        if (file is null)
            return;
        var path = file.LocalPath;
        // Reads the whole file into memory before the dialog opens, and passes both the path and
        // the bytes. The targets are cast to the base ObservableDevice type that the dialog takes.
        await _firmwareUpgradeDialogService.ShowDialog(ResolveTargets(obj).Cast<ObservableDevice>().ToList(), path,
            await File.ReadAllBytesAsync(path));
    }

    [RelayCommand]
    private async Task AddVirtualDevice()
    {
        // Opening the picker while the tip shows counts as accepting the tip, reported as a
        // followed action.
        if (TeachingTipOfflineAddDevicesIsVisible)
            _teachingTipsService.Accept(TeachingTip.OfflineAddDevices, TeachingTipAnalyticsBehavior.AsFollowedAction);
        _analyticsService.ReportOpenEntityModelPickerDialog();
        await _entityModelPickerDialogService.ShowDialog();
    }

    /// <summary>
    /// Resets the configuration of the clicked device (or the selected ones) once confirmed; the
    /// dialog's check box says whether the names are reset too.
    /// </summary>
    [RelayCommand]
    private async Task ResetConfiguration(object? obj)
    {
        // Distinct stops a device from being reset twice. With no targets, the dialog is not shown
        // at all.
        var entityIds = ResolveTargets(obj).Select(device => device.EntityId).Distinct().ToList();
        if (entityIds.Count == 0)
            return;
        // The content object is kept in a local so that its IsChecked can be read after the dialog
        // closes.
        var content = new NavigliDialogCheckBoxContent
        {
            Message = _localizationService.RetrieveLocalizedRawString("DevicesTab_ResetConfigurationDialog_Content"),
            CheckBoxText = _localizationService.RetrieveLocalizedRawString("DevicesTab_ResetConfigurationDialog_ResetName"),
            IsCheckBoxEnabled = true
        };
        var result = await _navigliDialogService.ShowDialog(builder => builder
            .SetTitleResourceKey("DevicesTab_ResetConfigurationDialog_Title")
            .SetContent(content)
            .SetPrimaryButtonText(CommonDialogButtons.Ok)
            .SetCancelButtonText(CommonDialogButtons.Cancel)
            .Build());
        // Only an explicit true resets. A false or null result leaves the devices untouched.
        if (result is true)
            await _controllerService.ResetEntityState(entityIds, content.IsChecked);
    }

    [RelayCommand]
    private async Task UnloadEntity(object? obj)
    {
        // Only virtual devices are unloaded. Devices that are not virtual stay in place, and if
        // none of the targets is virtual, the service is not called.
        var virtualDevices = ResolveTargets(obj).Where(device => device.IsVirtual).Select(device => device.EntityId).ToList();
        if (virtualDevices.Count > 0)
            await _devicesService.UnloadVirtualEntities(virtualDevices, true);
    }
}
