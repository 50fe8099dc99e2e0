/*
 * Drives a feedback dialog that sends the user's description, name and email through a feedback
 * service and then closes. Sending is enabled only while the description is non-whitespace and a
 * ping to the Sentry host succeeds. That reachability flag is refreshed when the dialog loads,
 * after a send, and whenever the OS reports a network availability change. Each failed check
 * schedules another attempt ten seconds later, and these attempts stop once Dispose sets the
 * disposed flag and unhooks the static network event.
 */
using System.Net.NetworkInformation;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.Services.Interfaces;
using Model.Analytics;
using Model.UserFeedback;
using ViewModels.Services.Interfaces.Dialogs;
using System.Diagnostics.CodeAnalysis;
using Sentry;

namespace ViewModels.DialogsAndWindows;

public sealed partial class UserFeedbackDialogViewModel : ObservableObject, IUserFeedbackDialogViewModel, IDisposable
{
    private static readonly string _sentryPingAddress = "sentry.io";
    private static readonly TimeSpan _networkCheckInterval = TimeSpan.FromSeconds(10);

    private readonly IGenericDialogService<IUserFeedbackDialogViewModel> _dialogService;
    private readonly IUserFeedbackService _userFeedbackService;
    private readonly IAnalyticsService _analyticsService;
    private readonly IDispatcherService _dispatcherService;

    private bool _isDisposed;
    /// <summary>
    /// Written on the UI thread by UpdateUiState; it starts false, so the send command stays
    /// disabled until the first check from Loaded finishes.
    /// </summary>
    private bool _isEndpointAvailable;

    [ObservableProperty]
    private string? _userName;
    
    [ObservableProperty]
    private string? _userEmail;
    
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsDescriptionProvided))]        // notify when string is not null or whitespace
    [NotifyCanExecuteChangedFor(nameof(SendFeedbackCommand))]    // notify CanSendFeedback that it should re-check itself
    private string? _userDescription;

    public UserFeedbackDialogViewModel(IGenericDialogService<IUserFeedbackDialogViewModel> dialogService,
        IUserFeedbackService userFeedbackService, IAnalyticsService analyticsService, IDispatcherService dispatcherService)
    {
        _dialogService = dialogService;
        _userFeedbackService = userFeedbackService;
        _analyticsService = analyticsService;
        _dispatcherService = dispatcherService;
        NetworkChange.NetworkAvailabilityChanged += NetworkAvailabilityChanged;
    }

    public bool IsDescriptionProvided => !string.IsNullOrWhiteSpace(UserDescription);

    public bool IsEndpointAvailable => _isEndpointAvailable;

    /// <summary>
    /// The generated SendFeedbackCommand queries this, and both the attribute on the description
    /// and the notification at the end of UpdateUiState make it query again.
    /// </summary>
    private bool CanSendFeedback => IsDescriptionProvided && IsEndpointAvailable;

    [RelayCommand(CanExecute = nameof(CanSendFeedback))]
    private async Task SendFeedback()
    {
        await _userFeedbackService.ReportFeedback(new SentryFeedback(UserDescription)
        {
            Name = UserName,
            ContactEmail = UserEmail,
        });

        // This is re-checked after the awaited report, so if the endpoint was marked unavailable
        // in the meantime the dialog stays open.
        if (CanSendFeedback)
        {
            await UpdateUiState(true);
            _dialogService.CloseDialog();
        }
    }

    [RelayCommand]
    private Task Loaded()
    {
        return UpdateUiState(true);
    }

    public void Dispose()
    {
        _isDisposed = true;
        
        // unregister from static event, so we don't get an exception
        NetworkChange.NetworkAvailabilityChanged -= NetworkAvailabilityChanged;
        GC.SuppressFinalize(this);
    }

    [RelayCommand]
    private void Close()
    {
        // Only the description length is reported, or zero when it is null.
        _analyticsService.ReportFeedbackClose(UserDescription?.Length ?? 0);
        _dialogService.CloseDialog();
    }
    
    private static async Task<bool> CheckSentryAvailability()
    {
        try
        {
            using Ping ping = new();
            // A failed reply and a thrown exception both yield false, which keeps sending disabled
            // and starts the retry loop.
            PingReply reply = await ping.SendPingAsync(_sentryPingAddress);
            return reply.Status == IPStatus.Success;
        }
        catch
        {
            return false;
        }
    }
    
    /// <summary>
    /// The OS availability flag is passed on, so when it is false the ping is skipped entirely.
    /// </summary>
    private async void NetworkAvailabilityChanged(object? sender, NetworkAvailabilityEventArgs e)
    {
        await UpdateUiState(e.IsAvailable);
    }

    private Task UpdateUiState(bool isNetworkAvailable)
    {
        return _dispatcherService.RunOnUiThreadAsync(async () =>
        {
            if (isNetworkAvailable)
            {
                // A ping happens only when the network is reported available; otherwise the flag
                // is cleared directly.
                _isEndpointAvailable = await CheckSentryAvailability();
            }
            else
            {
                _isEndpointAvailable = false;
            }

            if (!_isEndpointAvailable)
            {
                // This retry is fire-and-forget. For example, a failure at 0s rechecks at 10s with
                // the network assumed available, and this repeats until a ping succeeds or the
                // view model is disposed.
                _ = Task.Run(async () =>
                {
                    await Task.Delay(_networkCheckInterval);

                    // stop re-checking when this is disposed
                    if (!_isDisposed)
                        await UpdateUiState(true);
                });
            }
            // This is raised on the UI thread after every check so bound buttons re-read
            // CanSendFeedback.
            SendFeedbackCommand.NotifyCanExecuteChanged();
        });
    }
}
