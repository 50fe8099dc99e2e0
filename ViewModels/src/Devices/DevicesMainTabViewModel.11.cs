/*
 * Partial view model for the devices main tab that holds the device page view models, tracks the
 * active sampling rate and the tab label derived from it, and exposes commands for frequency and
 * clock-source changes. The constructor starts background work that re-synchronises devices
 * whenever the virtual recorder disconnects and stores clock sources sent from settings in
 * _newClockSource. ChangeFreqCommand reads that stored source to decide which dialog to show and
 * how to mark OLINK devices. TabDeviceSelected compares the incoming rate with CurrentSamplingRate
 * to choose between a first selection and a full switch of the client device lists.
 */
using System.ComponentModel;
using System.Windows.Input;
using ViewModels.CommandArgs;
using Communication.Exceptions;
using Communication.Interfaces;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using DynamicData;
using DynamicData.Binding;
using Model;
using Model.SamplingRate;
using NLog;
using ViewModels.CommonObservables;
using ViewModels.DialogsAndWindows.Interfaces;

namespace ViewModels.Devices
{
    public partial class DevicesMainTabViewModel : ObservableObject, IDevicesMainTabViewModel, IAppTab
    {
        /// <summary>
        /// Read from the localized resources on every access, so it follows the current UI culture.
        /// </summary>
        public string Header => Resources.Localization.Resources.DevicesMainTabHeader;
        private readonly IProductPortsObserver _portsManager;
        private readonly IMessageDialogService _confirmationDialogService;
        private readonly INavigliDialogService _navigliDialogService;
        private readonly IFilePickerService _filePickerService;
        private readonly IEventLogNotificationViewModel _eventLogNotificationViewModel;
        private readonly ExportEntityService<BaseEntity> _exportEntityService;
        private readonly IVirtualRecorderViewModel _virtualRecorderViewModel;
        private readonly TrassirDeviceRepository _trassirDeviceRepository;
        /// <summary>
        /// When this is non-null, CheckCurrentTabIsNewOrNotNull removes OSD and OSDC rows from the
        /// OSD page.
        /// </summary>
        private ILoggable _currentTabFactory;

        /// <summary>
        /// Empty means no rate has been chosen yet; TabDeviceSelected treats that case as a first
        /// selection rather than a switch.
        /// </summary>
        private Freq _currentSamplingRate = Freq.Empty;
        public Freq CurrentSamplingRate
        {
            get => _currentSamplingRate;
            // This setter raises no change notification itself; only the derived label notifies.
            private set
            {
                // Assigning Empty leaves the label as it was, so the header keeps the last real
                // rate.
                if(value != Freq.Empty)
                    CurrentDevicesLabel = value.GetTypedValueAsUi();
                
                _currentSamplingRate = value;
            }
        }

        /// <summary>
        /// Shows the generic devices header until the first non-empty rate arrives.
        /// </summary>
        private string _currentDevicesLabel = Resources.Localization.Resources.DevicesHeader;
        public string CurrentDevicesLabel
        {
            get => _currentDevicesLabel;
            private set => SetProperty(ref _currentDevicesLabel, value);
        }

        public IDevicesPageViewModel OlinkDevicesPage { get; }
        public ISystemDevicesPageViewModel SystemDevicesPage { get; }
        public IOSDDevicesPageViewModel OSDDevicesPage { get; }
        public IImportPageViewModel ImportPage { get; }
        public IOEMDevicesPageViewModel OEMDevicesPage { get; }
        public ISynchPageViewModel SynchPage { get; }
        public ITrassirDevicesPageViewModel TrassirDevicesPage { get; }
        /// <summary>
        /// For a device named "X" with derivative "Y" and version string "1.2", this yields
        /// "X-Y_v1.2".
        /// </summary>
        private static string GetFirmwareNameForFirmwareUpdater(IDevice d) => $"{d.Name}-{d.DevicesFirmware.Derivatives.Name}_v{d.DevicesFirmware.VersionString}";
        private Logger Logger { get; }

