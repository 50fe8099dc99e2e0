/*
 * Backs the Devices tab: it holds the device list and turns tab commands into calls on the device,
 * controller, sampling-rate and dialog services. Those commands cover renaming, identifying, clock
 * domain leader and source, global sampling rate, firmware upgrade, configuration reset and adding
 * or removing virtual devices. IsOnlineMode, which follows mode-change events from the main app
 * state service, picks a different path in several commands. Commands read the selection from each
 * device's IsSelected flag in Devices. After a sampling-rate change, each entry of SelectedDevices
 * is passed to DeselectDevice. Failures are shown as localized error dialogs, and the constructor
 * subscribes to the system-selection and mode events that keep the state current.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Model;
using Model.Analytics;
using Model.Controller;
using Model.SamplingRate;
using Model.SystemId;
using Newtonsoft.Json;
using NLog;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using ViewModels.CommandArgs;
using ViewModels.CommonObservables;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.Services;
using ViewModels.Services.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;
using ViewModels.Teaching;
using ViewModels.Utils;

namespace ViewModels.Devices
{
    public partial class DevicesMainTabViewModel : ObservableObject, IDevicesMainTabViewModel, IAppTab
    {
        /// <summary>
        /// Resource key for the tab title; the constructor copies it into _tabName, which TabName
        /// returns.
        /// </summary>
        private static readonly string _tabNameKey = "MainTabItem_Devices";
        private readonly IControllerService _controllerService;
        private readonly IFilteredDevicesService _filteredDevicesService;
        private readonly ILocalizationService _localizationService;
        private readonly INavigliDialogService _navigliDialogService;
        private readonly IGenericDialogService<IEntityModelPickerDialogViewModel> _entityModelPickerDialogService;
        private readonly IDeviceSystemService _deviceSystemService;
        private readonly IDevicesService _devicesService;
        private readonly IFilePickerDialogService _filePickerDialogService;
        private readonly IFirmwareUpgradeDialogService _firmwareUpgradeDialogService;
        private readonly Model.SamplingRate.ISamplingRateService _samplingRateService;
        private readonly IMainAppStateService _mainAppStateService;
        private readonly IAppSettingsService _appSettingsService;
        private readonly Model.Analytics.IAnalyticsService _analyticsService;
        private readonly ITeachingTipsService _teachingTipsService;
        private readonly IDispatcherService _dispatcherService;
        /// <summary>
        /// Created on demand by AvailableSamplingRates and set back to null when the service
        /// reports no current rate, so the next read of AvailableSamplingRates yields a new empty
        /// collection.
        /// </summary>
        private ObservableCollection<Freq> _availableSamplingRates;
        private readonly string _tabName;
        private readonly Func<object, object, int, ListSortDirection, int?, int> _devicesComparer;

        /// <summary>
        /// Each [ObservableProperty] field gets a generated public property, such as IsTabSelected,
        /// that raises change notifications when its value changes.
        /// </summary>
        [ObservableProperty] private bool _isTabSelected = false;
        [ObservableProperty] private bool _isTabSelectable = true;
        [ObservableProperty] private bool _isTabVisible = true;
        [ObservableProperty] private bool _showPreviewFeatures;

        public ObservableCollection<DevicesTabObservableDevice> Devices { get; } = new();
        public ObservableCollection<DevicesTabObservableDevice> SelectedDevices { get; } = new();

        [ObservableProperty] private int _selectedItemsCount = 0;
        [ObservableProperty] private bool _isAllDevicesSystemSelected = false;
        /// <summary>
        /// SelectedSamplingRate is re-announced whenever CurrentSamplingRate changes, through the
        /// OnPropertyChanged override below.
        /// </summary>
        [ObservableProperty] private Freq _selectedSamplingRate;
        [ObservableProperty] private Freq _currentSamplingRate;
        [ObservableProperty] private bool _isAnyDeviceNotCompliant = false;
        [ObservableProperty] private bool _teachingTipOfflineAddDevicesIsVisible = false;
        [ObservableProperty] private bool _isOnlineMode = false;
        [ObservableProperty] private bool _canChangeConfiguration = false;
        [ObservableProperty] private List<double> _columnsWidth = null;
        [ObservableProperty] private ListSortDirection _sortingDirection = ListSortDirection.Ascending;
        [ObservableProperty] private bool _isFilterOpen = false;
        [ObservableProperty] private int _sortingIndex = 1;
        [ObservableProperty] private Dictionary<string, string> _clockDomainsMap = null;
        [ObservableProperty] private string _nameFilter;
        [ObservableProperty] private string _vendorAndTypeFilter;
        [ObservableProperty] private string _firmwareFilter;
        [ObservableProperty] private string _systemFilter;
        [ObservableProperty] private bool _canFirmwareUpdateSelected;

        /// <summary>
        /// Each [RelayCommand] method is exposed as a generated command, such as
        /// TeachingTipOfflineAddDevicesAcceptCommand, that the view binds to.
        /// </summary>
        [RelayCommand]
        private void TeachingTipOfflineAddDevicesAccept()
        {
            // Both teaching-tip commands pass the same tip and the default analytics behavior, so
            // only the chosen action differs.
            _teachingTipsService.Accept(TeachingTip.OfflineAddDevices, TeachingTipAnalyticsBehavior.Default);
        }

        [RelayCommand]
        private void TeachingTipOfflineAddDevicesRemindLater()
        {
            _teachingTipsService.RemindLater(TeachingTip.OfflineAddDevices, TeachingTipAnalyticsBehavior.Default);
        }

        /// <summary>
        /// Renames a device; the path taken depends on the mode and on whether the device is a
        /// Tesira server device with or without a loaded Device object.
        /// </summary>
        [RelayCommand]
        private async Task ChangeDeviceName(NameChangedCommandArgs args)
        {
            var dataRequestParameters = new List<DataRequestParameter>();

            // In online mode only a Tesira device with a null Device reaches
            // GetTesiraLabelsDetails; every other device returns here without any label request.
            if (IsOnlineMode)
            {
                if (args.Device is TesiraServerObservableDevice tesiraDevice)
                {
                    if (tesiraDevice.Device == null)
                    {
                        await GetTesiraLabelsDetails(args.NewName, ConfigurationProperty.DeviceCommon,
                            DeviceCommon.Property.Label, dataRequestParameters, tesiraDevice, CancellationToken.None);
                        return;
                    }
                }
                return;
            }
            else
            {
                if (args.Device is TesiraServerObservableDevice tesiraDevice)
                {
                    if (tesiraDevice.Device == null)
                    {
                        // when the device is null we need to prepare the DeviceByTypeAndId.
                        await GetTesiraLabelsDetails(args.NewName, ConfigurationProperty.DeviceCommon,
                            DeviceCommon.Property.Label, dataRequestParameters, tesiraDevice, CancellationToken.None);
                        return;
                    }
                    else
                    {
                        // The label is sent as a StringParameter whose InstanceId is the
                        // DeviceCommon Label property name, with a 4 second timeout.
                        var setRequestParameters = new List<SetRequestParameter>();

                        Parameter parameter = new StringParameter();
                        parameter.InstanceId = DeviceCommon.Property.Label.ToString();
                        parameter.Value = args.NewName;
                        setRequestParameters.Add(new SetRequestParameter(parameter, ConfigurationProperty.DeviceCommon));

                        await _devicesService.Set(setRequestParameters, TimeSpan.FromSeconds(4));
                    }
                }
                // A Tesira device with a loaded Device falls through to here after its Set, so it
                // receives both the parameter Set and the SetDeviceLabel call, like every
                // non-Tesira device.
                var setDeviceLabel = await _devicesService.SetDeviceLabel(args.Device.Serial, args.NewName,
                    TimeSpan.FromSeconds(4));
                // On a failed label set, a label query is started without waiting for it; the
                // command finishes before the query completes.
                if (!setDeviceLabel.Success)
                {
                    _ = _devicesService.QueryDeviceLabel(args.Device.Serial, TimeSpan.FromSeconds(4)).ConfigureAwait(false);
                }
            }
        }

        [RelayCommand]
        private async Task ConfigurationChanged(object obj)
        {
            // Ignored in offline mode or when the argument is not
            // DeviceConfigurationChangedCommandArgs.
            if (obj is DeviceConfigurationChangedCommandArgs configChanged && IsOnlineMode)
            {
                await RecallConfigurationChanged(configChanged);
            }
        }

        /// <summary>
        /// Makes the selected devices leaders of the clock domain named by the argument. When the
        /// controller reports several reference clocks, the user must first confirm the device set
        /// returned by GetBestMasterValues.
        /// </summary>
        [RelayCommand]
        private async Task SelectClockDomainLeader(object obj)
        {
            if (obj is string name)
            {
                // Serials of every selected device; the confirmation step below may replace this
                // set.
                var ids = Devices.Where(dev => dev.IsSelected).Select(dev => dev.Serial).ToHashSet();

                try
                {
                    if (_controllerService.AreMultipleRefClocks(ids))
                    {
                        var result = _controllerService.GetBestMasterValues(name, ids);
                        bool proceed = true;

                        // Confirm about leaving the not selected devices
                        var uiContext = SynchronizationContext.Current ?? new SynchronizationContext();

                        await uiContext.AsTask(async () =>
                        {
                            // The dialog lists every entry returned by GetBestMasterValues.
                            var dialogVM = _navigliDialogService.Show<IConfirmSelectMasterDialogViewModel, bool>(true, (vm) =>
                            {
                                vm.NotSelectedClockDevices =
                                        new System.Collections.ObjectModel.ObservableCollection<
                                            ViewModels.DialogsAndWindows.Utils.DeviceObjectHolder>(
                                            result.Select(d =>
                                                    new ViewModels.DialogsAndWindows.Utils.DeviceObjectHolder(d.DeviceSerialNumberStr,
                                                        d.UDMSerial)));
                            });

                            // The lambda cannot return from the outer method, so a declined dialog
                            // sets proceed, which is checked after the await.
                            if (dialogVM.Result == false)
                            {
                                // do not procced with the setting
                                proceed = false;
                                return;
                            }

                            // On confirmation, the leader set becomes the serials from
                            // GetBestMasterValues rather than the original selection.
                            ids = result.Select(d => d.DeviceSerialNumberStr).ToHashSet();
                        });

                        if (!proceed)
                        {
                            return;
                        }
                    }

                    // Devices in ids take the domain name as their driver and become leaders; all
                    // other devices lose leadership but keep their current driver.
                    foreach (var device in Devices)
                    {
                        if (ids.Contains(device.Serial))
                        {
                            device.ClockDomainPropagationDriver = name;
                            device.IsClockDomainLeader = true;
                        }
                        else
                        {
                            device.IsClockDomainLeader = false;
                        }
                    }
                }
                catch (Exception)
                {
                    // Any failure in the leader selection, including from the controller calls,
                    // ends in the same generic apply-error dialog.
                    _ = _navigliDialogService.Show<IGeneralErrorDialogViewModel>(true, vm =>
                    {
                        vm.ErrorBody = _localizationService.GetString("ApplyErrorBody");
                        vm.ErrorFooter = _localizationService.GetString("PleaseContactSupport");
                        vm.ErrorTitle = _localizationService.GetString("FailedUpdate");
                    });
                }
            }
        }

        /// <summary>
        /// Toggles identification: it requests the opposite of the device's current
        /// IsOnAndIdentifying state, with a 4 second timeout.
        /// </summary>
        [RelayCommand]
        private async Task Identify(object obj)
        {
            if (obj is ObservableDevice device)
            {
                bool identify = device.IsOnAndIdentifying == false;
                await _devicesService.SetDeviceOnAndIdentifying(device.Serial, identify, TimeSpan.FromSeconds(4));
            }
        }

        /// <summary>
        /// Makes the clicked device the clock source for itself and the selected devices. It does
        /// nothing unless the device can be a leader and may change clock domain.
        /// </summary>
        [RelayCommand]
        private async Task SelectClockSource(object obj)
        {
            if (obj is ObservableDevice device)
            {
                if (device.CanBeLeader && device.CanChangeClockDomain)
                {
                    try
                    {
                        // The clicked device is always included, even when it is not selected.
                        var ids = new HashSet<string>();
                        ids.Add(device.Serial);
                        foreach (var selectedDevice in Devices.Where(dev => dev.IsSelected))
                        {
                            ids.Add(selectedDevice.Serial);
                        }

                        // The clicked device's driver is set to its own leader identity before the
                        // loop. The device itself is skipped in the word clock branch below, so it
                        // keeps that driver and its leadership.
                        device.ClockDomainPropagationDriver = device.ClockDomainLeaderIdentity;
                        foreach (var curDevice in Devices)
                        {
                            if (ids.Contains(curDevice.Serial))
                            {
                                // The branch depends on the clicked device's role, not on
                                // curDevice's, so every device in ids takes the same path.
                                if (_controllerService.RoleSupportsWordClock(device.Role))
                                {
                                    if (ReferenceEquals(curDevice, device))
                                    {
                                        continue;
                                    }

                                    // Comparison is case-insensitive. For example, if the clicked
                                    // device's driver is now "DomainA", a selected device whose
                                    // driver is "domaina" is set to NotPropagatingValue.
                                    if (string.Equals(device.ClockDomainPropagationDriver,
                                            curDevice.ClockDomainPropagationDriver,
                                            StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        curDevice.ClockDomainPropagationDriver = NotPropagatingValue;
                                        curDevice.IsClockDomainLeader = false;
                                    }

                                    if (string.Equals(device.ClockDomainPropagationAlternate,
                                            curDevice.ClockDomainPropagationAlternate,
                                            StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        curDevice.ClockDomainPropagationAlternate = NotPropagatingValue;
                                        curDevice.IsClockDomainLeader = false;
                                    }

                                    // Every other device in the selection loses leadership here,
                                    // whether or not a value matched above. The device that was
                                    // clicked is skipped.
                                    curDevice.IsClockDomainLeader = false;
                                }
                                else
                                {
                                    //Case where the device role does not support WordClock function we can't tell which Aes67Word is assign for ClockDomainPropagationDriver or AlternateDriver
                                    //So we reset Aes67Word for both Drivers in all selected devices
                                    curDevice.ClockDomainPropagationDriver =
                                        curDevice.ClockDomainPropagationDriver?.Contains("Aes67Word") == true
                                            ? NotPropagatingValue
                                            : curDevice.ClockDomainPropagationDriver;
                                    curDevice.ClockDomainPropagationAlternate =
                                        curDevice.ClockDomainPropagationAlternate?.Contains("Aes67Word") == true
                                            ? NotPropagatingValue
                                            : curDevice.ClockDomainPropagationAlternate;
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                        _ = _navigliDialogService.Show<IGeneralErrorDialogViewModel>(true, vm =>
                        {
                            vm.ErrorBody = _localizationService.GetString("ApplyErrorBody");
                            vm.ErrorFooter = _localizationService.GetString("PleaseContactSupport");
                            vm.ErrorTitle = _localizationService.GetString("FailedUpdate");
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Applies a sampling rate either to every device, when no system is selected, or to the
        /// selected system through the sampling-rate service, then deselects all selected devices.
        /// A null rate does nothing.
        /// </summary>
        [RelayCommand]
        private async Task SetGlobalSamplingRate(Freq newValue)
        {
            if (newValue == null)
                return;

            try
            {
                if (IsAllDevicesSystemSelected)
                {
                    var deviceList = new System.Collections.ObjectModel.ObservableCollection<ObservableDevice>();
                    foreach (var device in Devices)
                    {
                        // Virtual devices are skipped in both online and offline mode.
                        if (device.IsVirtual)
                        {
                            System.Diagnostics.Debug.WriteLine(
                                "SetGlobalSamplingRate - ignoring setting on virtual device: " + device);
                            continue;
                        }

                        if (IsOnlineMode)
                        {
                            // Online, the rate is only stored on each device and gathered for one
                            // confirmed request built after the loop.
                            device.GeneratorFreq = newValue;
                            deviceList.Add(device);
                        }
                        else
                        {
                            // Offline, each device gets its own awaited Set with a 4 second
                            // timeout. The Set is sent only when the controller resolves a port
                            // instance for the device's product and device type, so devices
                            // without one are left unchanged.
                            var newParam = new DataRequestParameter();

                            var instance = _controllerService.GetInstanceForFreq(device.ProductType, DeviceType.Port,
                                device.DeviceType);
                            if (!string.IsNullOrEmpty(instance))
                            {
                                newParam.ParameterValue = newValue.Value.ToString();
                                newParam.TagOrBlockName = instance;
                                // The configuration property is resolved from the
                                // currentSamplerate hardware-profile entry.
                                string hwprofConfigProperty = HWProfileEnumParser.ToConfigPropertyString(HWProfileEnum.currentSamplerate);
                                ConfigurationProperty clockDomainToUpdate = HWProfileEnumParser.ParseAssembly(hwprofConfigProperty);
                                await _devicesService.Set(new SetRequestParameter(newParam.ToParameter(), clockDomainToUpdate), TimeSpan.FromSeconds(4));
                            }
                        }
                    }

                    if (IsOnlineMode)
                    {
                        OnlineModeParser.ConfirmDialogResult result = null;

                        var setSampleRateParameters = OnlineModeParser.BuildGeneratorFreqRequestParams(deviceList);

                        result = OnlineModeParser.ConfirmDialog(setSampleRateParameters, _navigliDialogService);

                        // Only an explicit refusal returns early and skips deselection. A null
                        // result or a result without a value continues as if confirmed.
                        if (result != null && result.ConfirmationResult.HasValue)
                        {
                            if (result.ConfirmationResult.Value)
                            {
                                setSampleRateParameters = result.SetSampleRateParameters;
                            }
                            else
                            {
                                return;
                            }
                        }
                    }
                }
                else
                {
                    // The rate applies to the ids of the selected system; the analytics event is
                    // recorded before the request.
                    var entities = _deviceSystemService.SelectedSystem.Select(d => d.Id).ToHashSet();
                    _analyticsService.TrackSetSampleRate(entities, newValue.ToString(), "Changed Clock Rate",
                        CancellationToken.None);
                    // The service task is discarded, so a failure inside it does not reach the
                    // catch blocks of this method.
                    _ = _samplingRateService.SetGlobalSamplingRate(newValue, entities, TimeSpan.FromSeconds(4));
                }

                OnPropertyChanging(nameof(SelectedDevices));
                // DeselectDevice runs over a snapshot array, so it may change SelectedDevices
                // without breaking the enumeration of a live ObservableCollection.
                var devicesCopy = new DevicesTabObservableDevice[SelectedDevices.Count];
                SelectedDevices.CopyTo(devicesCopy, 0);
                OnPropertyChanged(nameof(SelectedDevices));

                foreach (var device in devicesCopy)
                {
                    await DeselectDevice(device);
                }
            }
            catch (DeviceCommandTimeoutException)
            {
                // A command timeout and an uninitialized device service each get their own dialog;
                // any other exception leaves this method.
                _ = _navigliDialogService.Show<IGeneralErrorDialogViewModel>(true, vm =>
                {
                    vm.ErrorBody = _localizationService.GetString("SamplingRateSetFailedErrorBody");
                    vm.ErrorFooter = _localizationService.GetString("SamplingRateSetFailedFooter");
                    vm.ErrorTitle = _localizationService.GetString("SamplingRateSetFailedHeader");
                });
            }
            catch (DevicesServicesNotInitializedException)
            {
                _ = _navigliDialogService.Show<IGeneralErrorDialogViewModel>(true, vm =>
                {
                    vm.ErrorBody = _localizationService.GetString("OperationFailedErrorBody");
                    vm.ErrorFooter = _localizationService.GetString("OperationFailedErrorFooter");
                    vm.ErrorTitle = _localizationService.GetString("OperationFailedHeader");
                });
            }
        }

        /// <summary>
        /// Starts a firmware upgrade for the selected devices only when LocaleHelper.IsEula reports
        /// true for the Devices feature in the current culture; otherwise the command does nothing.
        /// </summary>
        [RelayCommand]
        private async Task FirmwareUpgrade(object obj)
        {
            if (LocaleHelper.IsEula(EulaFeature.Devices, _localizationService.CurrentCulture))
            {
                //Get the list of devices to upgrade
                List<ObservableDevice> selectedDeviceList =
                    Devices.Where(d => d.IsSelected).Cast<ObservableDevice>().ToList();

                if (IsOnlineMode)
                {
                    // Online, the dialog service receives the device objects themselves.
                    _firmwareUpgradeDialogService
                        .UpgradeDevicesOnline(selectedDeviceList);
                }
                else
                {
                    // Offline, it receives only the selected serials together with the full
                    // Devices collection.
                    List<string> devicesToUpgrade = selectedDeviceList.Select(d => d.Serial).ToList();
                    _firmwareUpgradeDialogService
                        .UpgradeDevices(devicesToUpgrade, Devices);
                }
            }
        }

        /// <summary>
        /// Online, each selected device is recalled in turn, then the online reset runs; offline,
        /// the offline configuration is deleted. Every call uses a 1 second timeout.
        /// </summary>
        [RelayCommand]
        private async Task ResetConfiguration(object obj)
        {
            if (IsOnlineMode)
            {
                var devices = Devices.Where(d => d.IsSelected).Cast<ObservableDevice>().ToList();

                foreach (var device in devices)
                {
                    // Recall factory
                    await device.DeviceRecall(TimeSpan.FromSeconds(1)).ConfigureAwait(false);
                }

                // Recall applix and store configuration.
                await _devicesService.ResetConfigurationOnline(TimeSpan.FromSeconds(1)).ConfigureAwait(false);
            }
            else
            {
                await _devicesService.DeleteConfigurationOffline(TimeSpan.FromSeconds(1)).ConfigureAwait(false);
            }
        }

        [RelayCommand]
        private async Task AddVirtualDevice()
        {
            // The add-virtual-device dialog opens only when this first dialog closes with a null
            // DialogResult.
            NavigliDialogViewModel timeoutResult =
                _navigliDialogService.Show<IDeviceNotAddedTimeoutDialogViewModel>(true);
            if (timeoutResult.DialogResult == null)
            {
                //Show Add Virtual Device Dialog
                NavigliDialogViewModel result =
                    _navigliDialogService.Show<IAddVirtualDeviceDialogViewModel>(true);
                // Only an explicit true result allows virtual device creation; null or false ends
                // the command.
                if (result.DialogResult != null && (bool)result.DialogResult)
                {
                    // We need to call recall of platform to open the channel that allow virtual device
                    await _devicesService.AllowVirtualDeviceCreation();
                }
            }
        }

        /// <summary>
        /// Removes a virtual device by looking up its instance tag among the block instances with a
        /// 10 second timeout, then removing the matching root entity.
        /// </summary>
        [RelayCommand]
        private async Task UnloadEntity(object obj)
        {
            if (obj is VirtualDeviceAddedObservable virtualDevice)
            {
                var instanceTags = _devicesService.GetInstanceTagsFromBlocks(new List<string>
                    { virtualDevice.InstanceTag }, TimeSpan.FromSeconds(10));
                // A null response or an empty instance list ends the command without removing
                // anything.
                if (instanceTags is null || !instanceTags.Instances.Instance.Any())
                {
                    return;
                }

                // The Id match is case-insensitive. If the list is non-empty but no Id matches,
                // First throws InvalidOperationException.
                var rootEntity = instanceTags.Instances.Instance.First(entity =>
                    string.Equals(entity.Id, virtualDevice.InstanceTag, StringComparison.OrdinalIgnoreCase));

                await _devicesService.RemoveEntity(rootEntity.Id, TimeSpan.FromSeconds(10));
            }
        }

        /// <summary>
        /// Stores the injected services, sets the initial selection and mode flags from the current
        /// service state, and subscribes to system-selection and mode-change events.
        /// </summary>
        public DevicesMainTabViewModel(
            IControllerService controllerService,
            IDevicesService devicesService,
            IFilteredDevicesService filteredDevicesService,
            ILocalizationService localizationService,
            INavigliDialogService navigliDialogService,
            Model.SamplingRate.ISamplingRateService samplingRateService,
            IGenericDialogService<IEntityModelPickerDialogViewModel> entityModelPickerDialogService,
            IDeviceSystemService deviceSystemService,
            IFilePickerDialogService filePickerDialogService,
            IFirmwareUpgradeDialogService firmwareUpgradeDialogService,
            IMainAppStateService mainAppStateService,
            IAppSettingsService appSettingsService,
            Model.Analytics.IAnalyticsService analyticsService,
            ITeachingTipsService teachingTipsService,
            IDispatcherService dispatcherService
        )
        {
            _controllerService = controllerService;
            _devicesService = devicesService;
            _filteredDevicesService = filteredDevicesService;
            _localizationService = localizationService;
            _navigliDialogService = navigliDialogService;
            _samplingRateService = samplingRateService;
            _entityModelPickerDialogService = entityModelPickerDialogService;
            _deviceSystemService = deviceSystemService;
            _filePickerDialogService = filePickerDialogService;
            _firmwareUpgradeDialogService = firmwareUpgradeDialogService;
            _appSettingsService = appSettingsService;
            _analyticsService = analyticsService;
            _teachingTipsService = teachingTipsService;
            _mainAppStateService = mainAppStateService;
            _dispatcherService = dispatcherService;
            _tabName = _tabNameKey;

            _isTabSelected = false;
            IsTabSelected = false;

            // True means no device system is selected, which sends SetGlobalSamplingRate down its
            // all-devices path.
            IsAllDevicesSystemSelected = _deviceSystemService.SelectedSystem == null;
            _deviceSystemService.SelectedSystemChanged += _deviceSystemService_SelectedSystemChanged;

            IsOnlineMode = _mainAppStateService.IsOnlineMode;
            _mainAppStateService.OnlineModeChange += MainAppStateService_OnlineModeChange;
        }

        /// <summary>
        /// Sets HasFirmwareWarning on every device, then raises a change notification for
        /// SelectedDevices.
        /// </summary>
        private void CheckFirmwareWarning()
        {
            // A device is flagged as having a firmware warning when another device of the same
            // product type runs a different firmware.
            foreach (var item in Devices.GroupBy(d => (d.ProductType, d.Firmware)))
            {
                // For example, devices A (type X, firmware 1), B (type X, firmware 2) and C (type
                // Y, firmware 1) form three groups: A and B are flagged, while C, alone in type Y,
                // is not.
                var hasWarning = Devices.Any(d => Equals(d.ProductType, item.Key.ProductType) &&
                                                  !Equals(d.Firmware, item.Key.Firmware));
                foreach (var device in item)
                {
                    device.HasFirmwareWarning = hasWarning;
                }
            }

            OnPropertyChanged(nameof(SelectedDevices));
        }

        /// <summary>
        /// Re-raises SelectedSamplingRate whenever CurrentSamplingRate changes, so bindings on
        /// either property read fresh values.
        /// </summary>
        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.PropertyName == nameof(CurrentSamplingRate))
                OnPropertyChanged(nameof(SelectedSamplingRate));
        }

        #region +++++++++++ Services binding methods & helpers +++++++++++

        /// <summary>
        /// Copies the service's filter values into this view model's filter properties. The
        /// service's VendorAndPlatformFilter maps to VendorAndTypeFilter, and other property names
        /// are ignored.
        /// </summary>
        private void FilteredDevicesServiceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IFilteredDevicesService.NameFilter):
                    NameFilter = _filteredDevicesService.NameFilter;
                    break;

                case nameof(IFilteredDevicesService.VendorAndPlatformFilter):
                    VendorAndTypeFilter = _filteredDevicesService.VendorAndPlatformFilter;
                    break;

                case nameof(IFilteredDevicesService.FirmwareFilter):
                    FirmwareFilter = _filteredDevicesService.FirmwareFilter;
                    break;

                case nameof(IFilteredDevicesService.SystemFilter):
                    SystemFilter = _filteredDevicesService.SystemFilter;
                    break;
            }
        }

        /// <summary>
        /// Handles a change of selected device system: it updates the selection flags and shows a
        /// setup or backup error dialog when the new selection or the flow limits call for one.
        /// </summary>
        private void _deviceSystemService_SelectedSystemChanged(object sender, SelectedDeviceSystemChangedEventArgs e)
        {
            // The selection count is reset only in offline mode.
            if (IsOnlineMode == false)
            {
                SelectedItemsCount = 0;
            }

            IsAllDevicesSystemSelected = e.DeviceSystem == null;
            try
            {
                // Outside a backup, a selected system with more than one entry raises a setup
                // error. With a backup open, any selected system raises the backup selection error
                // instead.
                if (_mainAppStateService.IsBackupOpen == false && _deviceSystemService.SelectedSystem != null &&
                    _deviceSystemService.SelectedSystem.Count > 1)
                {
                    _ = _navigliDialogService.Show<IGeneralErrorDialogViewModel>(true, vm =>
                    {
                        vm.ErrorBody = _localizationService.GetString("SystemWithMoreThanOneDevice");
                        vm.ErrorFooter = _localizationService.GetString("PleaseContactSupport");
                        vm.ErrorTitle = _localizationService.GetString("FailedSetup");
                    });
                }
                else if (_mainAppStateService.IsBackupOpen && _deviceSystemService.SelectedSystem != null)
                {
                    _ = _navigliDialogService.Show<IBackupFileSystemSelectionErrorViewModel>(true);
                }

                // The max-flow check runs after either branch above, so one selection change can
                // open two dialogs.
                if (_deviceSystemService.CompareMaxFlowWithDeviceCount())
                {
                    _ = _navigliDialogService.Show<IGeneralErrorDialogViewModel>(true, vm =>
                    {
                        vm.ErrorBody =
                            _localizationService.GetString(
                                "MaxFlowIsLessThanNumberOfDevices");
                        vm.ErrorFooter = _localizationService.GetString("PleaseContactSupport");
                        vm.ErrorTitle = _localizationService.GetString("FailedSetup");
                    });
                }
            }
            catch (XmlException ex)
            {
                _ = _navigliDialogService.Show<IBackupErrorViewModel>(true);
                ex.ReportException();
            }
            catch (Exception ex)
            {
                // Any other exception unselects the system in a fire-and-forget task, then shows
                // the configuration error dialog, handing Show a callback that reports the
                // exception.
                ViewModels.Utils.Utils.SafeFireAndForget(async () =>
                {
                    await _deviceSystemService.UnselectSystem();
                    _ = _navigliDialogService.Show<IGeneralErrorDialogViewModel>(true,
                        vm =>
                        {
                            vm.ErrorBody = _localizationService.GetString("ConfigurationErrorBody");
                            vm.ErrorFooter = _localizationService.GetString("PleaseContactSupport");
                            vm.ErrorTitle = _localizationService.GetString("ConfigurationError");
                        }, (_) => { ex.ReportException(); });
                }, _ => { }, CancellationToken.None);
            }
        }

        private void MainAppStateService_OnlineModeChange(object sender, AppModeChangingEventArgs e)
        {
            // Follows the state requested in the event, so Online maps to true and any other
            // operation mode maps to false.
            IsOnlineMode = e.DesiredState == Model.OnlineMode.OperationMode.Online;
        }

        /// <summary>
        /// Copies the service's current rate and refreshes the available-rate list when needed; a
        /// null current rate drops the list.
        /// </summary>
        private void CurrentSampleRateServiceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            CurrentSamplingRate = _samplingRateService.CurrentSampleRate;

            if (CurrentSamplingRate != null)
            {
                // On first use, a new collection is created and filled with the service's
                // available rates.
                if (_availableSamplingRates == null)
                {
                    _availableSamplingRates = new ObservableCollection<Freq>();
                    FillSampleRates(_samplingRateService.AvailableSampleRates);
                }
                else if (CurrentSamplingRate is not null && _availableSamplingRates.Count <=
                         _availableSamplingRates.IndexOf(CurrentSamplingRate) + 1)
                {
                    FillSampleRates(_samplingRateService.AvailableSampleRates);
                }
            }
            else
            {
                _availableSamplingRates = null;
            }
        }

        private void FillSampleRates(IEnumerable<Freq> copyFrom)
        {
            var freqsInternalIndex = 0;
            // Writes through AvailableSamplingRates, so a null field is created here before the
            // clear.
            AvailableSamplingRates.Clear();
            foreach (var freq in copyFrom)
            {
                // The list is cleared first, then each rate is inserted at a growing index,
                // starting from 0.
                AvailableSamplingRates.Insert(freqsInternalIndex++, freq);
            }
        }

        /// <summary>
        /// Lazily creates the collection, so bindings always receive a non-null list.
        /// </summary>
        public ObservableCollection<Freq> AvailableSamplingRates =>
            _availableSamplingRates ??= new ObservableCollection<Freq>();

        #endregion +++++++++++ Services binding methods & helpers +++++++++++
        #region +++++++++++++++++++ Properties +++++++++++++++++++

        /// <summary>
        /// Returns the value of _tabName, the tab's resource key that the constructor assigns.
        /// </summary>
        public string TabName => _tabName;

        /// <summary>
        /// Computed from IsOnlineMode; its change notification is raised in OnIsOnlineModeChanged
        /// below.
        /// </summary>
        public bool IsOfflineMode => !IsOnlineMode;

        /// <summary>
        /// Runs after the generated IsOnlineMode setter changes the value. Exceptions from
        /// SetupConfigurationCanBeChanged are written to debug output, so the IsOfflineMode
        /// notification is still raised.
        /// </summary>
        partial void OnIsOnlineModeChanged(bool value)
        {
            try
            {
                SetupConfigurationCanBeChanged();
            }
            catch(Exception e)
            {
                Debug.Write(e?.ToString());
            }
            OnPropertyChanged(nameof(IsOfflineMode));
        }

        #endregion +++++++++++++++++++ Properties +++++++++++++++++++
    }
}
