/*
 * Static step helpers for DebugWindowViewModel. Each takes the view model or its locals by
 * reference, together with three ref ints named next, exit and handler. A step ends in one of two
 * ways: it writes exit (0 for most steps, and 3, 25 or 28 for some), or it computes next from a
 * test, leaving a number for its caller to branch on. Command getters create their command on
 * first use, store it in the view model's field, and return that same instance afterwards.
 * Property setters raise PropertyChanging, store the field, then raise PropertyChanged. Compare
 * steps turn an equality test into one of two adjacent next values.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System.ComponentModel;
using Model;
using Model.Controller;
using Model.Counters;
using Model.FeatureFlags;
using Model.Logging;
using Model.MessageCenter;
using Model.StreamConnections;
using Model.SystemId;
using Model.Utils;
using ViewModels.CommonObservables;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.Services;
using ViewModels.Services.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;
using ViewModels.Teaching;

namespace ViewModels.DialogsAndWindows;

public partial class DebugWindowViewModel : ObservableObject, IDebugWindowViewModel
{
    /// <summary>
    /// Only writes exit = 0. The connection and id are left as they are.
    /// </summary>
    private static void ObservedConnectionStepExit(ref int next, ref int exit, ref int handler, ref Guid id, DebugWindowViewModel viewModel, DebugWindowViewModel.ObservedConnection connection) {
        exit = 0;
    }

    /// <summary>
    /// Only writes exit = 0. The value is not stored by this step.
    /// </summary>
    private static void StringChangedStepExit(ref int next, ref int exit, ref int handler, DebugWindowViewModel viewModel, string value) {
        exit = 0;
    }

    /// <summary>
    /// The null test goes through object, so it is a plain reference check. The created ref
    /// receives the command only on the first call; later calls return the stored instance and
    /// leave created as it was.
    /// </summary>
    private static IRelayCommand GetUpdateSomeItemsWithCommand(ref int next, ref int exit, ref int handler, ref RelayCommand created, DebugWindowViewModel viewModel) {
        RelayCommand command = viewModel.updateSomeItemsWithCommand;
        if ((object)command == null) {
            DebugWindowViewModel target = viewModel;
            RelayCommand newCommand = new RelayCommand(new Action(viewModel.UpdateSomeItemsWith));
            RelayCommand assigned = newCommand;
            created = assigned;
            target.updateSomeItemsWithCommand = newCommand;
            command = created;
        }
        exit = 0;
        return command;
    }

    /// <summary>
    /// Unsigned wrap-around turns states 0 and 1 into huge values, so the test is false only for
    /// states 2 and 3. Those give next 91, and any other state gives 92; for example, state 0
    /// becomes 4294967294 and yields 92. The isActive ref is left as it was.
    /// </summary>
    private static void CheckTeachingTipState(ref int next, ref int exit, ref int handler, ref TeachingTipState state, ref bool isActive, TeachingTipsService.TeachingTipData tipData, DebugWindowViewModel viewModel) {
        TeachingTipState tipState = tipData.State;
        state = tipState;
        int nextState = ((uint)(state - 2) > 1u ? 1 : 0) * 1 + 91;
        next = nextState;
    }

    /// <summary>
    /// Only writes exit = 0, whatever the exception and enumerator hold.
    /// </summary>
    private static void ChocoPiecesEnumerationExit(ref int next, ref int exit, ref int handler, Exception exception, ref IEnumerator<DebugWindowViewModel.ChocoPiece> enumerator, DebugWindowViewModel viewModel) {
        exit = 0;
    }

    /// <summary>
    /// Reads the backing field directly, so no notification is raised.
    /// </summary>
    private static int GetSortingIndex(ref int next, ref int exit, ref int handler, DebugWindowViewModel viewModel) {
        int sortingIndex = viewModel._sortingIndex;
        exit = 0;
        return sortingIndex;
    }

    /// <summary>
    /// The stream id is built from the device's entity id and the index of inputStream, not of
    /// stream.
    /// </summary>
    private static void EmitMockConnectionErrorsStep(ref int next, ref int exit, ref int handler, ref ObservableDevice device, ref IErrorCountersServiceTestHelper testHelper, ref ObservableInputStream stream, ref ObservableInputStream inputStream, object parameter, DebugWindowViewModel viewModel) {
        testHelper.EmitMockConnectionErrors(new ListenerStreamId(device.EntityId, inputStream.Index));
        exit = 0;
    }

    /// <summary>
    /// Random.Shared.Next() never returns a negative value, so the count is 0 to 24; a draw of 53
    /// gives 3. The cached delegate is created once and reused. The enumerator is lazy: no piece
    /// exists until MoveNext runs, and a count of 0 yields nothing. The step leaves pieces as a
    /// new, empty collection.
    /// </summary>
    private static void StartChocoPiecesGeneration(ref int next, ref int exit, ref int handler, Exception exception, ref int count, ref System.Collections.ObjectModel.ObservableCollection<DebugWindowViewModel.ChocoPiece> pieces, ref IEnumerator<DebugWindowViewModel.ChocoPiece> enumerator, ref DebugWindowViewModel.ChocoPiece piece, ref System.Collections.ObjectModel.ObservableCollection<DebugWindowViewModel.ChocoPiece> result, DebugWindowViewModel viewModel) {
        int randomCount = Random.Shared.Next() % 25;
        count = randomCount;
        System.Collections.ObjectModel.ObservableCollection<DebugWindowViewModel.ChocoPiece> newPieces = new();
        pieces = newPieces;
        IEnumerator<DebugWindowViewModel.ChocoPiece> piecesEnumerator = Enumerable.Select(Enumerable.Range(0, count), DebugWindowViewModel.CachedLambdas.CreateChocoPieceFunc ?? (DebugWindowViewModel.CachedLambdas.CreateChocoPieceFunc = new Func<int, DebugWindowViewModel.ChocoPiece>(DebugWindowViewModel.CachedLambdas.Instance.CreateChocoPiece))).GetEnumerator();
        enumerator = piecesEnumerator;
        next = 114;
    }

    /// <summary>
    /// Only writes exit = 28.
    /// </summary>
    private static void ConstructorLeaveLoop(ref int next, ref int exit, ref int handler, Exception exception, ref object state, ref System.Collections.ObjectModel.ObservableCollection<DebugWindowViewModel.ChocoPiece> chocoPieces, ref IEnumerator<DebugWindowViewModel.ChocoPiece> chocoEnumerator, ref DebugWindowViewModel.ChocoPiece chocoPiece, ref DebugWindowViewModel.ConstructorClosure closure, ref IFilteredDevicesService filteredDevicesService, ref System.Collections.ObjectModel.ObservableCollection<ObservableDevice> devices, ref IEnumerator<ObservableDevice> deviceEnumerator, ref ObservableDevice device, ref System.Collections.ObjectModel.ObservableCollection<DebugWindowViewModel.ObservedConnection> connections, ref IEnumerator<DebugWindowViewModel.ObservedConnection> connectionEnumerator, ref DebugWindowViewModel.ObservedConnection connection, DebugWindowViewModel viewModel, IDispatcherService dispatcherService, IDevicesService devicesService, IControllerService controllerService, IFilePickerDialogService filePickerDialogService, INavigliDialogService navigliDialogService, IMessageCenterService messageCenterService, IAppSettingsService appSettingsService, IPendingOperationService pendingOperationService, IGenericDialogService<IAppUpdateDialogViewModel, object?, AppUpdateDialogResponse?> appUpdateDialogService, IGenericDialogService<IEntityModelPickerDialogViewModel> entityModelPickerDialogService, IDifferentClockDomainsDialogService differentClockDomainsDialogService, ITeachingTipsService teachingTipsService, IProcessLaunchService processLaunchService, ILocalLogsService localLogsService, IAppTabErrorsNotificationService appTabErrorsNotificationService, IErrorCountersService errorCountersService, IDeviceSystemService deviceSystemService, IFeatureFlagsService featureFlagsService, INativeSystemFunctionsService nativeSystemFunctionsService, IAppThemeService appThemeService, IStreamConnectionsService streamConnectionsService) {
        exit = 28;
    }

    /// <summary>
    /// A _lastsomething of 7 gives indexes 1, 2 and 3 before they are mapped by
    /// SelectIndexToRemove. A value of 0 or 1 removes nothing, and a negative value makes
    /// Enumerable.Range throw.
    /// </summary>
    private static void RemoveSomeItems(ref int next, ref int exit, ref int handler, DebugWindowViewModel viewModel) {
        viewModel.SomeItems.RemoveRange(Enumerable.Select(Enumerable.Range(1, viewModel._lastsomething / 2), DebugWindowViewModel.CachedLambdas.SelectIndexToRemoveFunc ?? (DebugWindowViewModel.CachedLambdas.SelectIndexToRemoveFunc = new Func<int, int>(DebugWindowViewModel.CachedLambdas.Instance.SelectIndexToRemove))), null);
        exit = 0;
    }

    /// <summary>
    /// Only writes exit = 0.
    /// </summary>
    private static void DnDDateStepExit(ref int next, ref int exit, ref int handler, DebugWindowViewModel.DebugDnDDate date, DebugWindowViewModel viewModel) {
        exit = 0;
    }

    /// <summary>
    /// Replaces the group's Children with a new collection that holds just this person. Children
    /// set earlier are not carried over.
    /// </summary>
    private static void SetGroupChildren(ref int next, ref int exit, ref int handler, ref PeopleGroup group, ref System.Collections.IList list, DebugWindowViewModel viewModel, Person person) {
        group.Children = new System.Collections.ObjectModel.ObservableCollection<Person>() {
            person
        };
        exit = 0;
    }

    /// <summary>
    /// Reads the backing field directly, so no notification is raised.
    /// </summary>
    private static ListSortDirection GetSortingDirection(ref int next, ref int exit, ref int handler, DebugWindowViewModel viewModel) {
        ListSortDirection sortingDirection = viewModel._sortingDirection;
        exit = 0;
        return sortingDirection;
    }

    private static List<DebugWindowViewModel.DebugDnDEvent> FindEventIndex(ref int next, ref int exit, ref int handler, ref int index, ref int count, ref Span<DebugWindowViewModel.DebugDnDEvent> span, DebugWindowViewModel viewModel, DebugWindowViewModel.DebugDnDEvent dndEvent) {
        // A missing event (index -1) gives next 158, and a found one gives 159. The step always
        // returns null.
        int eventIndex = viewModel.Events.IndexOf(dndEvent);
        index = eventIndex;
        int nextState = ((index < 0 ? 1 : 0) + -1) * -1 * 1 + 158;
        next = nextState;
        List<DebugWindowViewModel.DebugDnDEvent> result = default(List<DebugWindowViewModel.DebugDnDEvent>);
        return result;
    }

    /// <summary>
    /// There is no equality test here, so setting the same name again still raises both events.
    /// </summary>
    private static void SetAddGroupName(ref int next, ref int exit, ref int handler, DebugWindowViewModel viewModel, string value) {
        viewModel.OnPropertyChanging(global::CommunityToolkit.Mvvm.ComponentModel.__Internals.__KnownINotifyPropertyChangingArgs.AddGroupName);
        viewModel._addGroupName = value;
        viewModel.OnPropertyChanged(global::CommunityToolkit.Mvvm.ComponentModel.__Internals.__KnownINotifyPropertyChangedArgs.AddGroupName);
        exit = 0;
    }

    /// <summary>
    /// Only writes exit = 0.
    /// </summary>
    private static void AddAgeChangedStepExit(ref int next, ref int exit, ref int handler, DebugWindowViewModel viewModel, double? value) {
        exit = 0;
    }

    /// <summary>
    /// Same pattern as the other getters: created once, wrapping OpenCurrentServiceLog, then
    /// reused.
    /// </summary>
    private static IRelayCommand GetOpenCurrentServiceLogCommand(ref int next, ref int exit, ref int handler, ref RelayCommand created, DebugWindowViewModel viewModel) {
        RelayCommand command = viewModel.openCurrentServiceLogCommand;
        if ((object)command == null) {
            DebugWindowViewModel target = viewModel;
            RelayCommand newCommand = new RelayCommand(new Action(viewModel.OpenCurrentServiceLog));
            RelayCommand assigned = newCommand;
            created = assigned;
            target.openCurrentServiceLogCommand = newCommand;
            command = created;
        }
        exit = 0;
        return command;
    }

    private static bool? PickRandomBoolean(ref int next, ref int exit, ref int handler, ref double randomValue, ref bool? trueResult, ref bool? falseResult) {
        // NextDouble lies in [0, 1). A value above 0.55 gives next 127, while 0.55 itself or lower
        // gives 125; for example, 0.7 gives 127 and 0.3 gives 125. The step always returns null
        // and leaves trueResult and falseResult as they were.
        double value = Random.Shared.NextDouble();
        randomValue = value;
        int nextState = (randomValue > 0.55 ? 1 : 0) * 2 + 125;
        next = nextState;
        bool? result = default(bool?);
        return result;
    }

    /// <summary>
    /// Created once, wrapping AddSpecificGroup, then returned from the field on every later call.
    /// </summary>
    private static IRelayCommand GetAddSpecificGroupCommand(ref int next, ref int exit, ref int handler, ref RelayCommand created, DebugWindowViewModel viewModel) {
        RelayCommand command = viewModel.addSpecificGroupCommand;
        if ((object)command == null) {
            DebugWindowViewModel target = viewModel;
            RelayCommand newCommand = new RelayCommand(new Action(viewModel.AddSpecificGroup));
            RelayCommand assigned = newCommand;
            created = assigned;
            target.addSpecificGroupCommand = newCommand;
            command = created;
        }
        exit = 0;
        return command;
    }

    /// <summary>
    /// Only writes exit = 3.
    /// </summary>
    private static void ChocoPiecesGenerationLeave(ref int next, ref int exit, ref int handler, Exception exception, ref int count, ref System.Collections.ObjectModel.ObservableCollection<DebugWindowViewModel.ChocoPiece> pieces, ref IEnumerator<DebugWindowViewModel.ChocoPiece> enumerator, ref DebugWindowViewModel.ChocoPiece piece, ref System.Collections.ObjectModel.ObservableCollection<DebugWindowViewModel.ChocoPiece> result, DebugWindowViewModel viewModel) {
        exit = 3;
    }

    private static void CompareColumnsWidth(ref int next, ref int exit, ref int handler, DebugWindowViewModel viewModel, List<double> value) {
        // List<double> does not override Equals, so this is a reference test. The same list
        // instance gives 314, while a different list with identical widths gives 313.
        int nextState = (global::System.Collections.Generic.EqualityComparer<global::System.Collections.Generic.List<double>>.Default.Equals(viewModel._columnsWidth, value) ? 1 : 0) * 1 + 313;
        next = nextState;
    }

    /// <summary>
    /// Same pattern with an AsyncRelayCommand around PreventOsSleep.
    /// </summary>
    private static IAsyncRelayCommand GetPreventOsSleepCommand(ref int next, ref int exit, ref int handler, ref AsyncRelayCommand created, DebugWindowViewModel viewModel) {
        AsyncRelayCommand command = viewModel.preventOsSleepCommand;
        if ((object)command == null) {
            DebugWindowViewModel target = viewModel;
            AsyncRelayCommand newCommand = new AsyncRelayCommand(new Func<Task>(viewModel.PreventOsSleep));
            AsyncRelayCommand assigned = newCommand;
            created = assigned;
            target.preventOsSleepCommand = newCommand;
            command = created;
        }
        exit = 0;
        return command;
    }

    /// <summary>
    /// Created once, wrapping SelectRequested, then reused.
    /// </summary>
    private static IRelayCommand GetSelectRequestedCommand(ref int next, ref int exit, ref int handler, ref RelayCommand created, DebugWindowViewModel viewModel) {
        RelayCommand command = viewModel.selectRequestedCommand;
        if ((object)command == null) {
            DebugWindowViewModel target = viewModel;
            RelayCommand newCommand = new RelayCommand(new Action(viewModel.SelectRequested));
            RelayCommand assigned = newCommand;
            created = assigned;
            target.selectRequestedCommand = newCommand;
            command = created;
        }
        exit = 0;
        return command;
    }

    /// <summary>
    /// A parameterized RelayCommand that passes its object? argument to TriggerDummyNotification.
    /// </summary>
    private static IRelayCommand<object?> GetTriggerDummyNotificationCommand(ref int next, ref int exit, ref int handler, ref RelayCommand<object?> created, DebugWindowViewModel viewModel) {
        RelayCommand<object?> command = viewModel.triggerDummyNotificationCommand;
        if ((object)command == null) {
            DebugWindowViewModel target = viewModel;
            RelayCommand<object?> newCommand = new RelayCommand<object?>(new Action<object?>(viewModel.TriggerDummyNotification));
            RelayCommand<object?> assigned = newCommand;
            created = assigned;
            target.triggerDummyNotificationCommand = newCommand;
            command = created;
        }
        exit = 0;
        return command;
    }

    private static void CompareSelectionMode(ref int next, ref int exit, ref int handler, DebugWindowViewModel viewModel, int value) {
        // Equal selection modes give next 342, and different ones give 341.
        int nextState = (global::System.Collections.Generic.EqualityComparer<int>.Default.Equals(viewModel._selectionMode, value) ? 1 : 0) * 1 + 341;
        next = nextState;
    }

    /// <summary>
    /// Returns the current collection instance without raising a notification.
    /// </summary>
    private static System.Collections.ObjectModel.ObservableCollection<DebugWindowViewModel.ChocoPiece> GetChocoPieces(ref int next, ref int exit, ref int handler, DebugWindowViewModel viewModel) {
        System.Collections.ObjectModel.ObservableCollection<DebugWindowViewModel.ChocoPiece> chocoPieces = viewModel._chocoPieces;
        exit = 0;
        return chocoPieces;
    }

    private static Task SetupDebugLogs(ref int next, ref int exit, ref int handler, DebugWindowViewModel viewModel) {
        // Passes the current DebugLogsEnabled value, and returns the service's task without
        // awaiting it, so the caller observes its completion or fault.
        Task task = viewModel._messageCenterService.SetupDebugLogs(viewModel.DebugLogsEnabled);
        exit = 0;
        return task;
    }

    private static void UpdateSomeItems(ref int next, ref int exit, ref int handler, DebugWindowViewModel viewModel) {
        // Passes the numbers 1 through 100 with a true flag and no comparer.
        viewModel.SomeItems.UpdateWith(Enumerable.Range(1, 100), true, (IEqualityComparer<int>)null);
        exit = 0;
    }

    /// <summary>
    /// Only writes exit = 0.
    /// </summary>
    private static void ItemsLoopExit(ref int next, ref int exit, ref int handler, Exception exception, ref object state, ref List<int> indexes, ref string[] names, ref int position, ref int count, ref List<int>.Enumerator enumerator, ref int index, DebugWindowViewModel viewModel) {
        exit = 0;
    }

    /// <summary>
    /// Only writes exit = 0. The value is not stored by this step.
    /// </summary>
    private static void OtherStringChangedStepExit(ref int next, ref int exit, ref int handler, DebugWindowViewModel viewModel, string value) {
        exit = 0;
    }

    private static void CompareSelectedItems(ref int next, ref int exit, ref int handler, DebugWindowViewModel viewModel, System.Collections.ObjectModel.ObservableCollection<object> value) {
        // ObservableCollection equality is by reference, so only the same instance gives 330. Any
        // other collection gives 329, even one with the same items.
        int nextState = (global::System.Collections.Generic.EqualityComparer<global::System.Collections.ObjectModel.ObservableCollection<object>>.Default.Equals(viewModel._selectedItems, value) ? 1 : 0) * 1 + 329;
        next = nextState;
    }

    private static void MoveNextGroupItem(ref int next, ref int exit, ref int handler, Exception exception, ref IEnumerator<object?> enumerator, ref PeopleGroup group, DebugWindowViewModel viewModel) {
        // Another item gives next 176 (181 minus 5), and the end of the sequence gives 181.
        int nextState = (enumerator.MoveNext() ? 1 : 0) * -5 + 181;
        next = nextState;
    }

    /// <summary>
    /// Created once, wrapping OpenRecentServiceLog, then reused.
    /// </summary>
    private static IRelayCommand GetOpenRecentServiceLogCommand(ref int next, ref int exit, ref int handler, ref RelayCommand created, DebugWindowViewModel viewModel) {
        RelayCommand command = viewModel.openRecentServiceLogCommand;
        if ((object)command == null) {
            DebugWindowViewModel target = viewModel;
            RelayCommand newCommand = new RelayCommand(new Action(viewModel.OpenRecentServiceLog));
            RelayCommand assigned = newCommand;
            created = assigned;
            target.openRecentServiceLogCommand = newCommand;
            command = created;
        }
        exit = 0;
        return command;
    }

    private static void CompareAddAge(ref int next, ref int exit, ref int handler, DebugWindowViewModel viewModel, double? value) {
        // Two nulls count as equal, null against 0 does not, and two NaN values count as equal
        // under double.Equals. Equal values give 294, and different values give 293.
        int nextState = (global::System.Collections.Generic.EqualityComparer<global::System.Nullable<double>>.Default.Equals(viewModel._addAge, value) ? 1 : 0) * 1 + 293;
        next = nextState;
    }

    /// <summary>
    /// Reads the backing field directly, so no notification is raised.
    /// </summary>
    private static bool GetIsSignalingFeatureEnabled(ref int next, ref int exit, ref int handler, DebugWindowViewModel viewModel) {
        bool isEnabled = viewModel._isSignalingFeatureEnabled;
        exit = 0;
        return isEnabled;
    }

    private static void CheckItemIndex(ref int next, ref int exit, ref int handler, Exception exception, ref object state, ref List<int> indexes, ref string[] names, ref int position, ref int count, ref List<int>.Enumerator enumerator, ref int index, DebugWindowViewModel viewModel) {
        // An index inside Items gives next 201, and an index at or past Count gives 202. For
        // example, with 3 items, index 2 gives 201 and index 5 gives 202.
        int current = enumerator.Current;
        index = current;
        int nextState = ((viewModel.Items.Count > index ? 1 : 0) + -1) * -1 * 1 + 201;
        next = nextState;
    }

    private static bool CheckConnectionStreamType(ref int next, ref int exit, ref int handler, DebugWindowViewModel.ObservedConnection connection, DebugWindowViewModel viewModel) {
        // A stream type equal to (StreamConnectionType)2 gives next 108, and any other type gives
        // 109. The step always returns false.
        int nextState = ((connection.Connection.Core.StreamType == (StreamConnectionType)2 ? 1 : 0) + -1) * -1 * 1 + 108;
        next = nextState;
        bool result = default(bool);
        return result;
    }

    /// <summary>
    /// Raises both events without comparing values. The equality test is left to the caller.
    /// </summary>
    private static void SetSortingIndex(ref int next, ref int exit, ref int handler, DebugWindowViewModel viewModel, int value) {
        viewModel.OnPropertyChanging(global::CommunityToolkit.Mvvm.ComponentModel.__Internals.__KnownINotifyPropertyChangingArgs.SortingIndex);
        viewModel._sortingIndex = value;
        viewModel.OnPropertyChanged(global::CommunityToolkit.Mvvm.ComponentModel.__Internals.__KnownINotifyPropertyChangedArgs.SortingIndex);
        exit = 0;
    }

    private static void MoveNextChocoPiece(ref int next, ref int exit, ref int handler, Exception exception, ref int count, ref System.Collections.ObjectModel.ObservableCollection<DebugWindowViewModel.ChocoPiece> pieces, ref IEnumerator<DebugWindowViewModel.ChocoPiece> enumerator, ref DebugWindowViewModel.ChocoPiece piece, ref System.Collections.ObjectModel.ObservableCollection<DebugWindowViewModel.ChocoPiece> result, DebugWindowViewModel viewModel) {
        // Each MoveNext runs the cached CreateChocoPiece for one index. A produced piece gives
        // next 115, and the end of the sequence gives 117.
        int nextState = (enumerator.MoveNext() ? 1 : 0) * -2 + 117;
        next = nextState;
    }

    private static void CheckAnyNames(ref int next, ref int exit, ref int handler, ref string[] names, object parameter, DebugWindowViewModel viewModel) {
        int noNames;
        // Non-empty names give next 53, and an empty array gives 54. A null array makes Any throw.
        if (Enumerable.Any(names)) noNames = 0; else {
            noNames = 1;
        }
        int nextState = noNames * 1 + 53;
        next = nextState;
    }

    /// <summary>
    /// Writes straight to the theme service. The view model raises no change notification here.
    /// </summary>
    private static void SetUseItalicNamesForVirtualEntities(ref int next, ref int exit, ref int handler, DebugWindowViewModel viewModel, bool value) {
        viewModel._appThemeService.UseItalicNamesForVirtualEntities = value;
        exit = 0;
    }

    /// <summary>
    /// Only writes exit = 28.
    /// </summary>
    private static void ConstructorLeaveInnerLoop(ref int next, ref int exit, ref int handler, Exception exception, ref object state, ref System.Collections.ObjectModel.ObservableCollection<DebugWindowViewModel.ChocoPiece> chocoPieces, ref IEnumerator<DebugWindowViewModel.ChocoPiece> chocoEnumerator, ref DebugWindowViewModel.ChocoPiece chocoPiece, ref DebugWindowViewModel.ConstructorClosure closure, ref IFilteredDevicesService filteredDevicesService, ref System.Collections.ObjectModel.ObservableCollection<ObservableDevice> devices, ref IEnumerator<ObservableDevice> deviceEnumerator, ref ObservableDevice device, ref System.Collections.ObjectModel.ObservableCollection<DebugWindowViewModel.ObservedConnection> connections, ref IEnumerator<DebugWindowViewModel.ObservedConnection> connectionEnumerator, ref DebugWindowViewModel.ObservedConnection connection, DebugWindowViewModel viewModel, IDispatcherService dispatcherService, IDevicesService devicesService, IControllerService controllerService, IFilePickerDialogService filePickerDialogService, INavigliDialogService navigliDialogService, IMessageCenterService messageCenterService, IAppSettingsService appSettingsService, IPendingOperationService pendingOperationService, IGenericDialogService<IAppUpdateDialogViewModel, object?, AppUpdateDialogResponse?> appUpdateDialogService, IGenericDialogService<IEntityModelPickerDialogViewModel> entityModelPickerDialogService, IDifferentClockDomainsDialogService differentClockDomainsDialogService, ITeachingTipsService teachingTipsService, IProcessLaunchService processLaunchService, ILocalLogsService localLogsService, IAppTabErrorsNotificationService appTabErrorsNotificationService, IErrorCountersService errorCountersService, IDeviceSystemService deviceSystemService, IFeatureFlagsService featureFlagsService, INativeSystemFunctionsService nativeSystemFunctionsService, IAppThemeService appThemeService, IStreamConnectionsService streamConnectionsService) {
        exit = 28;
    }

    private static void ToggleDevicesError(ref int next, ref int exit, ref int handler, ref AppTabErrors errors, ref AppTabErrorsNotificationService notificationService, ref string message, ref object state, ref AppTabErrors newErrors, DebugWindowViewModel viewModel, object parameter) {
        // The with expression copies errors with only Devices flipped. The original errors value
        // stays as it was, and the service is not told in this step.
        AppTabErrors toggled = errors with { Devices = !errors.Devices };
        newErrors = toggled;
        next = 87;
    }

    private static List<DebugWindowViewModel.DebugDnDEvent> CreateSingleEventList(ref int next, ref int exit, ref int handler, ref int index, ref int count, ref Span<DebugWindowViewModel.DebugDnDEvent> span, DebugWindowViewModel viewModel, DebugWindowViewModel.DebugDnDEvent dndEvent) {
        // SetCount makes the list's length 1, so the span over its storage can be written at index
        // 0. The span stays valid only while the list is not resized.
        int size = 1;
        count = size;
        List<DebugWindowViewModel.DebugDnDEvent> list = new List<DebugWindowViewModel.DebugDnDEvent>(count);
        global::System.Runtime.InteropServices.CollectionsMarshal.SetCount(list, count);
        global::System.Span<DebugWindowViewModel.DebugDnDEvent> listSpan = global::System.Runtime.InteropServices.CollectionsMarshal.AsSpan(list);
        span = listSpan;
        span[0] = dndEvent;
        exit = 0;
        return list;
    }

    /// <summary>
    /// Created once, wrapping UnloadVirtualEntity with an object? argument, then reused.
    /// </summary>
    private static IAsyncRelayCommand<object?> GetUnloadVirtualEntityCommand(ref int next, ref int exit, ref int handler, ref AsyncRelayCommand<object?> created, DebugWindowViewModel viewModel) {
        AsyncRelayCommand<object?> command = viewModel.unloadVirtualEntityCommand;
        if ((object)command == null) {
            DebugWindowViewModel target = viewModel;
            AsyncRelayCommand<object?> newCommand = new AsyncRelayCommand<object?>(new Func<object?, Task>(viewModel.UnloadVirtualEntity));
            AsyncRelayCommand<object?> assigned = newCommand;
            created = assigned;
            target.unloadVirtualEntityCommand = newCommand;
            command = created;
        }
        exit = 0;
        return command;
    }

    /// <summary>
    /// Stores the value between the two notifications without comparing it to the old one.
    /// </summary>
    private static void SetSelectedItem(ref int next, ref int exit, ref int handler, DebugWindowViewModel viewModel, object value) {
        viewModel.OnPropertyChanging(global::CommunityToolkit.Mvvm.ComponentModel.__Internals.__KnownINotifyPropertyChangingArgs.SelectedItem);
        viewModel._selectedItem = value;
        viewModel.OnPropertyChanged(global::CommunityToolkit.Mvvm.ComponentModel.__Internals.__KnownINotifyPropertyChangedArgs.SelectedItem);
        exit = 0;
    }

    private static void OpenCurrentFrontendLog(ref int next, ref int exit, ref int handler, DebugWindowViewModel viewModel) {
        // Opens the file path the local log service reports as the current frontend log.
        viewModel.TryOpenFileOrFolder(viewModel._localLogsService.GetCurrentFrontendLogsFile());
        exit = 0;
    }

    /// <summary>
    /// Created once, wrapping VirtualEntitiesDroped, then reused.
    /// </summary>
    private static IRelayCommand<object?> GetVirtualEntitiesDropedCommand(ref int next, ref int exit, ref int handler, ref RelayCommand<object?> created, DebugWindowViewModel viewModel) {
        RelayCommand<object?> command = viewModel.virtualEntitiesDropedCommand;
        if ((object)command == null) {
            DebugWindowViewModel target = viewModel;
            RelayCommand<object?> newCommand = new RelayCommand<object?>(new Action<object?>(viewModel.VirtualEntitiesDroped));
            RelayCommand<object?> assigned = newCommand;
            created = assigned;
            target.virtualEntitiesDropedCommand = newCommand;
            command = created;
        }
        exit = 0;
        return command;
    }

    private static void ConstructorSubscribeToServices(ref int next, ref int exit, ref int handler, Exception exception, ref object state, ref System.Collections.ObjectModel.ObservableCollection<DebugWindowViewModel.ChocoPiece> chocoPieces, ref IEnumerator<DebugWindowViewModel.ChocoPiece> chocoEnumerator, ref DebugWindowViewModel.ChocoPiece chocoPiece, ref DebugWindowViewModel.ConstructorClosure closure, ref IFilteredDevicesService filteredDevicesService, ref System.Collections.ObjectModel.ObservableCollection<ObservableDevice> devices, ref IEnumerator<ObservableDevice> deviceEnumerator, ref ObservableDevice device, ref System.Collections.ObjectModel.ObservableCollection<DebugWindowViewModel.ObservedConnection> connections, ref IEnumerator<DebugWindowViewModel.ObservedConnection> connectionEnumerator, ref DebugWindowViewModel.ObservedConnection connection, DebugWindowViewModel viewModel, IDispatcherService dispatcherService, IDevicesService devicesService, IControllerService controllerService, IFilePickerDialogService filePickerDialogService, INavigliDialogService navigliDialogService, IMessageCenterService messageCenterService, IAppSettingsService appSettingsService, IPendingOperationService pendingOperationService, IGenericDialogService<IAppUpdateDialogViewModel, object?, AppUpdateDialogResponse?> appUpdateDialogService, IGenericDialogService<IEntityModelPickerDialogViewModel> entityModelPickerDialogService, IDifferentClockDomainsDialogService differentClockDomainsDialogService, ITeachingTipsService teachingTipsService, IProcessLaunchService processLaunchService, ILocalLogsService localLogsService, IAppTabErrorsNotificationService appTabErrorsNotificationService, IErrorCountersService errorCountersService, IDeviceSystemService deviceSystemService, IFeatureFlagsService featureFlagsService, INativeSystemFunctionsService nativeSystemFunctionsService, IAppThemeService appThemeService, IStreamConnectionsService streamConnectionsService) {
        // The connections list must be stored before the stream handler is attached, because that
        // handler works on it.
        viewModel._observedConnections = connections;
        streamConnectionsService.OnlineStreamConnectionsChanged += new EventHandler<OnlineStreamConnectionsCollectionChangedEventArgs>(closure.OnOnlineStreamConnectionsChanged);
        pendingOperationService.IsProcessingChanged += new EventHandler<ProcessingChangedEventArgs>(closure.OnIsProcessingChanged);
        // Copied from the service now, so the value is right before the first IsProcessingChanged
        // event arrives.
        viewModel.SimulatePendingOperation = pendingOperationService.IsProcessing;
        appTabErrorsNotificationService.ErrorsChanged += new EventHandler<AppTabErrorsChangedEventArgs>(closure.OnAppTabErrorsChanged);
        teachingTipsService.TipsToShowChanged += new EventHandler<global::ViewModels.Services.Interfaces.ShownTipsChangedEventArgs>(closure.OnTipsToShowChanged);
        DebugWindowViewModel target = viewModel;
        List<TeachingTipsService.TeachingTipData> tipsData = new List<TeachingTipsService.TeachingTipData>();
        tipsData.AddRange(viewModel._teachingTipsService.GetTipsData());
        // The tips data must be in place before InvalidateTeachingTipsInfo runs on the next line.
        target._teachingTipsData = new ItemList<TeachingTipsService.TeachingTipData>(tipsData);
        viewModel.InvalidateTeachingTipsInfo();
        // Set through the field, so no change notification is raised for it.
        viewModel._showTeachingTipDetails = viewModel.TeachingTipsServiceIsListening;
        viewModel.SomeItems.CollectionChanged += new global::System.Collections.Specialized.NotifyCollectionChangedEventHandler(viewModel.SomeItems_CollectionChanged);
        featureFlagsService.FeatureFlagsStateChanged += new EventHandler<FeatureFlagsStateChangedEventArgs>(closure.OnFeatureFlagsStateChanged);
        // Applies the current flags once. Later changes arrive through the handler attached on the
        // line above.
        viewModel.UpdateFeatureFlagsState(viewModel._featureFlagsService.FlagsState);
        // Ends the step with exit = 25.
        exit = 25;
    }
}