        public DevicesMainTabViewModel(ISystemDevicesPageViewModel systemDevicesPage,
            IOSDDevicesPageViewModel osdDevicesPage,
            IDevicesPageViewModel olinkDevicesPage,
            IMessageDialogService messageDialogService,
            INavigliDialogService navigliDialogService,
            IFilePickerService filePickerService,
            IEventLogNotificationViewModel eventLogNotificationService,
            ExportEntityService<BaseEntity> exportEntityService,
            IImportPageViewModel importPage,
            IProductPortsObserver portsManager,
            IOEMDevicesPageViewModel oemDevicesPage,
            ISynchPageViewModel synchPage, 
            IVirtualRecorderViewModel virtualRecorderViewModel,
            ITrassirDevicesPageViewModel trassirDevicesPage,
            TrassirDeviceRepository trassirDeviceRepository)
        {
            Logger = LoggerFactory.CreateLogger(LoggerNames.DevicesMainTabFindCommand);
            SystemDevicesPage = systemDevicesPage;
            OSDDevicesPage = osdDevicesPage;
            OlinkDevicesPage = olinkDevicesPage;
            _confirmationDialogService = messageDialogService;
            _navigliDialogService = navigliDialogService;
            _filePickerService = filePickerService;
            _eventLogNotificationViewModel = eventLogNotificationService;
            _exportEntityService = exportEntityService;
            _virtualRecorderViewModel = virtualRecorderViewModel;
            _trassirDeviceRepository = trassirDeviceRepository;
            ImportPage = importPage;
            this._portsManager = portsManager;
            OEMDevicesPage = oemDevicesPage;
            SynchPage = synchPage;
            TrassirDevicesPage = trassirDevicesPage;
            
            // Subscriptions are set up on a thread-pool task, so the constructor returns before
            // the handlers are attached.
            Task.Run(() =>
            {
                // Runs on any property change, but acts only while ControlState is Disconnected,
                // so further property changes during a disconnect repeat the resync.
                virtualRecorderViewModel.PropertyChanged += delegate(object? _, PropertyChangedEventArgs _)
                {
                    if (virtualRecorderViewModel.ControlState == ViewModels.ObjectsInterfaces.VirtualRecorder.ControlState.Disconnected)
                    { 
                        // The null-conditional call skips caching when no device is registered for
                        // the recorder's model type.
                        DevicesSynchronizerSingleton
                            .Instance
                            .GetSingleByModelType(virtualRecorderViewModel.DeviceModelType)?
                            .OnlyToCache();

                        // Ownerships are re-synced after the recorder device is moved to cache,
                        // and the current rate is then reapplied. For an unchanged non-empty rate,
                        // TabDeviceSelected only reaches its OLINK5 factory lookup, because
                        // neither branch below it runs.
                        DevicesSynchronizerSingleton.Instance.SyncOwnerships();
                        TabDeviceSelected(CurrentSamplingRate);

                        _eventLogNotificationViewModel.Write(Resources.Localization.LogMessages.VirtualRecorderTheBaseVersionHasBeenUpdated);
                    }
                };
                
                // The callback casts the recipient back to this type and stores the clock source
                // for ChangeFreqCommand to read later.
                BaseMessageHub.Instance.Default.Register<ClockSourceSelectedFromSettingsMessage>(this, (r,owner) =>
                {
                    ((DevicesMainTabViewModel)r)._newClockSource = owner.ClockSource;
                });
            });
            
            // LongRunning asks the scheduler for a dedicated thread for the Jeus4 MAC-check
            // subscription.
            Task.Factory.StartNew(() =>
            {
                DevicesSynchroBinder.Instance.SubscribeCheckMac(
                    DevicesSynchronizerSingleton.Instance.GetSingleByModelType(DeviceModelType.Jeus4));
            }, TaskCreationOptions.LongRunning); 
        }

