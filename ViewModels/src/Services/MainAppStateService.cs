/*
 * Keeps the app's online/offline mode and busy state in step with the online mode service and the
 * controller's pending operations, and drives mode switches. Service events write
 * OperationModeInService and IsProcessingInService on the UI thread. The property-change override
 * then recomputes IsOnlineMode, IsOfflineMode and IsProcessing from those values and from
 * IsOperationModeChangeInProgress, and raises OnlineModeChange and IsProcessingChanged. Switch
 * requests may show a confirmation dialog and export before they set _desiredState and the
 * in-progress flag and call the service. A processing-off report is held back until 950 ms after
 * its processing-on, so short operations still show as busy.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Communication.Exceptions;
using CommunityToolkit.Mvvm.ComponentModel;
using Model;
using Model.Analytics;
using Model.Controller;
using Model.OnlineMode;
using ViewModels.DialogsAndWindows;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.Services.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;

namespace ViewModels.Services;

public partial class MainAppStateService : ObservableObject, IMainAppStateService
{
    private static readonly string _offlineModeErrorMessageKey = "OfflineMode_Error_Content";
    private static readonly string _offlineModeErrorMessageOkKey = "Dialog_Ok";
    private static readonly string _offlineModeErrorMessageHelpKey = "OfflineMode_Error_Troubleshooting";

    /// <summary>
    /// Shortest time the service's busy state stays on. A shorter operation keeps it on until this
    /// much time has passed since it started.
    /// </summary>
    private static readonly TimeSpan _minimumProcessingDuration = TimeSpan.FromMilliseconds(950);

    private readonly IDevicesService _devicesService;
    private readonly IOnlineModeStateService _onlineModeStateService;
    private readonly IDispatcherService _dispatcherService;
    private readonly IImportExportService _importExportService;
    private readonly INavigliDialogService _navigliDialogService;
    private readonly IUserGuideService _userGuideService;
    private readonly IAnalyticsService _analyticsService;

    /// <summary>
    /// The mode shown is the online mode service's, from its present state on.
    /// </summary>
    /// <param name="pendingOperationService">The controller's pending operations; the start hands it in.</param>
    public MainAppStateService(
        IDevicesService devicesService,
        IOnlineModeStateService onlineModeStateService,
        IDispatcherService dispatcherService,
        IImportExportService importExportService,
        INavigliDialogService navigliDialogService,
        IUserGuideService userGuideService,
        IAnalyticsService analyticsService,
        IPendingOperationService? pendingOperationService = null)
    {
        _devicesService = devicesService;
        _onlineModeStateService = onlineModeStateService;
        _dispatcherService = dispatcherService;
        _importExportService = importExportService;
        _navigliDialogService = navigliDialogService;
        _userGuideService = userGuideService;
        _analyticsService = analyticsService;
        // Each mode change from the service is first reported to analytics and then copied to
        // OperationModeInService on the UI thread.
        _onlineModeStateService.OperationModeChanged += (_, e) => OnOperationModeChanged(e);
        OperationModeInService = _onlineModeStateService.State;
        // The controller's pending operations keep the app busy while they run.
        if (pendingOperationService != null)
            pendingOperationService.IsProcessingChanged += (_, e) => OnProcessingChanged(e);
    }

    /// <summary>
    /// Target mode of the switch now under way; it is sent as the desired state with
    /// OnlineModeChange.
    /// </summary>
    private OperationMode _desiredState;
    /// <summary>
    /// Earliest time a processing-off report may take effect; set when processing turns on.
    /// </summary>
    private DateTime _pendingOperationDeadline;
    /// <summary>
    /// Cancels a processing-off that is still waiting, once a newer processing report arrives.
    /// </summary>
    private CancellationTokenSource _pendingOperationDurationCancellationTokenSrc = new();

    public event EventHandler<AppModeChangingEventArgs>? OnlineModeChange;

    public event EventHandler<AppProcessingChangedEventArgs>? IsProcessingChanged;

    /// <summary>
    /// Set by the start from --debug.
    /// </summary>
    public bool IsDebug { get; init; }

    public bool ReportAppProcessingChangedEvents { get; set; }

    /// <summary>
    /// Set only by InvalidateOperationMode. If the service's mode is neither Online nor Offline,
    /// both flags are false and IsConnected is false.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsConnected))]
    private bool _isOnlineMode;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsConnected))]
    private bool _isOfflineMode;

    [ObservableProperty]
    private bool _isOperationModeChangeInProgress;

    /// <summary>
    /// True while a mode switch is in progress or the service is processing; every change raises
    /// IsProcessingChanged.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsBusy), nameof(IsReadOnly))]
    private bool _isProcessing;

    public bool IsConnected => IsOnlineMode || IsOfflineMode;

    public bool IsBusy => IsProcessing;

    public bool IsReadOnly => IsProcessing;

    [ObservableProperty]
    private OperationMode _operationModeInService;

    [ObservableProperty]
    private bool _isProcessingInService;

    private void OnOperationModeChanged(OperationModeChangedEventArgs e)
    {
        // Analytics gets the current OnlineMilan devices as a list, taken at the moment of the
        // change.
        List<IDevice> devices = [.. _devicesService.GetDevices(DevicesFilter.OnlineMilan)];

        _analyticsService.ReportCurrentSamplingRate(devices);

        _analyticsService.NotifyOperationModeChanged(e.NewState);

        _dispatcherService.RunOnUiThread(() => OperationModeInService = e.NewState);
    }

    private void OnProcessingChanged(ProcessingChangedEventArgs e)
    {
        _dispatcherService.RunOnUiThread(async () =>
        {
            // Stops any earlier processing-off still waiting, so an older report cannot overwrite
            // this newer one.
            _pendingOperationDurationCancellationTokenSrc.Cancel();
            var now = DateTime.Now;

            if (e.IsProcessing)
            {
                // Example: processing turns on at 10:00:00.000, so the deadline is 10:00:00.950.
                // An off at .300 waits 650 ms. If another on arrives during that wait, the off is
                // cancelled and dropped.
                _pendingOperationDeadline = now + _minimumProcessingDuration;
            }
            else
            {
                // Each off report gets its own source. The old one was cancelled above and is
                // disposed here, and the field keeps the new one for the next report to cancel.
                var cancellationTokenSource = new CancellationTokenSource();
                _pendingOperationDurationCancellationTokenSrc.Dispose();
                _pendingOperationDurationCancellationTokenSrc = cancellationTokenSource;

                try
                {
                    // If the deadline has already passed, or was never set, the off applies at
                    // once.
                    if (now < _pendingOperationDeadline)
                    {
                        await Task.Delay(_pendingOperationDeadline - now, cancellationTokenSource.Token);
                    }
                }
                catch (TaskCanceledException)
                {
                    // A newer report replaced this one, so IsProcessingInService stays as it is.
                    return;
                }
            }

            IsProcessingInService = e.IsProcessing;
        });
    }

    #region Property Notifications

    protected override void OnPropertyChanging(PropertyChangingEventArgs e)
    {
        // Property notifications are moved to the UI thread, so bindings and the derived updates
        // below run there even when a value is set from another thread.
        _dispatcherService.RunOnUiThread(() => base.OnPropertyChanging(e));
    }

    protected override void OnPropertyChanged(PropertyChangedEventArgs e)
    {
        _dispatcherService.RunOnUiThread(() =>
        {
            base.OnPropertyChanged(e);
            // Derived properties set here raise their own notifications and come back through this
            // switch. For example, a change to IsProcessingInService updates IsProcessing, which
            // then raises IsProcessingChanged.
            OnPropertyChangedOnUi(e.PropertyName);
        });
    }

    private void OnPropertyChangedOnUi(string? propertyName)
    {
        switch (propertyName)
        {
            case nameof(OperationModeInService):
                InvalidateOperationMode();
                break;
            case nameof(IsProcessingInService):
                InvalidateIsProcessing();
                break;
            case nameof(IsOperationModeChangeInProgress):
                InvalidateOperationMode();
                InvalidateIsProcessing();
                // While a switch is running, the current mode is reported as the default
                // OperationMode. When the flag clears, the service's mode is reported, while the
                // desired state stays the last target.
                OperationMode currentMode = IsOperationModeChangeInProgress ? default : OperationModeInService;
                OnlineModeChange?.Invoke(this, new AppModeChangingEventArgs(currentMode, _desiredState));
                break;
            case nameof(IsProcessing):
                IsProcessingChanged?.Invoke(this, new AppProcessingChangedEventArgs(IsProcessing));
                break;
        }
    }

    #endregion

    #region Business Logic

    /// <summary>
    /// A CommunicationException is shown as an operation-failed dialog; other exceptions propagate
    /// to the caller.
    /// </summary>
    public async Task GoToOnlineMode(bool skipPrompt)
    {
        try
        {
            await GoToOnlineModeCore(skipPrompt);
        }
        catch (CommunicationException ex)
        {
            await _navigliDialogService.ShowDialog(
                builder => builder.UseOperationFailedDialogTemplate(ex, false).Build());
        }
    }

    /// <summary>
    /// If the offline-mode service cannot be created, an error naming the port is shown, with a
    /// button to the troubleshooting guide.
    /// </summary>
    public async Task GoToOfflineMode(bool showDialogOptions)
    {
        try
        {
            await GoToOfflineModeCore(showDialogOptions);
        }
        catch (OfflineModeServiceCreationException ex)
        {
            await _navigliDialogService.ShowDialog(
                builder => builder
                    .SetContent((_, localizationService) => localizationService.ResolveLocalization(_offlineModeErrorMessageKey, [ex.PortNumber]))
                    .SetPrimaryButtonResourceKey(_offlineModeErrorMessageOkKey)
                    .SetSecondaryButtonResourceKey(_offlineModeErrorMessageHelpKey)
                    .SetSecondaryButtonCommand(_ => OpenUserGuideToTroubleShooting())
                    .Build());

            // After that dialog closes, the app goes back to online mode without the entry prompt.
            await GoToOnlineMode(true);
        }
    }

    public Task ToggleOnlineModeAsync() => ToggleOnlineModeAsync(true);

    /// <summary>
    /// Following the offline-mode teaching tip (its Try out, shown in online mode) switches to
    /// offline mode as the switch does; it never switches back.
    /// </summary>
    public Task TeachingEnterOnlineModeAsync() => IsOnlineMode ? ToggleOnlineModeAsync(true) : Task.CompletedTask;

    public Task ToggleOnlineModeWithDialogOptionsAsync() => ToggleOnlineModeAsync(true);

    public Task ToggleOnlineModeWithoutDialogOptionsAsync() => ToggleOnlineModeAsync(false);

    /// <summary>
    /// The inner catch shows any CommunicationException that gets here, including ones from the
    /// offline path. The finally block clears the in-progress flag on every outcome, including a
    /// cancelled dialog or an exception. Clearing it recomputes IsProcessing and raises
    /// OnlineModeChange.
    /// </summary>
    private async Task ToggleOnlineModeAsync(bool showDialogOptions)
    {
        try
        {
            try
            {
                if (IsOnlineMode)
                {
                    await GoToOfflineMode(showDialogOptions);
                }
                else
                {
                    await GoToOnlineMode(false);
                }
            }
            catch (CommunicationException ex)
            {
                await _navigliDialogService.ShowDialog(
                    builder => builder.UseOperationFailedDialogTemplate(ex, false).Build());
            }
        }
        finally
        {
            IsOperationModeChangeInProgress = false;
        }
    }

    public void OpenUserGuideToTroubleShooting()
    {
        _userGuideService.OpenUserGuide(UserGuideSection.Trobuleshooting);
    }

    private async Task GoToOfflineModeCore(bool showDialogOptions)
    {
        bool saveSamples = false;

        // The exit dialog appears only when asked for and when OnlineMilan devices exist;
        // otherwise the switch goes ahead without keeping samples.
        if (showDialogOptions && _devicesService.GetDevices(DevicesFilter.OnlineMilan).Any())
        {
            var dialogResult = await _navigliDialogService.ShowDialog<IOnlineModeExitDialogViewModel>();

            // A dismissed or cancelled dialog ends here, before any state changes.
            if (dialogResult is null or OnlineModeExitDialogViewModel.DialogResult.CANCEL)
            {
                return;
            }

            if (dialogResult is OnlineModeExitDialogViewModel.DialogResult.SAVE)
            {
                // SAVE first exports through a file picker; a null result stops the switch.
                if (await _importExportService.ExportWithFilePicker(IsOnlineMode) is null)
                {
                    return;
                }
            }

            // Only COPY asks the service to keep the samples.
            saveSamples = dialogResult is OnlineModeExitDialogViewModel.DialogResult.COPY;
        }

        _desiredState = OperationMode.Offline;
        // Set before the service call: the notification raises OnlineModeChange with the default
        // current mode and Offline as the target.
        IsOperationModeChangeInProgress = true;

        await Task.Delay(100);

        await _onlineModeStateService.SetOfflineMode(saveSamples);

        await Task.Delay(100);
    }

    private async Task GoToOnlineModeCore(bool skipPrompt)
    {
        // The entry prompt appears only when online devices exist and skipPrompt is false.
        if (_devicesService.GetDevices(DevicesFilter.AllOnlineDevices).Any() && !skipPrompt)
        {
            var dialogResult = await _navigliDialogService.ShowDialog<IOnlineModeEnterDialogViewModel>();

            if (dialogResult is null or OnlineModeEnterDialogViewModel.DialogResult.CANCEL)
            {
                return;
            }

            // SAVE exports first and stops if the export returns null; any other non-cancel result
            // goes straight to the switch.
            if (dialogResult is OnlineModeEnterDialogViewModel.DialogResult.SAVE)
            {
                if (await _importExportService.ExportWithFilePicker(IsOnlineMode) is null)
                {
                    return;
                }
            }
        }

        _desiredState = OperationMode.Online;
        IsOperationModeChangeInProgress = true;

        await Task.Delay(100);

        await _onlineModeStateService.SetOnlineMode();

        await Task.Delay(100);
    }

    private void InvalidateIsProcessing()
    {
        // Example: no switch in progress but the service is processing, so IsProcessing is true
        // and the UI is busy and read-only.
        IsProcessing = IsOperationModeChangeInProgress || IsProcessingInService;
    }

    private void InvalidateOperationMode()
    {
        // Both flags are written every time, so exactly one is true for Online or Offline and
        // neither is true for any other mode.
        IsOnlineMode = OperationModeInService == OperationMode.Online;
        IsOfflineMode = OperationModeInService == OperationMode.Offline;
    }

    #endregion
}
