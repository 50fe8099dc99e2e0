/*
 * Backs the app's menu bar. It copies state from many services into observable properties the view
 * binds to, and its relay commands pass menu actions back to those services. The constructor
 * stores the services, reads each mirrored value once and subscribes to its change event; events
 * from the stream, device and system services are moved onto the UI thread through the dispatcher
 * before a property is set. Changing the color mode, view mode or message-center flag pushes the
 * new value back into the service that owns it. Teaching tip visibility is read live from the tips
 * service. The import and export commands accept the save/load tip before they do their own work.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Model;
using Model.Analytics;
using Model.Controller;
using Model.StreamConnections;
using Model.SystemId;
using ViewModels.AutoUpdate;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.MessageCenter;
using ViewModels.Services.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;
using ViewModels.Teaching;
using ViewModels.Utils;

namespace ViewModels.MainWindow;

public partial class AppMenuBarViewModel : ObservableObject, IAppMenuBarViewModel
{
    private readonly IMainAppStateService _mainAppStateService;
    private readonly IAnalyticsService _analyticsService;
    private readonly IImportExportService _importExportService;
    private readonly IAppLifecycleService _appLifecycleService;
    private readonly ITeachingTipsService _teachingTipsService;
    private readonly INavigliDialogService _navigliDialogService;
    private readonly IGenericDialogService<IUserFeedbackDialogViewModel> _userFeedbackDialogService;
    private readonly IGenericDialogService<IAboutDialogViewModel> _aboutDialogService;
    private readonly IDebugWindowService _debugWindowService;
    private readonly IMessageCenterDisplayService _messageCenterDisplayService;
    private readonly IEventLogMessagesService _eventLogMessagesService;
    private readonly IAppThemeService _appThemeService;
    private readonly IAppViewModeService _viewModeService;
    private readonly IStreamConnectionsService _streamConnectionsService;
    private readonly IUserGuideService _userGuideService;
    private readonly IDispatcherService _dispatcherService;
    private readonly IFilteredDevicesService _onlineDevicesService;
    private readonly IDeviceSystemService _deviceSystemService;
    private readonly IGenericDialogService<IOrganiseDevicesDialogViewModel> _organiseDevicesDialogService;
    private readonly IUpdateSectionViewModel _updateSectionViewModel;

    /// <summary>
    /// For each mirrored value the constructor pairs an event subscription with a read of the
    /// current value, so the property is right both straight after construction and after later
    /// changes.
    /// </summary>
    public AppMenuBarViewModel(
        IAppSettingsService appSettingsService,
        IMainAppStateService mainAppStateService,
        IAnalyticsService analyticsService,
        IImportExportService importExportService,
        IAppLifecycleService appLifecycleService,
        ITeachingTipsService teachingTipsService,
        INavigliDialogService navigliDialogService,
        IGenericDialogService<IUserFeedbackDialogViewModel> userFeedbackDialogService,
        IGenericDialogService<IAboutDialogViewModel> aboutDialogService,
        IDebugWindowService debugWindowService,
        IMessageCenterDisplayService messageCenterDisplayService,
        IEventLogMessagesService eventLogMessagesService,
        IAppThemeService appThemeService,
        IAppViewModeService viewModeService,
        IStreamConnectionsService streamConnectionsService,
        IUserGuideService userGuideService,
        IDispatcherService dispatcherService,
        IFilteredDevicesService onlineDevicesService,
        IDeviceSystemService deviceSystemService,
        IGenericDialogService<IOrganiseDevicesDialogViewModel> organiseDevicesDialogService,
        IUpdateSectionViewModel updateSectionViewModel)
    {
        _mainAppStateService = mainAppStateService;
        _analyticsService = analyticsService;
        _importExportService = importExportService;
        _appLifecycleService = appLifecycleService;
        _teachingTipsService = teachingTipsService;
        _navigliDialogService = navigliDialogService;
        _userFeedbackDialogService = userFeedbackDialogService;
        _aboutDialogService = aboutDialogService;
        _debugWindowService = debugWindowService;
        _messageCenterDisplayService = messageCenterDisplayService;
        _eventLogMessagesService = eventLogMessagesService;
        _appThemeService = appThemeService;
        _viewModeService = viewModeService;
        _streamConnectionsService = streamConnectionsService;
        _userGuideService = userGuideService;
        _dispatcherService = dispatcherService;
        _onlineDevicesService = onlineDevicesService;
        _deviceSystemService = deviceSystemService;
        _organiseDevicesDialogService = organiseDevicesDialogService;
        _updateSectionViewModel = updateSectionViewModel;
        // The menu shows the saved modes, which the start has already applied.
        _colorMode = appThemeService.ColorMode;
        _viewMode = viewModeService.AppViewMode;

        ShowPreviewFeatures = appSettingsService.ShowPreviewFeatures;
        // Only the ShowPreviewFeatures setting is followed; changes to any other setting raise
        // this handler but leave the menu unchanged.
        appSettingsService.PropertyChanged += (_, args) =>
        {
            if (args.PropertyName == nameof(IAppSettingsService.ShowPreviewFeatures))
                ShowPreviewFeatures = appSettingsService.ShowPreviewFeatures;
        };

        // The handler ignores the event data and asks the service again. Setting
        // HasAnyAudioStreamConnection also re-evaluates RemoveAllAudioStreamConnectionsCommand
        // through its NotifyCanExecuteChangedFor attribute.
        _streamConnectionsService.StreamConnectionsChanged += (_, _) => _dispatcherService.EnqueueOnUiThread(
            () => HasAnyAudioStreamConnection = _streamConnectionsService.HasAnyAudioConnection());
        HasAnyAudioStreamConnection = _streamConnectionsService.HasAnyAudioConnection();

        // The live update takes its count from the event's All collection, while the first value
        // comes from GetDevices(). Either way the flag enables or disables ExportCommand; for
        // example, a change whose All holds zero devices greys out Export.
        _onlineDevicesService.DeviceCollectionChanged += (_, args) => _dispatcherService.EnqueueOnUiThread(
            () => HasAnyOnlineDevices = args.All.Count > 0);
        HasAnyOnlineDevices = _onlineDevicesService.GetDevices().Any();

        // The three tip properties have no backing field, so these notifications are their only
        // way to tell the view to re-read. Only the tips named in the change raise a notification.
        _teachingTipsService.TipsToShowChanged += (_, args) =>
        {
            if (args.ContainsTip(TeachingTip.SaveLoadGeneral))
            {
                OnPropertyChanged(nameof(TeachingTipSaveLoadGeneralIsVisible));
            }

            if (args.ContainsTip(TeachingTip.CbrMode))
            {
                OnPropertyChanged(nameof(TeachingTipCbrModeIsVisible));
            }

            if (args.ContainsTip(TeachingTip.OfflineSwitchMode))
            {
                OnPropertyChanged(nameof(TeachingTipOfflineSwitchModeIsVisible));
            }
        };

        // Setting the property here runs OnIsMessageCenterOpenedChanged, which calls the display
        // service again with the same state. The toolkit skips that callback when the value is
        // already equal, so it only runs when the menu's copy was out of step.
        _messageCenterDisplayService.StateChanged += (_, args) => IsMessageCenterOpened = args.IsOpen;

        _eventLogMessagesService.StateUpdated += (_, args) =>
        {
            MessageCenterHighestMessageLevel = args.HighestMessageLevel;
            MessageCenterMessageCounter = args.MessageCounter;
        };
        // Read after subscribing, so these give the starting values until the first StateUpdated
        // arrives.
        MessageCenterHighestMessageLevel = _eventLogMessagesService.HighestMessageLevel;
        MessageCenterMessageCounter = _eventLogMessagesService.MessageCounter;

        // Both events come on the model's threads; the menu follows them on the UI thread, so the
        // handlers subscribed after this one (the organise dialog's) still run.
        _deviceSystemService.SelectedSystemChanged += (_, _) => _dispatcherService.EnqueueOnUiThread(() => SelectedSystem = _deviceSystemService.SelectedSystem);
        // Each change takes a fresh snapshot of the available systems. If the selected system's Id
        // is no longer among them, the service is told to select nothing rather than
        // SelectedSystem being cleared here. For example, with systems A and B and B selected,
        // removing B leaves Systems as [A] and calls SelectSystem(null).
        _deviceSystemService.CollectionChanged += (_, _) => _dispatcherService.EnqueueOnUiThread(() =>
        {
            // ToList gives a new list reference every time, so the generated setter always sees a
            // different value and notifies the view.
            Systems = _deviceSystemService.AvailableSystems.ToList();
            if (SelectedSystem != null && !Systems.Any(system => system.Id == SelectedSystem.Id))
            {
                _deviceSystemService.SelectSystem(null);
            }
        });
        Systems = _deviceSystemService.AvailableSystems.ToList();
        SelectedSystem = _deviceSystemService.SelectedSystem;
    }

    public IMainAppStateService AppState => _mainAppStateService;

    public IUpdateSectionViewModel UpdateSectionVM => _updateSectionViewModel;

    /// <summary>
    /// Evaluated on every read, so the view sees the current answer once the TipsToShowChanged
    /// handler raises the notification.
    /// </summary>
    public bool TeachingTipSaveLoadGeneralIsVisible => _teachingTipsService.ShouldShow(TeachingTip.SaveLoadGeneral);

    public bool TeachingTipCbrModeIsVisible => _teachingTipsService.ShouldShow(TeachingTip.CbrMode);

    public bool TeachingTipOfflineSwitchModeIsVisible => _teachingTipsService.ShouldShow(TeachingTip.OfflineSwitchMode);

    [ObservableProperty]
    private bool _showPreviewFeatures;

    [ObservableProperty]
    private ColorMode _colorMode;

    /// <summary>
    /// Writes the chosen mode through to the theme service.
    /// </summary>
    partial void OnColorModeChanged(ColorMode value)
    {
        _appThemeService.ColorMode = value;
    }

    [ObservableProperty]
    private AppViewMode _viewMode;

    /// <summary>
    /// Writes the chosen view mode through to the view mode service.
    /// </summary>
    partial void OnViewModeChanged(AppViewMode value)
    {
        _viewModeService.AppViewMode = value;
    }

    [ObservableProperty]
    private DeviceSystem? _selectedSystem;

    [ObservableProperty]
    private List<DeviceSystem> _systems;

    /// <summary>
    /// Within this class it is only set to true, by OpenSystemIdDropdownCommand.
    /// </summary>
    [ObservableProperty]
    private bool _isSystemIdDropdownOpen;

    [ObservableProperty]
    private bool _isMessageCenterOpened;

    /// <summary>
    /// Carries a change of the flag, whether from the view or from the hotkey command, into the
    /// display service.
    /// </summary>
    partial void OnIsMessageCenterOpenedChanged(bool value)
    {
        if (value)
        {
            _messageCenterDisplayService.OpenMessageCenter();
        }
        else
        {
            _messageCenterDisplayService.CloseMessageCenter();
        }
    }

    /// <summary>
    /// Mirrors the event log service's highest level; it is nullable, matching the service's value.
    /// </summary>
    [ObservableProperty]
    private EventLogLevel? _messageCenterHighestMessageLevel;

    [ObservableProperty]
    private int _messageCenterMessageCounter;

    /// <summary>
    /// Besides notifying the view, each change re-queries the CanExecute of the command named in
    /// the attribute.
    /// </summary>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(RemoveAllAudioStreamConnectionsCommand))]
    private bool _hasAnyAudioStreamConnection;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(ExportCommand))]
    private bool _hasAnyOnlineDevices;

    /// <summary>
    /// The tip's visibility is read once at the start, so the tip's state when the command runs
    /// picks the branch.
    /// </summary>
    [RelayCommand]
    private async Task ToggleOnlineMode()
    {
        // When the offline switch tip is showing, the toggle counts as following the tip, which
        // takes the app to offline mode.
        if (TeachingTipOfflineSwitchModeIsVisible)
        {
            _teachingTipsService.Accept(TeachingTip.OfflineSwitchMode, TeachingTipAnalyticsBehavior.AsFollowedAction);
            await _mainAppStateService.TeachingEnterOnlineModeAsync();
        }
        else
        {
            // With no tip showing, the app state service decides which way to switch.
            await _mainAppStateService.ToggleOnlineModeAsync();
        }
    }

    /// <summary>
    /// The command does not set SelectedSystem itself. The menu's copy changes only when the
    /// service raises SelectedSystemChanged and the dispatched handler runs.
    /// </summary>
    [RelayCommand]
    private void SelectSystem(DeviceSystem deviceSystem)
    {
        _deviceSystemService.SelectSystem(deviceSystem);
    }

    [RelayCommand]
    private async Task OrganiseDevices() => await _organiseDevicesDialogService.ShowDialog();

    [RelayCommand]
    private void OpenSystemIdDropdown() => IsSystemIdDropdownOpen = true;

    /// <summary>
    /// The tip commands below pass TeachingTipAnalyticsBehavior.Default, because the user answered
    /// the tip directly. The import, export and toggle commands pass AsFollowedAction when they act
    /// on a visible tip.
    /// </summary>
    [RelayCommand]
    private void TeachingTipSaveLoadGeneralRemindLater()
    {
        _teachingTipsService.RemindLater(TeachingTip.SaveLoadGeneral, TeachingTipAnalyticsBehavior.Default);
    }

    [RelayCommand]
    private void TeachingTipSaveLoadGeneralAccept()
    {
        _teachingTipsService.Accept(TeachingTip.SaveLoadGeneral, TeachingTipAnalyticsBehavior.Default);
    }

    [RelayCommand]
    private void TeachingTipCbrModeRemindLater()
    {
        _teachingTipsService.RemindLater(TeachingTip.CbrMode, TeachingTipAnalyticsBehavior.Default);
    }

    [RelayCommand]
    private void TeachingTipCbrModeAccept()
    {
        _teachingTipsService.Accept(TeachingTip.CbrMode, TeachingTipAnalyticsBehavior.Default);
    }

    [RelayCommand]
    private void TeachingTipOfflineSwitchModeRemindLater()
    {
        _teachingTipsService.RemindLater(TeachingTip.OfflineSwitchMode, TeachingTipAnalyticsBehavior.Default);
    }

    [RelayCommand]
    private void TeachingTipOfflineSwitchModeDismiss()
    {
        _teachingTipsService.Dismiss(TeachingTip.OfflineSwitchMode, TeachingTipAnalyticsBehavior.Default);
    }

    [RelayCommand]
    private async Task TeachingTipOfflineSwitchModeAccept()
    {
        // Accepting the tip records the choice first and then enters offline mode. This matches the
        // toggle path when the tip is visible.
        _teachingTipsService.Accept(TeachingTip.OfflineSwitchMode, TeachingTipAnalyticsBehavior.Default);
        await _mainAppStateService.TeachingEnterOnlineModeAsync();
    }

    /// <summary>
    /// A menu click passes no argument, so hotKeyArg.HasValue tells analytics whether a keyboard
    /// shortcut started the load. The tip is accepted before the file picker opens, so it is
    /// recorded even if the picker is cancelled.
    /// </summary>
    [RelayCommand]
    private async Task Import(HotKeyCommandArgs? hotKeyArg)
    {
        if (TeachingTipSaveLoadGeneralIsVisible)
        {
            _teachingTipsService.Accept(TeachingTip.SaveLoadGeneral, TeachingTipAnalyticsBehavior.AsFollowedAction);
        }

        _analyticsService.ReportHotkeyInteraction(HotkeyAction.Menu_LoadNetworkState, hotKeyArg.HasValue);
        await _importExportService.ImportWithFilePicker();
    }

    /// <summary>
    /// Follows the same steps as Import and reports the same HotkeyAction, but loads through the
    /// offline file picker.
    /// </summary>
    [RelayCommand]
    private async Task ImportOffline(HotKeyCommandArgs? hotKeyArg)
    {
        if (TeachingTipSaveLoadGeneralIsVisible)
        {
            _teachingTipsService.Accept(TeachingTip.SaveLoadGeneral, TeachingTipAnalyticsBehavior.AsFollowedAction);
        }

        _analyticsService.ReportHotkeyInteraction(HotkeyAction.Menu_LoadNetworkState, hotKeyArg.HasValue);
        await _importExportService.LoadOfflineWithFilePicker();
    }

    /// <summary>
    /// Enabled only while HasAnyOnlineDevices is true. The current online mode is passed to the
    /// export, and the generated async command hands back the Uri the service returns.
    /// </summary>
    [RelayCommand(CanExecute = nameof(HasAnyOnlineDevices))]
    private async Task<Uri?> Export(HotKeyCommandArgs? hotKeyArg)
    {
        if (TeachingTipSaveLoadGeneralIsVisible)
        {
            _teachingTipsService.Accept(TeachingTip.SaveLoadGeneral, TeachingTipAnalyticsBehavior.AsFollowedAction);
        }

        _analyticsService.ReportHotkeyInteraction(HotkeyAction.Menu_SaveNetworkState, hotKeyArg.HasValue);
        return await _importExportService.ExportWithFilePicker(_mainAppStateService.IsOnlineMode);
    }

    [RelayCommand]
    private async Task SendFeedback() => await _userFeedbackDialogService.ShowDialog();

    [RelayCommand]
    private async Task About()
    {
        // The report is sent before the dialog opens, so it counts openings whether or not the
        // dialog is later closed.
        _analyticsService.ReportOpenAboutDialog();
        await _aboutDialogService.ShowDialog();
    }

    [RelayCommand]
    private void Help(HotKeyCommandArgs? hotKeyArg)
    {
        _analyticsService.ReportHotkeyInteraction(HotkeyAction.Menu_Help, hotKeyArg.HasValue);
        _userGuideService.OpenUserGuide();
    }

    /// <summary>
    /// Enabled only while HasAnyAudioStreamConnection is true. The flag itself is updated from the
    /// StreamConnectionsChanged handler, not by this command.
    /// </summary>
    [RelayCommand(CanExecute = nameof(HasAnyAudioStreamConnection))]
    private async Task RemoveAllAudioStreamConnections() => await _streamConnectionsService.UnbindAllAudioConnections();

    /// <summary>
    /// Analytics are always reported, but the flag flips only when a hotkey argument is present.
    /// For example, a hotkey press with the message center closed sets the flag to true, and
    /// OnIsMessageCenterOpenedChanged then opens it. A call without an argument only reports.
    /// </summary>
    [RelayCommand]
    private void ToggleIsMessageCenterOpenedHotKey(HotKeyCommandArgs? hotKeyArg)
    {
        _analyticsService.ReportHotkeyInteraction(HotkeyAction.Main_EventLogToggle, hotKeyArg.HasValue);
        if (hotKeyArg.HasValue)
        {
            IsMessageCenterOpened = !IsMessageCenterOpened;
        }
    }

    /// <summary>
    /// Unlike About and Help, these two commands send no analytics before calling their service.
    /// </summary>
    [RelayCommand]
    private void Debug() => _debugWindowService.ShowDebugWindow();

    [RelayCommand]
    private void ExitApplication() => _appLifecycleService.Exit();
}
