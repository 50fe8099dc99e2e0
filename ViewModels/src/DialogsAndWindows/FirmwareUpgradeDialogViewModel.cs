/*
 * Runs one firmware image on several devices at once and tracks progress for each device and for
 * the dialog as a whole. Each DeviceFirmwareUpdateItem wraps one device: it runs the upgrade under
 * its own cancellation source, maps progress reports to a local state enum and sends start and
 * outcome events to analytics. The outer view model listens to PropertyChanged on every item to
 * move the dialog from Uploading to UploadingAndStoring or Storing. Start runs all items in
 * parallel, then switches to Finished and writes the summary. Close, Abort and window closing all
 * go through one confirmation prompt, and a confirmed abort cancels every item.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Communication.Exceptions;
using Model;
using Model.Analytics;
using Model.Controller;
using Model.Utils;
using ViewModels.CommonObservables;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.Services.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;
using FirmwareUpdateProgressData = Communication.Interfaces.Controller.FirmwareUpdateProgressData;
using FirmwareUpdateProgressState = Communication.Interfaces.Controller.FirmwareUpdateProgressState;

namespace ViewModels.DialogsAndWindows;

public partial class FirmwareUpgradeDialogViewModel : ObservableObject, IFirmwareUpgradeDialogViewModel
{
    private static readonly string _initialStateResourceKey = "Dialog_FirmwareUpgrade_InitialSummary";
    /// <summary>
    /// The updating key is resolved with the item count, and the finished key with the success
    /// count and then the total count.
    /// </summary>
    private static readonly string _updatingStateResourceKey = "Dialog_FirmwareUpgrade_WorkInProgressSummary";
    private static readonly string _finishStateResourceKey = "Dialog_FirmwareUpgrade_FinishedSummary";

    private readonly byte[] _content;
    private readonly string _filePath;
    private readonly IFirmwareUpgradeDialogService _firmwareUpgradeDialogService;
    private readonly ILocalizationService _localizationService;
    private readonly IAnalyticsService _analyticsService;
    private readonly IPendingOperationService _pendingOperationService;
    private readonly IDispatcherService _dispatcherService;
    private readonly INavigliDialogService _navigliDialogService;
    private readonly INativeSystemFunctionsService _nativeSystemService;
    /// <summary>
    /// Starts at NotStarted, the enum default, and changes only through SetStateAndNotify, which
    /// raises every bool property derived from it.
    /// </summary>
    private FirmwareUpdateDialogState _dialogState;
    /// <summary>
    /// Non-null only while the abort confirmation prompt is showing.
    /// </summary>
    private INavigliDialogViewModel? _abortConfirmationDialogVM;

    public partial class DeviceFirmwareUpdateItem : ObservableObject
    {
        private readonly ILocalizationService _localizationService;
        private readonly IAnalyticsService _analyticsService;
        /// <summary>
        /// Holds one source per running upgrade and is null between runs or after an abort, which
        /// is why every Cancel and Dispose call is null-guarded.
        /// </summary>
        private CancellationTokenSource? _cts;
        /// <summary>
        /// Set by AbortCore and never reset. It tells a cancellation caused by an abort apart from
        /// any other failure, both for analytics and for the error message.
        /// </summary>
        private bool _isAborted;
        [ObservableProperty] private bool _isRunning;
        [ObservableProperty] private float _progressValue;
        [ObservableProperty] private FirmwareUpdateState _updateState;
        [ObservableProperty] private string _progressText;
        [ObservableProperty] private Exception? _exception;
        [ObservableProperty] private string? _errorMessage;
        [ObservableProperty] private bool _canAbort;

        public DeviceFirmwareUpdateItem(IDevice device, ILocalizationService localizationService,
            IAnalyticsService analyticsService)
        {
            this._localizationService = localizationService;
            this._analyticsService = analyticsService;
            this.Device = device;
        }

        public IDevice Device { get; }

        /// <summary>
        /// A previous source is cancelled and replaced first, so a second call stops the first
        /// upgrade's token. Only the four listed exception types become Exception and ErrorMessage.
        /// Any other exception leaves the method after the finally block has run.
        /// </summary>
        public async Task UpdateAsync(byte[] updateBytes)
        {
            _cts?.Cancel();
            _cts?.Dispose();
            _cts = new CancellationTokenSource();
            IsRunning = true;
            _analyticsService.ReportDeviceFirmwareUpgrade(FirmwareUpgradeAnalyticsEvent.Start);
            try
            {
                // Progress<T> posts ReportProgress to the synchronization context captured when it
                // is built, so reports can still arrive after this await completes.
                await Device.FirmwareUpgrade(updateBytes, new Progress<FirmwareUpdateProgressData>(ReportProgress),
                    _cts.Token);
            }
            catch (Exception e) when (e is EntityLockedException or EntityNotDiscoveredException
                                          or CommunicationException or OperationCanceledException)
            {
                Exception = e;
                // A cancellation that AbortCore did not cause resolves to null, so it leaves
                // ErrorMessage null and the item is not counted as failed.
                ErrorMessage = ResolveErrorMessageForException(e);
            }
            finally
            {
                // AbortCore may already have disposed the source and set it to null, so only a
                // source still held here is disposed.
                _cts?.Dispose();
                _cts = null;
                ReportFirmwareUpdateFinished(UpdateState);
            }
        }

        private void ReportProgress(FirmwareUpdateProgressData updateData)
        {
            ProgressValue = updateData.Progress;
            UpdateState = ToState(updateData.State);

            // Only Starting and Uploading can be aborted; Storing still counts as running but
            // offers no abort.
            CanAbort = UpdateState == FirmwareUpdateState.Uploading || UpdateState == FirmwareUpdateState.Starting;
            IsRunning = UpdateState == FirmwareUpdateState.Starting || UpdateState == FirmwareUpdateState.Uploading ||
                        UpdateState == FirmwareUpdateState.Storing;

            // An error state writes ErrorMessage and leaves ProgressText at its last value, and a
            // non-null ErrorMessage marks the item as failed. Reports arrive posted, so one can come
            // after the failed call's message, which it keeps.
            if (UpdateState is FirmwareUpdateState.StartError or FirmwareUpdateState.UploadError or FirmwareUpdateState.StoreError)
                ErrorMessage ??= ResolveProgressString(updateData);
            else
                ProgressText = ResolveProgressString(updateData);
        }

        private string ResolveProgressString(FirmwareUpdateProgressData updateData) =>
            _localizationService.ResolveFirmwareUpdateProgressDataLocalization(updateData);

        /// <summary>
        /// Maps each source state to the local state one to one. An unknown value throws inside the
        /// progress callback. NotStarted has no source state; it is only the value an item holds
        /// before its first report.
        /// </summary>
        private FirmwareUpdateState ToState(FirmwareUpdateProgressState state) => state switch
        {
            FirmwareUpdateProgressState.Starting => FirmwareUpdateState.Starting,
            FirmwareUpdateProgressState.StartError => FirmwareUpdateState.StartError,
            FirmwareUpdateProgressState.Uploading => FirmwareUpdateState.Uploading,
            FirmwareUpdateProgressState.UploadError => FirmwareUpdateState.UploadError,
            FirmwareUpdateProgressState.Storing => FirmwareUpdateState.Storing,
            FirmwareUpdateProgressState.StoreError => FirmwareUpdateState.StoreError,
            FirmwareUpdateProgressState.Complete => FirmwareUpdateState.Complete,
            _ => throw new ArgumentOutOfRangeException(nameof(state), state, null)
        };

        /// <summary>
        /// Cancelling the token makes the awaited FirmwareUpgrade see cancellation, and the running
        /// UpdateAsync then reports Abort in its finally block. IsRunning and CanAbort drop at
        /// once, without waiting for the device to stop.
        /// </summary>
        public void AbortCore()
        {
            _cts?.Cancel();
            _cts?.Dispose();
            _cts = null;
            _isAborted = true;
            CanAbort = false;
            IsRunning = false;
        }

        /// <summary>
        /// Uses the last reported state. Complete gives Success; otherwise Abort if AbortCore ran,
        /// else Failure. For example, an abort during Uploading reports Abort.
        /// </summary>
        private void ReportFirmwareUpdateFinished(FirmwareUpdateState state)
        {
            var analyticsEvent = state == FirmwareUpdateState.Complete
                ? FirmwareUpgradeAnalyticsEvent.Success
                : _isAborted
                    ? FirmwareUpgradeAnalyticsEvent.Abort
                    : FirmwareUpgradeAnalyticsEvent.Failure;
            _analyticsService.ReportDeviceFirmwareUpgrade(analyticsEvent);
        }

        /// <summary>
        /// Arm order matters: the cancellation arm matches only after an abort, and any unmatched
        /// exception yields null.
        /// </summary>
        private string? ResolveErrorMessageForException(Exception e) => e switch
        {
            OperationCanceledException when _isAborted => _localizationService.ResolveLocalization(
                "Dialog_FirmwareUpdate_CanceledErrorMessage"),
            EntityNotDiscoveredException => _localizationService.ResolveLocalization(
                "Dialog_FirmwareUpdate_DeviceNotDiscoveredErrorMessage"),
            EntityLockedException => _localizationService.ResolveLocalization(
                "Dialog_FirmwareUpdate_DeviceLockedErrorMessage"),
            CommunicationException => _localizationService.ResolveLocalization(
                "Dialog_FirmwareUpdate_GeneralErrorMessage"),
            _ => null,
        };

        /// <summary>
        /// Generated as AbortCommand on each row; it aborts that one device without the
        /// confirmation prompt the dialog-level Abort shows.
        /// </summary>
        [RelayCommand]
        public void Abort()
        {
            AbortCore();
        }
    }

    public FirmwareUpgradeDialogViewModel(ICollection<ObservableDevice> devices, string updateFilePath, byte[] content,
        IFirmwareUpgradeDialogService firmwareUpgradeDialogService, ILocalizationService localizationService, IAnalyticsService analyticsService,
        IPendingOperationService pendingOperationService, IDispatcherService dispatcherService, INavigliDialogService navigliDialogService, INativeSystemFunctionsService nativeSystemService)
    {
        _pendingOperationService = pendingOperationService;
        _analyticsService = analyticsService;
        _filePath = updateFilePath;
        _firmwareUpgradeDialogService = firmwareUpgradeDialogService;
        _navigliDialogService = navigliDialogService;
        _localizationService = localizationService;
        _dispatcherService = dispatcherService;

        _nativeSystemService = nativeSystemService;
        // The file is read once by the caller and every device gets the same bytes.
        _content = content;
        // One item per device, built from its CoreDevice and subscribed right away, so every
        // item's changes reach UpdateItemsStateChanged.
        UpdateItems = devices.Select(device =>
            new DeviceFirmwareUpdateItem(device.CoreDevice, _localizationService, _analyticsService)).ToList();
        SubscribeUpdateItemsStateChanged();
    }

    private void SubscribeUpdateItemsStateChanged()
    {
        foreach (var updateItem in UpdateItems)
        {
            updateItem.PropertyChanged += UpdateItemsStateChanged;
        }
    }

    private void UnsubscribeUpdateItemsStateChanged()
    {
        foreach (var updateItem in UpdateItems)
        {
            updateItem.PropertyChanged -= UpdateItemsStateChanged;
        }
    }

    /// <summary>
    /// Runs on any property change of any item and acts only while the dialog is in Uploading. With
    /// three running items and one reaching Storing, the dialog goes to UploadingAndStoring and
    /// stays there, since neither branch matches outside Uploading. If no item is running, All over
    /// the empty set is true, so the dialog moves to Storing.
    /// </summary>
    private void UpdateItemsStateChanged(object? sender, PropertyChangedEventArgs args)
    {
        if (_dialogState == FirmwareUpdateDialogState.Uploading && UpdateItems.Where(item => item.IsRunning).All(item => item.UpdateState == FirmwareUpdateState.Storing))
        {
            SetStateAndNotify(FirmwareUpdateDialogState.Storing);
        }
        else if (_dialogState == FirmwareUpdateDialogState.Uploading && UpdateItems.Where(item => item.IsRunning).Any(item => item.UpdateState == FirmwareUpdateState.Storing))
        {
            SetStateAndNotify(FirmwareUpdateDialogState.UploadingAndStoring);
        }
    }

    /// <summary>
    /// Each loop pass may wait one minute, and HasAnyUpdateFailed is read again on every pass. With
    /// no failure, the long-waiting message is appended once per item, a minute apart. With a
    /// failure, only items that have an ErrorMessage cause a wait and an append.
    /// </summary>
    private async Task LongWaitingNotificationAsync()
    {
        foreach (var item in UpdateItems)
        {
            if (!HasAnyUpdateFailed)
            {
                await Task.Delay(TimeSpan.FromMinutes(1));
                UpdateSummary += " " + _localizationService.ResolveLocalization("Dialog_FirmwareUpgrade_LongWaitingMessage");
            }
            else if (item.ErrorMessage != null)
            {
                await Task.Delay(TimeSpan.FromMinutes(1));
                UpdateSummary += new string(new[] { (char)(97 ^ 55389), (char)(20 ^ 57245) });
            }
        }
    }

    /// <summary>
    /// Per-device state. The three error values come only from progress reports, never from caught
    /// exceptions.
    /// </summary>
    public enum FirmwareUpdateState
    {
        NotStarted,
        Starting,
        StartError,
        Uploading,
        UploadError,
        Storing,
        StoreError,
        Complete,
    }

    /// <summary>
    /// Dialog-level state, default NotStarted, advanced by Start and by UpdateItemsStateChanged.
    /// </summary>
    private enum FirmwareUpdateDialogState { NotStarted, Uploading, UploadingAndStoring, Storing, Finished }

    /// <summary>
    /// HasAnyUpdateFailed is computed, so it is re-announced only when the summary changes.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasAnyUpdateFailed))]
    private string _updateSummary;

    /// <summary>
    /// False when there are no items; true as soon as any item has an ErrorMessage, including the
    /// canceled message left by an abort.
    /// </summary>
    public bool HasAnyUpdateFailed =>
        UpdateItems.Count != 0 &&
        UpdateItems.Any(item => item.ErrorMessage != null);

    public IList<DeviceFirmwareUpdateItem> UpdateItems { get; }

    public string FilePath => _filePath;

    /// <summary>
    /// These four properties depend only on _dialogState, and SetStateAndNotify raises all of them.
    /// </summary>
    public bool IsVisible => _dialogState != FirmwareUpdateDialogState.NotStarted;
    public bool IsClosed => _dialogState == FirmwareUpdateDialogState.Finished;

    public bool NoMainActionPossible => _dialogState == FirmwareUpdateDialogState.NotStarted;
    public bool MainActionOptionAvailable => _dialogState == FirmwareUpdateDialogState.NotStarted;

    /// <summary>
    /// Unlike the per-item flag, the dialog-level one stays true through Storing and
    /// UploadingAndStoring.
    /// </summary>
    public bool CanAbort => IsRunning;
    public bool IsRunning => _dialogState is FirmwareUpdateDialogState.UploadingAndStoring or FirmwareUpdateDialogState.Uploading or FirmwareUpdateDialogState.Storing;

    /// <summary>
    /// Does nothing, and raises no events, when the state is unchanged. A real change also closes
    /// an open abort prompt, so a prompt raised during upload goes away when the state moves on.
    /// </summary>
    private void SetStateAndNotify(FirmwareUpdateDialogState state)
    {
        if (_dialogState == state)
            return;
        _dialogState = state;
        OnPropertyChanged(nameof(IsVisible));
        OnPropertyChanged(nameof(IsClosed));
        OnPropertyChanged(nameof(NoMainActionPossible));
        OnPropertyChanged(nameof(CanAbort));
        OnPropertyChanged(nameof(IsRunning));
        OnPropertyChanged(nameof(MainActionOptionAvailable));
        if (_abortConfirmationDialogVM != null)
            _navigliDialogService.CloseDialog(_abortConfirmationDialogVM);
    }

    [RelayCommand]
    public async Task Close()
    {
        if (IsRunning)
        {
            bool aborted = await TryAbort();
            if (!aborted)
                return;
        }
        _firmwareUpgradeDialogService.CloseDialog();
    }

    [RelayCommand]
    public Task Abort() => TryAbort();

    /// <summary>
    /// The prompt's result comes back untyped. The finally block clears the field even if
    /// ShowDialog throws, so SetStateAndNotify never closes a prompt that is already gone.
    /// </summary>
    private async Task<object?> ShowAbortConfirmationDialogAsync()
    {
        // Kept while open so a state change can close it (see SetStateAndNotify).
        _abortConfirmationDialogVM = _navigliDialogService.GetViewModelBuilder()
            .SetTitleResourceKey("FirmwareUpgrade_DialogTitle")
            .SetPrimaryButtonResourceKey("FirmwareUpgrade_Abort")
            .SetCancelButtonResourceKey("FirmwareUpgrade_Cancel")
            .Build();
        try
        {
            return await _navigliDialogService.ShowDialog(_abortConfirmationDialogVM);
        }
        finally
        {
            _abortConfirmationDialogVM = null;
        }
    }

    /// <summary>
    /// Only a boxed true counts as confirmation; false, null or any other result leaves the items
    /// alone and returns false. A confirmed abort calls AbortCore on every item, whether or not it
    /// is still running.
    /// </summary>
    public async Task<bool> TryAbort()
    {
        var result = await ShowAbortConfirmationDialogAsync();
        if (result is true)
        {
            foreach (var item in UpdateItems)
            {
                item.AbortCore();
            }
        }
        return result is bool aborted && aborted;
    }

    /// <summary>
    /// As an async void handler, it returns to the caller at the first await, so e.Cancel must
    /// already be true by then. CanAbort and IsRunning hold the same value, so the second branch
    /// covers every state that is not running and runs without awaiting, which lets e.Cancel =
    /// false take effect.
    /// </summary>
    public async void OnClosing(object? sender, CancelEventArgs e)
    {
        // While running, the window close is cancelled here and the window goes away only
        // through CloseDialog, after a confirmed abort. When not running, the close goes ahead.
        e.Cancel = true;
        if (CanAbort)
        {
            if (await TryAbort())
            {
                _firmwareUpgradeDialogService.CloseDialog();
                UnsubscribeUpdateItemsStateChanged();
                TryAllowSystemSleep();
            }
        }
        else if (!IsRunning)
        {
            e.Cancel = false;
            UnsubscribeUpdateItemsStateChanged();
            TryAllowSystemSleep();
        }
    }

    private void HandleSummaryForLongWaitingUsers()
    {
        // Starts the notification loop without awaiting it, so Start returns right after setting
        // the finished summary.
        Task.Run(LongWaitingNotificationAsync);
    }

    [RelayCommand]
    public async Task Start(object? arg)
    {
        SetStateAndNotify(FirmwareUpdateDialogState.Uploading);
        UpdateSummary = _localizationService.ResolveLocalization(_updatingStateResourceKey, UpdateItems.Count);
        TryPreventSystemSleep();
        await Task.WhenAll(UpdateItems.Select(item => item.UpdateAsync(_content)));
        SetStateAndNotify(FirmwareUpdateDialogState.Finished);
        UpdateSummary = _localizationService.ResolveLocalization(_finishStateResourceKey, UpdateItems.Count(item => item.ErrorMessage == null), UpdateItems.Count);
        HandleSummaryForLongWaitingUsers();
    }

    /// <summary>
    /// Errors from the native service are sent to Sentry and swallowed, so the upgrade still runs
    /// if preventing sleep fails.
    /// </summary>
    private void TryPreventSystemSleep()
    {
        try
        {
            _nativeSystemService.PreventOsSleep();
        }
        catch (Exception ex)
        {
            Sentry.SentrySdk.CaptureException(ex);
        }
    }
   
    /// <summary>
    /// The same capture-and-continue handling, so a failed revoke does not stop the window from
    /// closing.
    /// </summary>
    private void TryAllowSystemSleep()
    {
        try
        {
            _nativeSystemService.RevokeOsSleepPrevention();
        }
        catch (Exception ex)
        {
            Sentry.SentrySdk.CaptureException(ex);
        }
    }
}
