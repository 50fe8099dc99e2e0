/*
 * Runs the main window: it holds a fixed list of five tabs, tracks which one is selected, and
 * moves that selection in response to navigation requests, hotkeys, online-mode changes and
 * teaching-tip buttons. Every assignment to SelectedTab goes through OnSelectedTabChanged, which
 * flags only the new tab as selected, informs the navigation service, reports an analytics view
 * and recomputes which teaching tips are visible. The constructor wires service events to these
 * paths. Window closing goes through ConfirmClosingWarningAsync, which can cancel the close,
 * export first, or close directly.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Model.Analytics;
using Model.Controller;
using Model.OnlineMode;
using NLog;
using ViewModels.Devices;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.MainWindow;
using ViewModels.MessageCenter;
using ViewModels.Navigation;
using ViewModels.Overview;
using ViewModels.Routing;
using ViewModels.Services.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;
using ViewModels.Teaching;
using ViewModels.Utils;

namespace ViewModels.DialogsAndWindows;

public partial class MainWindowViewModel : ObservableObject, IMainWindowViewModel
{
    private readonly NLog.Logger _logger;
    private readonly IMainAppStateService _mainAppStateService;
    private readonly INavigationService _navigationService;
    private readonly IMessageCenterDisplayService _messageCenterDisplayService;
    private readonly IAppSettingsService _settingsService;
    private readonly IAnalyticsService _analyticsService;
    private readonly INavigliDialogService _navigliDialogService;
    private readonly IChangeTrackingService _changeTrackingService;
    private readonly ITeachingTipsService _teachingTipsService;
    private readonly IAppTabErrorsNotificationService _appTabsErrorNotificationService;
    private readonly IImportExportService _importExportService;

    /// <summary>
    /// The order of this list sets both the hotkey index order and the forward/backward cycling
    /// order.
    /// </summary>
    private readonly ObservableCollection<IAppTab> _tabs;
    private readonly IAppMenuBarViewModel _menuBarViewModel;
    private readonly IAppStatusBarViewModel _statusBarViewModel;
    private readonly IMessageCenterViewModel _messageCenterViewModel;

    /// <summary>
    /// Generated observable properties; assigning SelectedTab runs the OnSelectedTabChanged partial
    /// method.
    /// </summary>
    [ObservableProperty] private object? _content;
    [ObservableProperty] private IAppTab? _selectedTab;
    [ObservableProperty] private string? _switchingModeText;
    [ObservableProperty] private bool _isOfflineModeTipVisible;
    [ObservableProperty] private bool _isDiagonalConnectionTipVisible;
    [ObservableProperty] private bool _isMessageCenterSectionVisible;

    public MainWindowViewModel(NLog.Logger logger,
        IMainAppStateService mainAppStateService,
        INavigationService navigationService,
        IMessageCenterDisplayService messageCenterDisplayService,
        IAppSettingsService settingsService,
        IAnalyticsService analyticsService,
        INavigliDialogService navigliDialogService,
        IChangeTrackingService changeTrackingService,
        ITeachingTipsService teachingTipsService,
        IAppTabErrorsNotificationService appTabsErrorNotificationService,
        IImportExportService importExportService,
        IAppMenuBarViewModel menuBarViewModel,
        IAppStatusBarViewModel statusBarViewModel,
        IMessageCenterViewModel messageCenterViewModel,
        AppTabsContainer tabsContainer,
        INavigationService navigationRequestsRouter,
        IDifferentClockDomainsDialogService differentClockDomainsDialogService,
        ILocalizationService localizationService)
    {
        _logger = logger;
        _mainAppStateService = mainAppStateService;
        _navigationService = navigationService;
        _messageCenterDisplayService = messageCenterDisplayService;
        _settingsService = settingsService;
        _analyticsService = analyticsService;
        _navigliDialogService = navigliDialogService;
        _changeTrackingService = changeTrackingService;
        _teachingTipsService = teachingTipsService;
        _appTabsErrorNotificationService = appTabsErrorNotificationService;
        _importExportService = importExportService;
        _menuBarViewModel = menuBarViewModel;
        _statusBarViewModel = statusBarViewModel;
        _messageCenterViewModel = messageCenterViewModel;

        _tabs = new ObservableCollection<IAppTab>
        {
            tabsContainer.OverviewTabViewModel,
            tabsContainer.RoutingTabViewModel,
            tabsContainer.DevicesTabViewModel,
            tabsContainer.NetworkTabViewModel,
            tabsContainer.ChannelBasedRoutingTabViewModel
        };

        // Must come after _tabs is built, because OnSelectedTabChanged iterates _tabs to update
        // each tab's selection flag.
        SelectedTab = tabsContainer.DevicesTabViewModel;

        InvalidateShownTeachingTips();

        // Only a dialog result of true requests navigation from the current tab to the devices
        // tab; false or null leaves the selection as it is.
        differentClockDomainsDialogService.DialogOpenRequest += async (_, _) =>
        {
            if (await differentClockDomainsDialogService.ShowDialog() is true)
            {
                navigationService.Navigate(NavigationRequest.From(SelectedTab).ToDevicesTab());
            }
        };
        // Requests raised on this router are resolved to a tab by
        // NavigationRequestsRouterOnNavigationRequested.
        navigationRequestsRouter.NavigationRequested += NavigationRequestsRouterOnNavigationRequested;
        _mainAppStateService.OnlineModeChange += (_, args) =>
        {
            // After the mode switch the current tab may no longer be selectable, so selection
            // falls back to the devices tab; SelectedTab is assumed non-null here.
            if (!SelectedTab!.IsTabSelectable)
            {
                SelectedTab = tabsContainer.DevicesTabViewModel;
            }
        };
        _teachingTipsService.TipsToShowChanged += (_, args) =>
        {
            // The visibility flags are recomputed only when the change concerns one of the two
            // tips this window shows.
            if (args.ContainsTipFunc([TeachingTip.OfflineOpenDevicesTab, TeachingTip.DiagonalConnections]))
            {
                InvalidateShownTeachingTips();
            }
        };
        // The docked section is shown only while the message center is open and not floating.
        _messageCenterDisplayService.StateChanged += (_, args) => IsMessageCenterSectionVisible = args.IsOpen && !args.IsFloating;
    }

    #region IMainWindowViewModel

    public bool SwitchModeCommandExecuted { get; set; }

    public bool HasUnsavedChanges => _changeTrackingService.HasUnsavedChanges;

    public ObservableCollection<IAppTab> Tabs => _tabs;

    public IAppSettingsService Settings => _settingsService;

    public IMessageCenterViewModel MessageCenterVM => _messageCenterViewModel;

    public IAppMenuBarViewModel AppMenuBarVM => _menuBarViewModel;

    public IAppStatusBarViewModel AppStatusBarVM => _statusBarViewModel;

    public IMainAppStateService AppState => _mainAppStateService;

    public AppTabErrors TabErrors => _appTabsErrorNotificationService.TabErrors;

    /// <summary>
    /// Closes the message center as the window closes.
    /// </summary>
    [RelayCommand]
    private void WindowClosing()
    {
        _messageCenterDisplayService.CloseMessageCenter();
    }

    /// <summary>
    /// A null result (dialog dismissed) or CANCEL keeps the window open. SAVE opens the export file
    /// picker, and if the picker returns no path the close is also cancelled. Any other result
    /// skips the export.
    /// </summary>
    public async Task<MainWindowClosingWarningResult> ConfirmClosingWarningAsync()
    {
        var dialogResult = await _navigliDialogService.ShowDialog<IUnsavedChangesConfirmationDialogViewModel>().ConfigureAwait(true);

        if (dialogResult is null or UnsavedChangesConfirmationDialogViewModel.DialogResult.CANCEL)
        {
            return MainWindowClosingWarningResult.CancelClosing;
        }

        if (dialogResult is UnsavedChangesConfirmationDialogViewModel.DialogResult.SAVE)
        {
            var filePath = await _importExportService.ExportWithFilePicker(_mainAppStateService.IsOnlineMode, null);

            if (filePath == null)
            {
                return MainWindowClosingWarningResult.CancelClosing;
            }
        }

        // Reached after a successful export or any other non-cancel choice, so change tracking is
        // notified before the window is allowed to close.
        _changeTrackingService.NotifySaveChanges();
        return MainWindowClosingWarningResult.CloseWindow;
    }

    [RelayCommand]
    private void DismissOfflineModeTip()
    {
        _teachingTipsService.Dismiss(TeachingTip.OfflineOpenDevicesTab);
    }

    [RelayCommand]
    private void RemindLaterOfflineModeTip()
    {
        _teachingTipsService.RemindLater(TeachingTip.OfflineOpenDevicesTab);
    }

    [RelayCommand]
    private void AcceptOfflineModeTip()
    {
        _teachingTipsService.Accept(TeachingTip.OfflineOpenDevicesTab);
        // Selects the first devices tab in the list; if none exists, SelectedTab becomes null and
        // no tab is flagged selected.
        SelectedTab = _tabs.FirstOrDefault(new Func<IAppTab, bool>(value => value is IDevicesMainTabViewModel));
    }

    [RelayCommand]
    private void RemindLaterDiagonalConnectionTip()
    {
        _teachingTipsService.RemindLater(TeachingTip.DiagonalConnections);
    }

    [RelayCommand]
    private void AcceptDiagonalConnectionTip()
    {
        _teachingTipsService.Accept(TeachingTip.DiagonalConnections);
    }

    /// <summary>
    /// A true flag reports Main_SelectTab and false or null reports Main_NextPreviousTab. Both pass
    /// false as the hotkey argument.
    /// </summary>
    [RelayCommand]
    private void ReportMainTabChangedByClick(bool? isFromHotKey)
    {
        if (isFromHotKey.GetValueOrDefault())
        {
            _analyticsService.ReportHotkeyInteraction(HotkeyAction.Main_SelectTab, false);
        }
        else
        {
            _analyticsService.ReportHotkeyInteraction(HotkeyAction.Main_NextPreviousTab, false);
        }
    }

    [RelayCommand]
    private void SelectMainTab(object? hotKeyCommandParemeter)
    {
        // Recorded only so the analytics report below can tell a hotkey from another caller.
        var isHotKeyCommand = HotKeyCommandArgs.IsHotKeyCommandArgs(hotKeyCommandParemeter, out _);
        IAppTab? selectedTab = null;

        // The index counts visible tabs only. If the second tab is hidden, index 1 picks the third
        // tab in _tabs. An out-of-range index gives null.
        if (hotKeyCommandParemeter is HotKeyCommandArgs { Value: int indexToSelect })
        {
            selectedTab = _tabs.Where(tab => tab.IsTabVisible).ElementAtOrDefault(indexToSelect);
        }

        // A non-int parameter, an out-of-range index or an unselectable tab leaves the selection
        // unchanged and reports nothing.
        if (selectedTab != null && _tabs.Contains(selectedTab) && selectedTab.IsTabSelectable)
        {
            _analyticsService.ReportHotkeyInteraction(HotkeyAction.Main_SelectTab, isHotKeyCommand);
            SelectedTab = selectedTab;
        }
    }

    [RelayCommand]
    private void ToggleMainTabHotKey(MainWindowTabToggleDirection direction)
    {
        var tabsCyclableViewModel = _tabs.Where(CanSelectTabCycled).ToList();

        // With fewer than two cyclable tabs there is nothing to move to.
        if (tabsCyclableViewModel.Count < 2)
            return;

        var indexOfSelectedTab = tabsCyclableViewModel.FindIndex(x => x.IsTabSelected);
        // If the selected tab is not in the cyclable set, for example because it is hidden, the
        // hotkey does nothing.
        if (indexOfSelectedTab == -1)
            return;

        _analyticsService.ReportHotkeyInteraction(HotkeyAction.Main_NextPreviousTab, true);

        var increment = direction == MainWindowTabToggleDirection.Forward ? 1 : -1;
        // Adding Count keeps the sum non-negative when stepping back from 0. With 3 tabs, backward
        // from 0 gives (0 - 1 + 3) % 3 = 2, the last tab, and forward from 2 gives (2 + 1 + 3) % 3
        // = 0.
        var nextTabIndex = (indexOfSelectedTab + increment + tabsCyclableViewModel.Count) % tabsCyclableViewModel.Count;
        SelectedTab = tabsCyclableViewModel[nextTabIndex];
    }

    private bool CanSelectTabCycled(IAppTab value)
    {
        // Debug mode lets hidden but selectable tabs join the cycle.
        return value.IsTabSelectable && (value.IsTabVisible || _mainAppStateService.IsDebug);
    }

    #endregion

    /// <summary>
    /// On null, every tab's flag is cleared and the navigation service is still notified, but
    /// analytics and the tip refresh are skipped.
    /// </summary>
    partial void OnSelectedTabChanged(IAppTab? value)
    {
        foreach (var placeHolderTabsContainer in _tabs)
        {
            placeHolderTabsContainer.IsTabSelected = placeHolderTabsContainer == value;
        }

        _navigationService.NotifyTabChanged(value);

        if (value == null)
        {
            return;
        }

        _analyticsService?.ReportView(value.AnalyticsFromTab());

        InvalidateShownTeachingTips();
    }

    private void NavigationRequestsRouterOnNavigationRequested(object? sender, NavigationRequestedEventArgs navigationRequestedEventArgs)
    {
        // Places with no matching tab map to null and are ignored.
        var tabType = navigationRequestedEventArgs.TargetPlace.ToTabType();
        if (tabType == null)
        {
            return;
        }

        // Matched by runtime type, so the first tab implementing the target type wins.
        var existingPlaceholder = _tabs.FirstOrDefault(tabType.IsInstanceOfType);

        if (existingPlaceholder == null || !existingPlaceholder.IsTabSelectable)
        {
            return;
        }

        // The tab is selected before ProcessNavigation runs, so it is already active while it
        // handles the rest of the request.
        SelectedTab = existingPlaceholder;

        if (SelectedTab is INavigationAware navigationAware)
        {
            navigationAware.ProcessNavigation(navigationRequestedEventArgs);
        }
    }

    public void InvalidateShownTeachingTips()
    {
        // The offline tip can appear on any tab except the devices tab. The diagonal-connection
        // tip appears only on the overview or routing tab. Both also require the tips service to
        // allow showing them.
        IsOfflineModeTipVisible = this.SelectedTab is not IDevicesMainTabViewModel &&
                                                    _teachingTipsService.ShouldShow(TeachingTip.OfflineOpenDevicesTab);
        IsDiagonalConnectionTipVisible = (this.SelectedTab is IOverviewMainTabViewModel || this.SelectedTab is IRoutingMainTabViewModel) &&
                                                  _teachingTipsService.ShouldShow(TeachingTip.DiagonalConnections);
    }
}