        /// <summary>
        /// A null or Empty rate is ignored. The first real rate is only stored. A different rate
        /// rebuilds the client device list, stores the new rate and invalidates the device
        /// collections. An equal rate changes nothing beyond the OLINK5 factory lookup.
        /// </summary>
        private void TabDeviceSelected(Freq? sr)
        {
            if (sr is null || sr == Freq.Empty) return;
                        
            // This lookup happens before the rate comparison, so the OLINK5 factory is selected
            // even when the rate does not change.
            if(sr == Freq.OLINK5_12800x16)
                _currentFactory = DevicesTabFactoryLocator.Instance.GetFactory(OSD_OLINK_OLD);
            
            if (CurrentSamplingRate == Freq.Empty)
                CurrentSamplingRate = sr ?? Freq.Empty;                
            else if(sr != CurrentSamplingRate)
            {
                // The key uses the outgoing rate, because CurrentSamplingRate is updated only
                // afterwards; with OLINK3_38400 the OSD Ethernet device name is used instead of
                // the rate value.
                _clientDevices.Change(Freq.OLINK3_38400 == CurrentSamplingRate 
                    ? (osdEthDevice!).Name
                    : CurrentSamplingRate.GetTypedValue(), 
                    DevicesTabCacheHelper.Instance.GetOlink_OSDCache().Items);

                // Clearing and then adding the range replaces the contents in place, so bindings
                // to the observable collection stay attached.
                _observableCollectionClientDevices1 = _clientDevices.SelectedClientDevice;
                _observableCollectionClientDevices.Clear();
                _observableCollectionClientDevices.AddRange(_observableCollectionClientDevices1);

                CurrentSamplingRate = sr ?? Freq.Empty;

                // The as-casts return null for a factory that is not IMultilanFactory, which makes
                // each Invalidate a no-op in that case.
                if (_currentFactory is not null)
                {
                    (_currentFactory as IMultilanFactory)?.OlinkDevices.Invalidate();
                    (_currentFactory as IMultilanFactory)?.SystemDevices.Invalidate();
                    (_currentFactory as IMultilanFactory)?.OsdEthDevices.Invalidate();
                    (_currentFactory as IMultilanFactory)?.OSDPersonalDevices.Invalidate();
                }
                
                // Without a multilan factory, the system devices page collection is invalidated
                // directly as the fallback.
                if(_currentFactory == null || (_currentFactory is not IMultilanFactory))
                    SystemDevicesPage.DevicesCollection.Invalidate();
                
                // Trassir devices are refreshed rather than invalidated, and only through a
                // multilan factory.
                if (CurrentSamplingRate == Freq.Trassir)
                    (_currentFactory as IMultilanFactory)?.TrassirDevices.Refresh();
            }
        }

        [Obsolete(@"The Method does not comply with the MVVM standards. here the model is disconnected from the ViewModel. Consider refactoring.", false)]
        private void CheckCurrentTabIsNewOrNotNull()
        {
            // OSD and OSDC models are removed only when a tab factory is present.
            if(_currentTabFactory != null)
                OSDDevicesPage.DevicesCollection.RemoveMany(OSDDevicesPage.DevicesCollection.Items.Where(o => o.Model is OSD or OSDC));

            // At OLINK5 rate, models used in OLINK5 but not in the third generation are removed
            // from the OLINK page.
            if(CurrentSamplingRate == Freq.OLINK5_12800x16)
                OlinkDevicesPage.DevicesCollection.RemoveMany(OlinkDevicesPage.DevicesCollection.Items.Where(o => o.Model is { UsedInOlink5: true, UsedInOlink3generation: false }));
        }

        private ICommand? _changeFreqCommand;
        public ICommand ChangeFreqCommand
        {
            get
            {
                // The command is created on first access and the same instance is returned
                // afterwards.
                return _changeFreqCommand ??= new AsyncRelayCommand(async ()  =>
                {
                    bool? isFreqVerified;

                    // Any non-null dialog result lets the device edits below proceed.
                    isFreqVerified = (bool?)await _navigliDialogService.ShowDialog((dialogBuilder) =>
                    {
                        INavigliDialogViewModel dialogViewModel;

                        // An OSD synch XLR source gets a two-button dialog; both Accept and Skip
                        // mark the device's frequency as not prohibited by software.
                        if (_newClockSource.IsClockFromOsdSynchXLR())
                        {
                            dialogBuilder.Title = Resources.Localization.DialogResources.DialogSynchFreqChangedIsVerified;
                        
                            dialogViewModel = dialogBuilder
                                .BuildWithGreenButton(
                                    Resources.Localization.DialogResources.DialogAccept,
                                    vm =>
                                    {
                                        ((IConfiguredDevice)vm.Device).FreqState = FreqStates.FreqOfferIsNotProhibitedBySoftware;
                                        return vm.DialogViewModel.RequestClose();
                                    })
                                .AddButtonWithDialog(
                                    Resources.Localization.DialogResources.DialogSkipVerification,
                                    vm =>
                                    {
                                        ((IConfiguredDevice)vm.Device).FreqState = FreqStates.FreqOfferIsNotProhibitedBySoftware;

                                        // Skip hands the device to the first chained extra dialog
                                        // of this type, so the follow-up dialog works on the same
                                        // device.
                                        IGreenButtonExtraDialogViewModel? unsucceses = vm.DialogViewModel
                                            .ContinueWithDialog
                                            .OfType<IGreenButtonExtraDialogViewModel>()
                                            .FirstOrDefault();

                                        unsucceses!.Device = vm.Device;

                                        return unsucceses;
                                    },
                                    forConfiguredDevice:true)
                                .Build();
                        }
                        else
                        {
                            // Other sources get a single Accept button, and the first chained
                            // dialog is returned instead of the built one.
                            dialogBuilder.Title = Resources.Localization.DialogResources.DialogSynchOtherFreqChanged;
                        
                            dialogViewModel = dialogBuilder.BuildWithGreenButton(Resources.Localization.DialogResources.DialogAccept, vm => vm.DialogViewModel.RequestClose())
                                .ContinueWithDialog
                                .First();
                        }
                        
                        return dialogViewModel;
                    });

                    // Edits run only when the dialog returned a value and a clock source has been
                    // received from settings.
                    if (isFreqVerified != null)
                        if (_newClockSource != string.Empty)
                            (_currentFactory as IMultilanFactory)?.OlinkDevices.Edit(m =>
                            {
                                // A concrete source marks OLINK devices as prohibited, registers
                                // the new clock master and rechecks cache priority; Wait or
                                // Default marks them as undeterminable and sends them to cache.
                                if (_newClockSource is not Resources.Localization.Common.Synchro.SynchWait and not Resources.Localization.Common.Synchro.Default)
                                {
                                    m.Where(d => d.Model?.DeviceType == DeviceType.OLINKDevice).ForEach(d => ((IConfiguredDevice)d).FreqState = FreqStates.SoftwareProhibitsTheProposedFrequency);
                                    ClockMaster.Instance.New(_newClockSource);

                                    CheckCachePriorityBing();
                                }
                                else
                                {
                                    m.Where(d => d.Model?.DeviceType == DeviceType.OLINKDevice)
                                     .ForEach(d =>
                                     {
                                         ((IConfiguredDevice)d).FreqState = FreqStates.FreqSoftCannotBeDeterminedInWaitMode_or_VerificationHasBeenSkipped;
                                         d.OnlyToCache();
                                     });
                                }

                                // For an XLR source, OLINK devices not used in OLINK5 are also
                                // sent to cache, after the branch above has run.
                                if (_newClockSource.IsClockFromOsdSynchXLR())
                                    m.Where(d => d.Model?.DeviceType == DeviceType.OLINKDevice)
                                     .Where(d => d.Model?.UsedInOlink5 == false)
                                     .ForEach(d => d.OnlyToCache());
                            });
                    
                })!;
            }
        }

