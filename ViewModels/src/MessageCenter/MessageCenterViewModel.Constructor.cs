/*
 * Builds the message center view model. It keeps the services it is given and takes the shared log
 * collection, the current message count and the highest level from the event log service. Later
 * counts and levels arrive through StateUpdated, which OnEventLogMessagesUpdated receives. Any
 * state change of the display service is passed on as a change of IsFloating.
 */
using Model.Controller;
using Model.StreamConnections;
using ViewModels.Navigation;
using ViewModels.Services.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;

namespace ViewModels.MessageCenter;

public partial class MessageCenterViewModel
{
    public MessageCenterViewModel(IDevicesService devicesService, IMessageCenterDisplayService messageCenterDisplayService,
        IEventLogMessagesService eventLogMessagesService, IFilePickerDialogService filePickerDialogService, INavigationService navigationService,
        IStreamConnectionsService streamConnectionsService, INavigliDialogService dialogService, IDispatcherService dispatcherService,
        IExportLocalLogsViewModel exportLocalLogsViewModel)
    {
        _devicesService = devicesService;
        _messageCenterDisplayService = messageCenterDisplayService;
        _eventLogMessagesService = eventLogMessagesService;
        _filePickerDialogService = filePickerDialogService;
        _navigationService = navigationService;
        _streamConnectionsService = streamConnectionsService;
        _dialogService = dialogService;
        _dispatcherService = dispatcherService;
        _exportLocalLogsViewModel = exportLocalLogsViewModel;

        // The entries are the service's own collection, so the view follows it as it changes.
        _logs = eventLogMessagesService.Logs;
        // These two are copies taken now, and the event log service reports newer values only
        // through its StateUpdated event.
        _messageCounter = eventLogMessagesService.MessageCounter;
        _highestMessageLevel = eventLogMessagesService.HighestMessageLevel;
        _columnWidths = [];
        _eventLogMessagesService.StateUpdated += OnEventLogMessagesUpdated;
        // IsFloating is reported on every display state change, whatever actually changed.
        _messageCenterDisplayService.StateChanged += (_, _) => OnPropertyChanged(nameof(IsFloating));
    }
}
