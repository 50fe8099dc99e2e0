/*
 * Debug-window view model whose relay commands let a developer exercise the app's services and
 * controls by hand. Service calls cover restarting the device process, identifying devices,
 * swapping the theme, persisting settings, opening logs and dialogs, toggling teaching tips and
 * injecting MSRP errors. The remaining commands drive sample data for testing views: an integer
 * collection, chocolate pieces, a date drag-and-drop list, and a grid of groups and persons with
 * selection, sorting and column widths. Several commands share state. _raisedMsrpErrors keys the
 * add/clear MSRP commands, two counter event handlers update the rows in _connectionObservers, and
 * the drag-and-drop commands move entries between _dates and _possibleItems.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Model;
using Model.Controller;
using Model.FeatureFlags;
using Model.Logging;
using Model.MessageCenter;
using Model.SystemId;
using NLog;
using ViewModels.CommonObservables;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.Services;
using ViewModels.Services.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;
using ViewModels.Utils;
using Model.Counters;
using Model.StreamConnections;
using Model.Utils;

namespace ViewModels.DialogsAndWindows;

public partial class DebugWindowViewModel :  ObservableObject, IDebugWindowViewModel
{
    #region Fields

    /// <summary>
    /// Window tag passed with the target view model when a virtual-entity drop selects it, so the
    /// selection applies to this window.
    /// </summary>
    private readonly string _parentWindowTag;
    private readonly IDevicesService                                          _devicesService;
    private readonly IControllerService                                       _controllerService;
    private readonly IFilePickerDialogService                                 _filePickerDialogService;
    private readonly IDispatcherService                                       _dispatcherService;
    private readonly INavigliDialogService                                    _navigliDialogService;
    private readonly IMessageCenterService                                    _messageCenterService;
    private readonly IAppSettingsService                                      _settingsService;
    private readonly IPendingOperationService                                 _pendingOperationService;
    private readonly IGenericDialogService<IAppUpdateDialogViewModel, Object, AppUpdateDialogResponse?>        _appUpdateDialogService;
    private readonly IDifferentClockDomainsDialogService                      _differentClockDomainsDialogService;
    private readonly IGenericDialogService<IEntityModelPickerDialogViewModel> _entityModelPickerDialogService;
    private readonly TeachingTipsService                                      _teachingTipsService;
    private readonly IProcessLaunchService                                    _processLaunchService;
    private readonly ILocalLogsService                                        _localLogsService;
    private readonly IAppTabErrorsNotificationService                          _tabErrorNotificationService;
    private readonly IErrorCountersService                                    _errorCountersService;
    private readonly IDeviceSystemService                                     _deviceSystemService;
    private readonly IFeatureFlagsService                                     _featureFlagsService;
    private readonly INativeSystemFunctionsService                            _nativeService;
    private readonly IAppThemeService                                         _appThemeService;

    /// <summary>
    /// True only while FeatureFlagCheckedChangedAsync is awaiting the device process restart.
    /// </summary>
    [ObservableProperty] private bool _isFeatureFlagsProcessing;

    [ObservableProperty] private bool _isSystemIdFeatureEnabled;

    [ObservableProperty] private bool _isSignalingFeatureEnabled;

    [ObservableProperty] private bool _isFastEnumerationFeatureEnabled;

    [ObservableProperty] private bool _isAemCacheFeatureEnabled;

    [ObservableProperty] private bool _isRedundantControllerEnabled;

    private readonly ObservableCollection<ObservableDevice> _aemDevices = new();

    /// <summary>
    /// Connection rows searched by the MSRP counter handlers; a row matches a counter when its
    /// talker, listener and both stream indexes equal the counter's connection id.
    /// </summary>
    private readonly ObservableCollection<ObservedConnection> _connectionObservers = new();

    /// <summary>
    /// Copied into the settings service by EnableDebugLogsAsync, so the bound toggle must hold its
    /// new value before that command runs.
    /// </summary>
    [ObservableProperty] private bool _debugLogsEnabled;

    /// <summary>
    /// Copied into settings by EnableSimulatePendingOperationAsync, the same way DebugLogsEnabled
    /// is.
    /// </summary>
    [ObservableProperty] private bool _simulatePendingOperation;

    [ObservableProperty] private bool _showPreviewFeatures;

    [ObservableProperty] private bool _showTeachingTipDetails;

    [ObservableProperty] private bool _teachingTipsServiceIsListening;

    private readonly IReadOnlyList<TeachingTipsService.TeachingTipData> _allTeachingTips;

    /// <summary>
    /// Last number handed out by AddSomeItems; ClearSomeItems does not reset it, so numbering
    /// continues after a clear (for example 1, 2, clear, then 3).
    /// </summary>
    private int _lastsomething;

    /// <summary>
    /// Sample integer collection that the "some items" commands change through Add, Remove with an
    /// array, Reset, Move and the indexer.
    /// </summary>
    private readonly NavigliObservableCollection<int> _somethings;

    /// <summary>
    /// Text describing the last add or move on _somethings, such as "Added 3" or "Moved from 0 to
    /// 2".
    /// </summary>
    [ObservableProperty]
    private string _lastSomethingChange;

    [ObservableProperty] private bool _useItalicNames;

    private readonly Func<object, object, object> _sortById;

    [ObservableProperty] private bool _canGoSleep;

    /// <summary>
    /// Maps a four-part connection id (talker, output index, listener, input index) to the id the
    /// error counters service uses; the add and clear MSRP commands do nothing for a connection
    /// whose key is absent.
    /// </summary>
    private readonly Dictionary<StreamConnectionId, Guid> _raisedMsrpErrors = new();

    /// <summary>
    /// Replaced as a whole by ResetPieces and ShufflePieces, so the generated property raises a
    /// change notification each time.
    /// </summary>
    [ObservableProperty] private ObservableCollection<ChocoPiece> _chocoPieces;

    /// <summary>
    /// Static event-to-date pairs built once with times relative to when the type is initialised;
    /// "Date D" lies three years before that moment. ClearDnDEvents uses it to find the date that
    /// belongs to each event it returns.
    /// </summary>
    private static readonly Dictionary<DebugDnDEvent, DebugDnDDate> _eventsDateDictionary = new()
    {
        { new DebugDnDEvent(DateTimeOffset.Now, "Event A"), new DebugDnDDate(DateTime.Now, "Date A") },
        { new DebugDnDEvent(DateTimeOffset.Now.AddMinutes(3), "Event B"), new DebugDnDDate(DateTime.Now.AddDays(1), "Date B") }, 
        { new DebugDnDEvent(DateTimeOffset.Now.AddHours(16), "Event C"), new DebugDnDDate(DateTime.Now.AddDays(2), "Date C") }, 
        { new DebugDnDEvent(DateTimeOffset.Now.AddSeconds(75), "Event D"), new DebugDnDDate(DateTime.Now.AddYears(-3), "Date D") }
    };

    private readonly List<DebugDnDDate> _availableDates;

    /// <summary>
    /// Events that have received a dropped date; ClearDnDEvents walks this list and then empties
    /// it.
    /// </summary>
    private readonly List<DebugDnDEvent> _possibleItems;

    /// <summary>
    /// Dates still available to drag; DateDropped removes the dropped one and ClearDnDEvents adds
    /// known ones back.
    /// </summary>
    private readonly ObservableCollection<DebugDnDDate> _dates;

    [ObservableProperty]
    private DebugDnDDate? _draggingItem;

    /// <summary>
    /// Event currently under the drag pointer; DateDropped reads it once, so a change during its
    /// await does not affect that drop.
    /// </summary>
    [ObservableProperty]
    private DebugDnDEvent? _hoveredItem;

    /// <summary>
    /// Called with two null arguments by AddGroup and AddPerson. Each result is used by position,
    /// either cast to string, passed to Convert.ToInt32 or unboxed to bool, so each call must
    /// return an object fitting that use or the cast throws.
    /// </summary>
    private readonly Func<object, object, object> _getRandomString;

    /// <summary>
    /// Snapshot written by SaveColumns and copied back into ColumnsWidth by RestoreColumns.
    /// </summary>
    private List<double> _savedColumns;

    /// <summary>
    /// Form fields for AddSpecificPerson, which needs every field except AddIsNonMilan to be
    /// non-null and clears them all after adding.
    /// </summary>
    [ObservableProperty]
    private string? _addFirstName;

    [ObservableProperty]
    private string? _addLastName;

    [ObservableProperty]
    private double? _addAge;

    [ObservableProperty]
    private string? _addCity;

    [ObservableProperty]
    private string? _addOccupation;

    [ObservableProperty]
    private bool _addIsNonMilan;

    /// <summary>
    /// Name for AddSpecificGroup; a null value makes that command do nothing.
    /// </summary>
    [ObservableProperty]
    private string? _addGroupName;

    [ObservableProperty]
    private List<double> _columnsWidth;

    /// <summary>
    /// Text compared with each entry's ToString() by SelectRequested; the first equal entry wins.
    /// </summary>
    [ObservableProperty]
    private string? _toBeSelected;

    [ObservableProperty]
    private bool _showFilters;

    [ObservableProperty]
    private object? _selectedItem;

    [ObservableProperty]
    private ObservableCollection<object>? _selectedItems;

    [ObservableProperty]
    private int _sortingIndex;

    [ObservableProperty]
    private ListSortDirection _sortingDirection;

    /// <summary>
    /// Cycled 0, 1, 2, 0 by ChangeSelectionMode.
    /// </summary>
    [ObservableProperty]
    private int _selectionMode;

    [ObservableProperty]
    private Func<object, object, int, ListSortDirection, int?, int> _sortingDelegate;

    /// <summary>
    /// Mixed list of PeopleGroup and Person objects shown in the sample grid; the add, remove and
    /// select commands all work on it.
    /// </summary>
    private readonly ObservableCollection<object> _existingGroupsAndPersons;

    private readonly Func<IDictionary<string, object>, object, bool> _ignorePersistedDecision;

    #endregion

    /// <summary>
    /// Command bound to the view.
    /// </summary>
    [RelayCommand]
    private async Task FeatureFlagCheckedChangedAsync()
    {
        // The busy flag is raised before the restart is awaited. ConfigureAwait(true) resumes on
        // the captured context, so the flag is cleared there too.
        IsFeatureFlagsProcessing = true;

        await _devicesService.StopAndStartActiveProcess().ConfigureAwait(true);

        IsFeatureFlagsProcessing = false;
    }

    [RelayCommand]
    private void Test()
    {
        // Only pauses an attached debugger.
        Debugger.Break();
    }
    
    /// <summary>
    /// Command bound to the view.
    /// </summary>
    [RelayCommand]
    private async Task IdentifyAllAsync()
    {
        // The state machines are copied to a list first, so the awaited sends walk a fixed
        // snapshot even if the dictionary changes meanwhile. Each device gets an IdentifyCommand
        // with true, one after another.
        List<IDeviceStateMachine> deviceStateMachines = _devicesService.StateMachines.Values.ToList();
        foreach (var sm in deviceStateMachines)
        {
            await _messageCenterService.SendCommand(new IdentifyCommand(sm.EntityId, true));
        }
    }

    /// <summary>
    /// Command bound to the view.
    /// </summary>
    [RelayCommand]
    private void GCCollect()
    {
        // Forces a full blocking collection of all generations.
        GC.Collect();
    }

    /// <summary>
    /// Command bound to the view.
    /// </summary>
    [RelayCommand]
    private void SwapTheme()
    {
        // Only Dark switches to Light; any other current theme switches to Dark.
        if (_appThemeService.CurrentTheme == AppTheme.Dark)
        {
            _appThemeService.ChangeThemeTo(AppTheme.Light);
        }
        else
        {
            _appThemeService.ChangeThemeTo(AppTheme.Dark);
        }
    }
    
    [RelayCommand]
    private async Task LoadVirtualEntitiesAsync(object item)
    {
        // Parameters that are not an ObservableDevice are ignored.
        if(item is ObservableDevice d)
        {
            await d.LoadStreamOutputConnectionSampleEntitiesAsync();
        }
    }
    
    [RelayCommand]
    private void AddErrorOnVirtualEntity(object item)
    {
        // select a random VE on a random device for testing
        if (AemDevices.Count == 0 || 
            AemDevices[0].VirtualStreamOutputConnection is null ||
            AemDevices[0].VirtualReceiverRelationships.Count == 0)
        {
            return;
        }

        // Random.Shared.Next(0, Count) returns 0 to Count - 1; with three devices it picks index
        // 0, 1 or 2.
        var ve = AemDevices[Random.Shared.Next(0, AemDevices.Count)].VirtualStreamOutputConnection;
        if (ve is null)
        {
            return;
        }
        // Adds 5 to the default error counter, then runs the entity's own add-error command with
        // the "DummyErrors" argument.
        ve.ErrorCounters[MilanErrorType.Default] += 5;
        ve.AddErrorCommand.Execute("DummyErrors");
    }
    
    [RelayCommand]
    private async Task UnloadVirtualEntities()
    {
        // Devices are unloaded one at a time, each awaited before the next.
        foreach(var d in AemDevices)
        {
            await d.UnloadStreamOutputConnectionSampleEntitiesAsync();
        }
    }
    
    [RelayCommand]
    private async Task UnloadVirtualEntityAsync(object item)
    {
        if(item is ObservableDevice d)
        {
            await d.UnloadStreamOutputConnectionSampleEntitiesAsync();
        }
    }

    [RelayCommand]
    private async Task SoloClock(object item)
    {
        // Only device view models can receive the solo-clock command, which is sent through the
        // view model's confirmation path.
        if (item is IDeviceViewModel vm)
        {
            await vm.SendSoloClockCommandWithConfirmation();
        }
    }

    [RelayCommand]
    private void VirtualEntitiesDroped(object e)
    {
        // Pauses an attached debugger before handling the drop. A TransferBatchProcessArgs drop
        // then selects its target view model in this window.
        Debugger.Break();
        if(e is TransferBatchProcessArgs args)
        {
            _devicesService.SelectViewModel(args.TargetViewModel, _parentWindowTag);
        }
    }

    /// <summary>
    /// Command bound to the view.
    /// </summary>
    [RelayCommand]
    private void TriggerDummyNotification(object parameter)
    {
        // Sends a dummy event stamped with the current time, typed as IgnoredCommand and carrying
        // a successful result.
        _messageCenterService.SendEvent(new MessageCenterEventArgs(DateTime.Now, MilanMessageType.IgnoredCommand, FluentResults.Result.Ok()));
    }

    /// <summary>
    /// Command bound to the view.
    /// </summary>
    [RelayCommand]
    private async Task EnableDebugLogsAsync(object parameter)
    {
        // Copies the toggle into settings and then awaits persistence, so the change is stored
        // before the command completes.
        _settingsService.DebugLogs = DebugLogsEnabled;
        await _settingsService.Persist();
    }

    /// <summary>
    /// Command bound to the view.
    /// </summary>
    [RelayCommand]
    private async Task EnableSimulatePendingOperationAsync(object parameter)
    {
        _settingsService.DebugSimulatePendingOperation = SimulatePendingOperation;
        await _settingsService.Persist();
    }

    /// <summary>
    /// Command bound to the view.
    /// </summary>
    [RelayCommand]
    private void EnqueuePendingOperation()
    {
        // Setting the text directly marks a pending operation; no code here clears it.
        _pendingOperationService.PendingOperation = "Dummy pending operation...";
    }
    
    /// <summary>
    /// Command bound to the view.
    /// </summary>
    [RelayCommand]
    private async Task EnqueuePendingOperationFor6Sec()
    {
        // The operation from BeginDeferrableOperation stays open for 6000 ms (six seconds) and
        // ends when it is disposed.
        var op = _pendingOperationService.BeginDeferrableOperation();
        await Task.Delay(6000);
        op.Dispose();
    }

    /// <summary>
    /// Command bound to the view.
    /// </summary>
    [RelayCommand]
    private void OpenAppSettingsFolder()
    {
        _settingsService.OpenStoreFolderInExplorer();
    }

    /// <summary>
    /// Command bound to the view.
    /// </summary>
    [RelayCommand]
    private void OpenLogsFolder()
    {
        _localLogsService.ExploreDailyFolder();
    }

    /// <summary>
    /// Command bound to the view.
    /// </summary>
    [RelayCommand]
    private void OpenCurrentFrontendLog()
    {
        _localLogsService.OpenCurrentFrontendLogInTextEditor();
    }

    /// <summary>
    /// Command bound to the view.
    /// </summary>
    [RelayCommand]
    private void OpenCurrentServiceLog()
    {
        _localLogsService.OpenCurrentServiceLogInTextEditor();
    }

    /// <summary>
    /// Command bound to the view.
    /// </summary>
    [RelayCommand]
    private void ResetSettings()
    {
        _settingsService.Reset();
    }
    
    /// <summary>
    /// Command bound to the view.
    /// </summary>
    [RelayCommand]
    private async Task PersistSettingsNow()
    {
        await _settingsService.Persist();
    }

    /// <summary>
    /// Command bound to the view.
    /// </summary>
    [RelayCommand]
    private void OpenRecentFrontendLog()
    {
        _localLogsService.OpenRecentFrontendLogsInTextEditor();
    }

    /// <summary>
    /// Command bound to the view.
    /// </summary>
    [RelayCommand]
    private void OpenRecentServiceLog()
    {
        _localLogsService.OpenRecentServiceLogsInTextEditor();
    }

    /// <summary>
    /// Command bound to the view.
    /// </summary>
    [RelayCommand]
    private async Task OpenAppUpdateDialog()
    {
        AppUpdateDialogResponse? response = await _appUpdateDialogService.ShowAsync(this);
    }

    /// <summary>
    /// Command bound to the view.
    /// </summary>
    [RelayCommand]
    private void OpenClockDialog()
    {
        _differentClockDomainsDialogService.ShowDialog();
    }

    /// <summary>
    /// Command bound to the view.
    /// </summary>
    [RelayCommand]
    private async Task OpenDevicePickerDialog()
    {
        // A fresh picker view model is built on each invocation, so no selection carries over
        // between openings.
        var entityPickerViewModel = new EntityModelPickerDialogViewModel(_devicesService);
        var result = await _entityModelPickerDialogService.ShowAsync(entityPickerViewModel);
    }

    /// <summary>
    /// Command bound to the view.
    /// </summary>
    [RelayCommand]
    private async Task OpenRestartDialog()
    {
        // Only pauses a debugger; awaiting the completed task keeps the async signature.
        Debugger.Break();
        await Task.CompletedTask;
    }

    /// <summary>
    /// Command bound to the view.
    /// </summary>
    [RelayCommand]
    private void ToggleTabErrorNotification(object? item)
    {
        // Items that are not device view models are ignored. The same ADPMissing reference for the
        // device's entity id is cleared and then raised.
        if (item is IDeviceViewModel deviceViewModel)
        {
            // Clear first so that we get error notifications
            _tabErrorNotificationService.ClearErrorForTabPageIfActive(deviceViewModel, new EntityModels.Model.NetworkErrors.ErrorReference(deviceViewModel.EntityId, EntityModels.Model.NetworkErrors.ReadingErrorType.ADPMissing));
            _tabErrorNotificationService.RaiseErrorForTabPageIfActive(deviceViewModel, new EntityModels.Model.NetworkErrors.ErrorReference(deviceViewModel.EntityId, EntityModels.Model.NetworkErrors.ReadingErrorType.ADPMissing));
        }
    }

    /// <summary>
    /// Command bound to the view.
    /// </summary>
    [RelayCommand]
    private void DismissTeachingTips()
    {
        // Hides all four teaching-tip groups; ShowTeachingTips sets the same four flags back to
        // true.
        _teachingTipsService.ShowController = false;
        _teachingTipsService.ShowDevice = false;
        _teachingTipsService.ShowEntity = false;
        _teachingTipsService.ShowAem = false;
    }

    /// <summary>
    /// Command bound to the view.
    /// </summary>
    [RelayCommand]
    private void ShowTeachingTips()
    {
        _teachingTipsService.ShowController = true;
        _teachingTipsService.ShowDevice = true;
        _teachingTipsService.ShowEntity = true;
        _teachingTipsService.ShowAem = true;
    }

    /// <summary>
    /// Command bound to the view.
    /// </summary>
    [RelayCommand]
    private void ToggleTeachingTip(TeachingTipsService.TeachingTipData? tipData)
    {
        // A null tip is ignored; otherwise its ShowData flag is flipped.
        if (tipData is null)
        {
            return;
        }

        tipData.ShowData = !tipData.ShowData;
    }

    /// <summary>
    /// Command bound to the view.
    /// </summary>
    [RelayCommand]
    private async Task PreventOsSleep()
    {
        // Passes false to ExecuteCanGoSleepMethod; AllowOsSleep passes true. The returned value is
        // not used by either command.
        var o = await ExecuteCanGoSleepMethod(false);
    }

    /// <summary>
    /// Command bound to the view.
    /// </summary>
    [RelayCommand]
    private async Task AllowOsSleep()
    {
        var o = await ExecuteCanGoSleepMethod(true);
    }

    /// <summary>
    /// Command bound to the view.
    /// </summary>
    [RelayCommand]
    private void AddStreamInputMsrpError(ObservedConnection? connection)
    {
        if (connection is null)
        {
            return;
        }

        // An error is added only when the device's stream input is connected and a stored id
        // exists for the connection. The key is built from the row's talker, output index,
        // listener and input index, in that order.
        if (connection.Device.IsStreamInputConnected && _raisedMsrpErrors.TryGetValue(new StreamConnectionId(connection.TalkerEntityId, connection.StreamOutputIndex, connection.ListenerEntityId, connection.StreamInputIndex), out var id))
        {
            _errorCountersService.AddError(id, MsrpFailureType.BuildWithBufferUnavailable());
        }
    }

    /// <summary>
    /// Command bound to the view.
    /// </summary>
    [RelayCommand]
    private void ClearStreamInputMsrpError(ObservedConnection? connection)
    {
        if (connection is null)
        {
            return;
        }

        // Same condition and key as AddStreamInputMsrpError, but clears the error under the stored
        // id.
        if (connection.Device.IsStreamInputConnected && _raisedMsrpErrors.TryGetValue(new StreamConnectionId(connection.TalkerEntityId, connection.StreamOutputIndex, connection.ListenerEntityId, connection.StreamInputIndex), out var id))
        {
            _errorCountersService.ClearError(id);
        }
    }

    /// <summary>
    /// Command bound to the view.
    /// </summary>
    [RelayCommand]
    private void ResetPieces()
    {
        int start = 1;
        // Range(start, 13 - start) with start 1 yields 12 pieces numbered 1 to 12. With start 3 it
        // would yield 3 to 12, so the upper bound stays at 12.
        ChocoPieces = new ObservableCollection<ChocoPiece>(Enumerable.Range(start, 13 - start).Select(i => new ChocoPiece(i)));
    }

    /// <summary>
    /// Command bound to the view.
    /// </summary>
    [RelayCommand]
    private void ShufflePieces()
    {
        // Ordering by a new Guid per element shuffles the pieces. Assigning a new collection
        // raises the property change for the view.
        ChocoPieces = new ObservableCollection<ChocoPiece>(ChocoPieces.OrderBy(_ => Guid.NewGuid()));
    }

    /// <summary>
    /// Command bound to the view.
    /// </summary>
    [RelayCommand]
    private async Task ShowExceptionDialog()
    {
        // The exception is thrown inside the delegate that the dispatcher service runs, not
        // directly in the command body.
        await _dispatcherService.InvokeAsync(() => throw new Exception("This is a dummy exception message from debug settings."));
    }

    /// <summary>
    /// Command bound to the view.
    /// </summary>
    [RelayCommand]
    private void AddSomeItems()
    {
        // Pre-increment means the added value equals the new counter: the first add stores 1, the
        // next stores 2.
        _somethings.Add(++_lastsomething);
        LastSomethingChange = $"Added {_lastsomething}";
    }

    /// <summary>
    /// Command bound to the view.
    /// </summary>
    [RelayCommand]
    private void ClearSomeItems()
    {
        _somethings.Clear();
    }

    /// <summary>
    /// Command bound to the view.
    /// </summary>
    [RelayCommand]
    private void RemoveSomeItemsRange()
    {
        Debugger.Break();
    }

    /// <summary>
    /// Command bound to the view.
    /// </summary>
    [RelayCommand]
    private void RemoveSomeItemsEven()
    {
        // Even values are gathered into an array before removal. Negative values from
        // UpdateSomeItemsWith follow C# remainder rules: -4 % 2 is 0 and is removed, while -3 % 2
        // is -1 and stays. For [1, 2, -3, -4] this leaves [1, -3].
        _somethings.Remove(_somethings.Select(i => i).Where(i => i % 2 == 0).ToArray());
    }

    /// <summary>
    /// Command bound to the view.
    /// </summary>
    [RelayCommand]
    private void UpdateSomeItemsWith()
    {
        // The empty check matters because Next(0) returns 0, which would index an empty
        // collection.
        if (_somethings.Count == 0)
        {
            return;
        }

        // Negates one random element in place, so applying it twice to the same element restores
        // the value.
        _somethings[Random.Shared.Next(_somethings.Count)] *= -1;
    }

    /// <summary>
    /// Command bound to the view.
    /// </summary>
    [RelayCommand]
    private void UpdateSomeItemsWithOrder()
    {
        // Replaces the contents with a descending copy; for example [3, -1, 5] becomes [5, 3, -1].
        _somethings.Reset(_somethings.OrderByDescending(i => i));
    }

    /// <summary>
    /// Command bound to the view.
    /// </summary>
    [RelayCommand]
    private void UpdateSomeItemsWithMove()
    {
        if (_somethings.Count == 0)
        {
            return;
        }

        // The two indexes are drawn independently and may be equal, in which case the move leaves
        // the order unchanged.
        int a = Random.Shared.Next(_somethings.Count);
        int b = Random.Shared.Next(_somethings.Count);

        _somethings.Move(a, b);

        LastSomethingChange = $"Moved from {a} to {b}";
    }

    /// <summary>
    /// Command bound to the view.
    /// </summary>
    [RelayCommand]
    private async Task DateDropped(object? item)
    {
        var hoveredItem = HoveredItem;
        if (item is not DebugDnDDate date || hoveredItem is null)
        {
            return;
        }

        // The hovered event is recorded and given the dropped date. Then the date is removed from
        // the available list on the dispatcher, because _dates is bound to the view.
        _possibleItems.Add(hoveredItem);
        hoveredItem.DateItem = date;
        await _dispatcherService.InvokeAsync(() => _dates.Remove(date));
    }

    /// <summary>
    /// Command bound to the view.
    /// </summary>
    [RelayCommand]
    private void ClearDnDEvents()
    {
        // Only events that are keys in the static dictionary get their date returned to _dates.
        // Every recorded event is dropped from _possibleItems either way, and each event's
        // DateItem is left as it is.
        foreach(var possibleItem in _possibleItems)
        {
            var d = _eventsDateDictionary.TryGetValue(possibleItem, out var date);
            if (d)
            {
                _dates.Add(date);
            }
        }

        _possibleItems.Clear();
    }

    /// <summary>
    /// Command bound to the view.
    /// </summary>
    [RelayCommand]
    private void AddGroup()
    {
        // The first delegate result becomes the group name; the second is converted to the group's
        // number.
        _existingGroupsAndPersons.Add(new PeopleGroup((string)_getRandomString(null!, null!), Convert.ToInt32(_getRandomString(null!, null!))));
    }

    /// <summary>
    /// Command bound to the view.
    /// </summary>
    [RelayCommand]
    private void AddSpecificGroup()
    {
        if (AddGroupName == null)
        {
            return;
        }

        // Groups added from the form always get 23 as their number; the name field is cleared
        // afterwards.
        _existingGroupsAndPersons.Add(new PeopleGroup(AddGroupName, 23));
        AddGroupName = null;
    }

    /// <summary>
    /// Command bound to the view.
    /// </summary>
    [RelayCommand]
    private void AddPerson()
    {
        _existingGroupsAndPersons.Add(new Person(
              (string)_getRandomString(null!, null!)
            , (string)_getRandomString(null!, null!)
            , Convert.ToInt32(_getRandomString(null!, null!))
            , (string)_getRandomString(null!, null!)
            , (string)_getRandomString(null!, null!)
            , (bool)_getRandomString(null!, null!)));
    }

    /// <summary>
    /// Command bound to the view.
    /// </summary>
    [RelayCommand]
    private void AddSpecificPerson()
    {
        // AddIsNonMilan is not checked because it is a non-nullable bool.
        if ((AddFirstName == null) || (AddLastName == null) || (AddAge == null) || (AddCity == null) || (AddOccupation == null))
        {
            return;
        }

        // Convert.ToInt32 rounds the age to the nearest integer, and halves go to the even one:
        // 30.5 becomes 30 and 31.5 becomes 32.
        _existingGroupsAndPersons.Add(new Person(
              AddFirstName
            , AddLastName
            , Convert.ToInt32(AddAge)
            , AddCity
            , AddOccupation
            , AddIsNonMilan));

        // Clearing the fields empties the form for the next entry.
        AddFirstName = null;
        AddLastName = null;
        AddAge = null;
        AddCity = null;
        AddOccupation = null;
        AddIsNonMilan = false;
    }

    /// <summary>
    /// Command bound to the view.
    /// </summary>
    [RelayCommand]
    private void Remove()
    {
        // The selection is copied first, so the loop is unaffected if _selectedItems changes while
        // items leave the source list.
        if (_selectedItems is not null)
        {
            foreach (var item in new List<object>(_selectedItems))
            {
                _existingGroupsAndPersons.Remove(item);
            }
        }
    }

    /// <summary>
    /// Command bound to the view.
    /// </summary>
    [RelayCommand]
    private void RemoveAll()
    {
        // The removal runs through the dispatcher because the collection is bound to the view, and
        // the command returns before the items are gone.
        _ = _dispatcherService.InvokeAsync(() =>
        {
            // Enumerating a copy is required because removing from an ObservableCollection while
            // enumerating it throws InvalidOperationException.
            foreach (var item in new List<object>(_existingGroupsAndPersons))
            {
                _existingGroupsAndPersons.Remove(item);
            }
        });
    }

    /// <summary>
    /// Command bound to the view.
    /// </summary>
    [RelayCommand]
    private void SaveColumns()
    {
        // Stores a copy, so later edits to ColumnsWidth do not change the snapshot.
        _savedColumns = new List<double>(ColumnsWidth);
    }

    /// <summary>
    /// Command bound to the view.
    /// </summary>
    [RelayCommand]
    private void ChangeSelectionMode()
    {
        // With the modes 0, 1 and 2, the value 2 wraps to 0 and the others step up by one.
        if (SelectionMode == 2)
        {
            SelectionMode = 0;
        }
        else
        {
            ++SelectionMode;
        }
    }

    /// <summary>
    /// Command bound to the view.
    /// </summary>
    [RelayCommand]
    private void RestoreColumns()
    {
        // A new list instance is assigned, so the change notification fires even when the widths
        // equal the current ones.
        ColumnsWidth = new List<double>(_savedColumns);
    }

    /// <summary>
    /// Command bound to the view.
    /// </summary>
    [RelayCommand]
    private void SelectRequested()
    {
        // When a multi-selection list exists, a match is also appended to it. If there is no list
        // or no match, only SelectedItem is set, and it becomes null when nothing matches.
        if (_selectedItems is not null)
        {
            SelectedItem = _existingGroupsAndPersons.FirstOrDefault(e => e.ToString() == ToBeSelected);
            if (SelectedItem != null)
            {
                _selectedItems.Add(SelectedItem);
                return;
            }
        }
        SelectedItem = _existingGroupsAndPersons.FirstOrDefault(e => e.ToString() == ToBeSelected);
    }

    /// <summary>
    /// Command bound to the view.
    /// </summary>
    [RelayCommand]
    private void AddAll()
    {
        foreach (var item in _existingGroupsAndPersons)
        {
            // When _selectedItems is null, the null-conditional call gives null, which is not
            // equal to false, so nothing is added.
            if (_selectedItems?.Contains(item) == false)
            {
                _selectedItems.Add(item);
            }
        }
    }

    /// <summary>
    /// Handles an added MSRP failure counter, but only when the counter's listener entity is the
    /// observed device. The first connection row matching all four id parts gets a new error record
    /// and a recomputed consolidated code, and the search stops there.
    /// </summary>
    private void StreamConnectionInputMsrpFailureCounterAdded(object? sender, CountedMessageEventArgs<StreamConnectionInputMsrpFailureCounter> e)
    {
        if (e.Counter.StreamConnectionId.StreamInputGuid == ObservedDevice?.EntityId)
        {
            var failureCode = e.Counter.GetMsrpFailureCodeForError(e.Arg);
            foreach (var observer in _connectionObservers)
            {
                if (observer.Device.IsStreamInputConnected && observer.TalkerEntityId == e.Counter.StreamConnectionId.StreamOutputGuid && observer.ListenerEntityId == e.Counter.StreamConnectionId.StreamInputGuid && observer.StreamOutputIndex == e.Counter.StreamConnectionId.StreamOutputIndex && observer.StreamInputIndex == e.Counter.StreamConnectionId.StreamInputIndex)
                {
                    observer.MsrpErrors.Add(new MsrpErrorRecord(failureCode, e.Arg));
                    observer.UpdateConsolidatedErrorCode();
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Handles a removed counter for the observed device. In every matching row it drops the
    /// records whose Description equals the event argument's text. If a row's list becomes empty, a
    /// Pass record with the no-error text is put back, so the list never shows empty. The
    /// consolidated code is then recomputed.
    /// </summary>
    private void StreamConnectionInputMsrpFailureCounterRemoved(object? sender, CountedMessageEventArgs<StreamConnectionInputMsrpFailureCounter> e)
    {
        if (e.Counter.StreamConnectionId.StreamInputGuid == ObservedDevice?.EntityId)
        {
            foreach (var observer in _connectionObservers)
            {
                if (observer.Device.IsStreamInputConnected && observer.TalkerEntityId == e.Counter.StreamConnectionId.StreamOutputGuid && observer.ListenerEntityId == e.Counter.StreamConnectionId.StreamInputGuid && observer.StreamOutputIndex == e.Counter.StreamConnectionId.StreamOutputIndex && observer.StreamInputIndex == e.Counter.StreamConnectionId.StreamInputIndex)
                {
                    var items = observer.MsrpErrors.Where(r => r.Description == e.Arg.ToString()).ToList();
                    foreach (var item in items)
                    {
                        observer.MsrpErrors.Remove(item);
                    }
                    if (observer.MsrpErrors.Count == 0)
                    {
                        observer.MsrpErrors.Add(new MsrpErrorRecord(StreamReservationStatus.Pass, MsrpErrorRecord.NoErrorText));
                    }
                    observer.UpdateConsolidatedErrorCode();
                }
            }
        }
    }

    public partial class ObservedConnection : ObservableObject
    {
        /// <summary>
        /// The talker, output index, listener and input index together form the identity that the
        /// MSRP handlers and commands compare with a StreamConnectionId.
        /// </summary>
        [ObservableProperty]
        private Guid _talkerEntityId;

        [ObservableProperty]
        private UInt16 _streamOutputIndex;

        [ObservableProperty]
        private Guid _listenerEntityId;

        [ObservableProperty]
        private UInt16 _streamInputIndex;

        /// <summary>
        /// Recomputed by UpdateConsolidatedErrorCode after each change to the row's MSRP error
        /// records.
        /// </summary>
        [ObservableProperty]
        private StreamReservationStatus _consolidatedMsrpErrorCode;

        /// <summary>
        /// Only used for debug
        /// </summary>
        [JsonIgnore]
        public ObservableDevice Device;

    }
}