        /// <summary>
        /// Uses the cached state first; otherwise, when the settings name "OSD", it falls back to
        /// the OLINK5 rate value, or to the select-source prompt.
        /// </summary>
        private string _clockSource = DevicesTabCacheHelper.Instance.GetState() 
            ?? (SettingsManager.DevicesSettings.ClockSourceSetting is "OSD" 
                ? Model.SamplingRate.Freq.OLINK5_12800x16.GetTypedValue() 
                : Resources.Localization.Common.Synchro.SelectSynchSource);
        /// <summary>
        /// Being expression-bodied, this property builds a new command on every read, unlike the
        /// cached ChangeFreqCommand.
        /// </summary>
        public ICommand SelectClockSourceCommand => new AsyncRelayCommand<object>(async args =>
        {
            SelectClockSourceCommandArgs? clockSourceArgs = args as SelectClockSourceCommandArgs;
            // Null arguments or arguments of another type end the command silently.
            if (clockSourceArgs is null) return;

            // The device's current sampling rate is passed along with the chosen source.
            Freq freq = clockSourceArgs.Device.SamplingRate;
            
            try
            {
                await clockSourceArgs.Device.SelectClockSource(clockSourceArgs.ClockSource, freq);
            }
            catch (CommunicationException ce)
            {
                // Only communication failures are shown to the user, with the exception message as
                // the dialog title; other exceptions propagate to the command.
                await _navigliDialogService.ShowDialog(dialogBuilder =>
                {
                    dialogBuilder.Title = ce.Message;
                    return dialogBuilder.BuildWithGreenButton(Resources.Localization.DialogResources.DialogAccept, vm => vm.DialogViewModel.RequestClose()).Build();
                });
            }
        })!;
        
        /// <summary>
        /// Stays empty until a settings message arrives; while it is empty, ChangeFreqCommand skips
        /// its device edits.
        /// </summary>
        private string _newClockSource = string.Empty;
        public ICommand? ChangeClockCommand { get; set; }

        private int _kadrsNumber;
        public int KadrsNumber
        {
            get => _kadrsNumber;
            // SetProperty notifies listeners only when the value actually changes.
            private set => SetProperty(ref _kadrsNumber, value);
        }

        private int _macw;
        public int Macw
        {
            get => _macw;
            // Like KadrsNumber, it can be set only inside this class and notifies listeners only
            // when the value changes.
            private set => SetProperty(ref _macw, value);
        }
    }
}
