/*
 * Backs the message center panel. It holds observable log, counter, level, sort and filter state,
 * and turns user commands into service calls. Counter, float and close commands simply forward to
 * services. ClearLogs asks for confirmation only when it is given a window tag. MessageClicked
 * maps a clicked log entry's notification type to a navigation request, or to none.
 * OnEventLogMessagesUpdated mirrors the service's counter and highest level into bindable
 * properties.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using ViewModels.DialogsAndWindows.Interfaces;
using Communication.Interfaces.MessageCenter;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Model;
using Model.Controller;
using Model.StreamConnections;
using NLog;
using Sentry;
using ViewModels.Navigation;
using ViewModels.Services.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;

namespace ViewModels.MessageCenter;

public partial class MessageCenterViewModel : ObservableObject, IMessageCenterViewModel
{
    #region -  INJECTED SERVICES  -

    protected readonly IDevicesService _devicesService;
    protected readonly IMessageCenterDisplayService _messageCenterDisplayService;
    protected readonly IEventLogMessagesService _eventLogMessagesService;
    protected readonly IFilePickerDialogService _filePickerDialogService;
    protected readonly INavigationService _navigationService;
    protected readonly IStreamConnectionsService _streamConnectionsService;
    protected readonly INavigliDialogService _dialogService;
    protected readonly IDispatcherService _dispatcherService;

    #endregion

    #region -  PRIVATE FIELDS  -

    #region generated

    /// <summary>
    /// The CommunityToolkit source generator turns each [ObservableProperty] field into a public
    /// property, such as Logs or MessageCounter, that raises PropertyChanged when set; these fields
    /// are only the backing store.
    /// </summary>
    [ObservableProperty] private ObservableCollection<EventLogMessage> _logs;
    [ObservableProperty] private int _messageCounter;
    [ObservableProperty] private EventLogLevel? _highestMessageLevel;
    [ObservableProperty] private List<double> _columnWidths;
    [ObservableProperty] private ListSortDirection _sortingDirection;
    [ObservableProperty] private int _sortingIndex;
    [ObservableProperty] private bool _isFiltering;
    [ObservableProperty] private string? _levelFilter;
    [ObservableProperty] private string? _deviceFilter;
    [ObservableProperty] private string? _messageFilter;

    #endregion

    private readonly bool _logFilteringControlsInitialized;

    #endregion

    #region generated

    private readonly IExportLocalLogsViewModel _exportLocalLogsViewModel;

    public IExportLocalLogsViewModel ExportLogsVM => _exportLocalLogsViewModel;

    /// <summary>
    /// Read from the display service on every access, so this class raises no change notification
    /// for it.
    /// </summary>
    public bool IsFloating => _messageCenterDisplayService.IsFloating;

    #endregion

    #region -  ICommand PROPERTIES  -

    /// <summary>
    /// [RelayCommand] generates ResetCounterCommand, FloatCommand and CloseCommand from these
    /// methods.
    /// </summary>
    [RelayCommand] private void ResetCounter() => _eventLogMessagesService.ResetMessageCounter();
    [RelayCommand] private void Float() => _messageCenterDisplayService.DetachOrAttach();
    [RelayCommand] private void Close() => _messageCenterDisplayService.CloseMessageCenter();

    [RelayCommand]
    private async Task ClearLogs(string? windowTag)
    {
        // A null tag skips the dialog and clears at once; the NetLogClearing click path relies on
        // this.
        if (windowTag != null)
        {
            object? confirmation = await _dialogService.ShowDialog<IMessageCenterClearConfirmDialogViewModel>(windowTag);

            // Only a boxed true proceeds, so a null, false or any other dialog result cancels the
            // clear.
            if (confirmation is not true)
                return;
        }

        _eventLogMessagesService.ClearLogs();
    }

    [RelayCommand]
    protected void MessageClicked(object? args)
    {
        // Any other argument type, including null, is silently ignored.
        if (args is not EventLogMessage logMessage) return;

        if (!logMessage.Clickable) return;

        NavigationRequest? navigationRequest = null;

        // The factory is created once from the message type, so each case below only picks the
        // destination.
        INavigationRequestFactory navigationArgsFactory =
            NavigationRequest.From(logMessage.LogMessage.Type, originInfo: null);

        switch (logMessage.LogMessage.Type)
        {
            case NotificationType.StreamConnectionOffline:
            case NotificationType.StreamConnectionOnline:
            case NotificationType.StreamConnectionDisconnecting:
            case NotificationType.StreamConnectionConnecting:
            case NotificationType.StreamConnectionPending:
            case NotificationType.StreamListenerConnectionLost:
            case NotificationType.StreamListenerConnectionRestored:
            case NotificationType.ListenerTalkerRedundantConnectionError:
            case NotificationType.ListenerTalkerRedundantConnectionRestored:
                // Without a known stream connection there is no page to navigate to.

                StreamConnection? connection1 = logMessage.LogMessage.Connection;

                // With no connection, navigationRequest stays null and the method returns before
                // navigating.
                if (connection1 == null)
                    break;

                navigationRequest = navigationArgsFactory.ToTalkerConnection(connection1.Id);

                break;

            case NotificationType.MulitpleProblemsDetected:
                navigationRequest = navigationArgsFactory.ToOverview();
                break;

            case NotificationType.ClassAMappingConflictDetected:
            case NotificationType.ClassBMappingConflictDetected:
                // No navigation is possible and not intended. 
                break;

            case NotificationType.IncompatibleProtocolTypeDetected:
            case NotificationType.TooMuchBandwidthAllocated:
            case NotificationType.NoFreeBandwidthForAssessmentAvailable:
            case NotificationType.NoFreeBandwidthFormNonSrAvailable:
                // There is no detail page for these message types. Just go the overview
                navigationRequest = navigationArgsFactory.ToOverview();
                break;

            case NotificationType.AllNetworkDataStreamConnectionsEstablished:
            case NotificationType.MrpManagerDetected:
            case NotificationType.MrpConfigurationManagerDetected:
            case NotificationType.UnknownProblemDetected:
                navigationRequest = navigationArgsFactory.ToNetworkTab(NetworkTabInterface.None);
                break;

            case NotificationType.NetLogClearing:
                // ClearLogs is enqueued on the UI thread with a null tag, so the log is cleared
                // without confirmation. No navigation follows because navigationRequest stays
                // null.
                _dispatcherService.EnqueueOnUiThread(async () => { await ClearLogs(windowTag: null); });
                break;

            // Export messages are accepted as clickable but lead nowhere: no tab shows the export.
            case NotificationType.NetLogExportRunning:
            case NotificationType.NetLogExportSuccess:
                break;

            // Any notification type not listed above falls back to the overview.
            default:
                navigationRequest = navigationArgsFactory.ToOverview();
                break;
        }

        // The request is null for the mapping-conflict, export and NetLogClearing cases, and for
        // connection messages without a connection.
        if (navigationRequest == null)
            return;

        _navigationService.Navigate(navigationRequest);
    }

    #endregion

    #region -  EVENT HANDLERS  -

    private void OnEventLogMessagesUpdated(object? sender, EventLogMessagesUpdatedEventArgs e)
    {
        // Assigning the generated properties raises change notifications, so bound views refresh
        // the badge count and level.
        MessageCounter = e.MessageCounter;
        HighestMessageLevel = e.HighestMessageLevel;
    }

    #endregion
}
