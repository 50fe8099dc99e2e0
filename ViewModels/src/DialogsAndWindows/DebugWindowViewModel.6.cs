/*
 * Holds small static steps of DebugWindowViewModel, each of which reads or writes the view model
 * and its collections and then reports back through its ref parameters. A step either writes the
 * number of the next step into state, often chosen by a condition, or writes a code into result
 * and, once, into extra. Loop steps share enumerators and counters passed by ref, so one step
 * starts an enumeration and later steps advance it. The cached command getters create each command
 * on first request and hand out the same instance afterwards. The property setters raise
 * PropertyChanging before the field write and PropertyChanged after it.
 */
#region

using Communication.Interfaces.MessageCenter;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.ComponentModel.__Internals;
using CommunityToolkit.Mvvm.Input;
using Model;
using Model.Controller;
using Model.Counters;
using Model.FeatureFlags;
using Model.Logging;
using Model.MessageCenter;
using Model.StreamConnections;
using Model.SystemId;
using Model.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using ViewModels.CommonObservables;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.Services;
using ViewModels.Services.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;
using ViewModels.Teaching;
using ViewModels.Utils;
#endregion
namespace ViewModels.DialogsAndWindows;
public partial class DebugWindowViewModel : ObservableObject, IDebugWindowViewModel
{
	/// <summary>
	/// Empties SomeItems and then sets _lastsomething to 1, so the counter is reset in the same
	/// step that clears the list.
	/// </summary>
	private static void ClearSomeItemsStep(ref int state, ref int result, ref int extra, DebugWindowViewModel viewModel)
	{
		viewModel.SomeItems.Clear();
		viewModel._lastsomething = 1;
		result = 0;
	}
	/// <summary>
	/// One pass of a copy loop: the enumerator must already sit on a valid element, which is
	/// appended to devices. MoveNext then picks the next step; if another element exists, state = 1
	/// * -2 + 12 = 10, and at the end, state = 0 * -2 + 12 = 12.
	/// </summary>
	private static void AddFilteredDeviceStep(ref int state, ref int result, ref int extra, Exception exception, ref object boxed, ref ObservableCollection<ChocoPiece> chocoPieces, ref IEnumerator<ChocoPiece> chocoPieceEnumerator, ref ChocoPiece chocoPiece, ref ConstructorClosure closure, ref IFilteredDevicesService filteredDevicesService, ref ObservableCollection<ObservableDevice> devices, ref IEnumerator<ObservableDevice> deviceEnumerator, ref ObservableDevice device, ref ObservableCollection<ObservedConnection> connections, ref IEnumerator<ObservedConnection> connectionEnumerator, ref ObservedConnection connection, DebugWindowViewModel viewModel, IDispatcherService dispatcherService, IDevicesService devicesService, IControllerService controllerService, IFilePickerDialogService filePickerDialogService, INavigliDialogService navigliDialogService, IMessageCenterService messageCenterService, IAppSettingsService appSettingsService, IPendingOperationService pendingOperationService, IGenericDialogService<IAppUpdateDialogViewModel, object, AppUpdateDialogResponse?> appUpdateDialogService, IGenericDialogService<IEntityModelPickerDialogViewModel> entityModelPickerDialogService, IDifferentClockDomainsDialogService differentClockDomainsDialogService, ITeachingTipsService teachingTipsService, IProcessLaunchService processLaunchService, ILocalLogsService localLogsService, IAppTabErrorsNotificationService appTabErrorsNotificationService, IErrorCountersService errorCountersService, IDeviceSystemService deviceSystemService, IFeatureFlagsService featureFlagsService, INativeSystemFunctionsService nativeSystemFunctionsService, IAppThemeService appThemeService, IStreamConnectionsService streamConnectionsService)
	{
		// Current is read before MoveNext, because the later call moves it to the following
		// element.
		var current = deviceEnumerator.Current;
		device = current;
		devices.Add(device);
		state = (deviceEnumerator.MoveNext() ? 1 : 0) * -2 + 12;
	}
	/// <summary>
	/// Ends the people-group path by writing 0 into result and touches no other state.
	/// </summary>
	private static void FinishPeopleGroupStep(ref int state, ref int result, ref int extra, Exception exception, ref IEnumerator<object> enumerator, ref PeopleGroup group, DebugWindowViewModel viewModel)
	{
		result = 0;
	}
	/// <summary>
	/// Creates the command on the first call only and stores it in addSpecificPersonCommand, so
	/// every later call returns the same instance and any bindings keep a single object.
	/// </summary>
	private static IRelayCommand GetAddSpecificPersonCommand(ref int state, ref int result, ref int extra, ref RelayCommand created, DebugWindowViewModel viewModel)
	{
		RelayCommand command = viewModel.addSpecificPersonCommand;
		if ((command == null))
		{
			var owner = viewModel;
			var newCommand = new RelayCommand(viewModel.AddSpecificPerson);
			var assigned = newCommand;
			created = assigned;
			owner.addSpecificPersonCommand = newCommand;
			command = created;
		}

		result = 0;
		return command;
	}
	/// <summary>
	/// Ends the notification path by writing 0 into result, and leaves the other ref values as they
	/// were.
	/// </summary>
	private static void FinishNotificationStep(ref int state, ref int result, ref int extra, ref string text, ref int number, ref NotificationLogLevel logLevel, ref DefaultInterpolatedStringHandler handler, ref object boxed, object argument, DebugWindowViewModel viewModel)
	{
		result = 0;
	}
	/// <summary>
	/// Leaves state alone and reports through result = 7 and extra = 426 instead.
	/// </summary>
	private static void ContinueChocoPieceStep(ref int state, ref int result, ref int extra, Exception exception, ref IEnumerator<ChocoPiece> enumerator, DebugWindowViewModel viewModel)
	{
		result = 7;
		extra = 426;
	}
	/// <summary>
	/// Returns the backing value of the group name as stored, so a null or empty value passes
	/// through unchanged.
	/// </summary>
	private static string GetAddGroupName(ref int state, ref int result, ref int extra, DebugWindowViewModel viewModel)
	{
		var groupName = viewModel._addGroupName;
		result = 0;
		return groupName;
	}
	/// <summary>
	/// Compares the stored flag with the incoming value using the default bool comparer. An equal
	/// value gives state 242, and a different value gives 241, the path on which the flag changes.
	/// </summary>
	private static void CompareDebugLogsEnabled(ref int state, ref int result, ref int extra, DebugWindowViewModel viewModel, bool value)
	{
		state = (EqualityComparer<bool>.Default.Equals(viewModel._debugLogsEnabled, value) ? 1 : 0) * 1 + 241;
	}
	/// <summary>
	/// Gives the current piece a random checked state and then advances. With a further element,
	/// state = 1 * -2 + 422 = 420; once the enumerator is exhausted, state = 422.
	/// </summary>
	private static void RandomizeChocoPieceStep(ref int state, ref int result, ref int extra, Exception exception, ref IEnumerator<ChocoPiece> enumerator, DebugWindowViewModel viewModel)
	{
		enumerator.Current.IsChecked = RandBool();
		state = (enumerator.MoveNext() ? 1 : 0) * -2 + 422;
	}
	/// <summary>
	/// Builds a flipped copy of the errors value with a with-expression, so the errors passed in is
	/// not changed. Only the toggled copy carries the new Overview, for example true becomes false,
	/// and control moves to state 87.
	/// </summary>
	private static void ToggleOverviewErrors(ref int state, ref int result, ref int extra, ref AppTabErrors errors, ref AppTabErrorsNotificationService notificationService, ref string text, ref object boxed, ref AppTabErrors toggled, DebugWindowViewModel viewModel, object argument)
	{
		AppTabErrors updated = errors with {Overview = !errors.Overview};
		toggled = updated;
		state = 87;
	}
	/// <summary>
	/// Marks the teaching tip as handled and moves to state 93 without looking at the tip data.
	/// </summary>
	private static void SetTeachingTipResultTrue(ref int state, ref int result, ref int extra, ref TeachingTipState tipState, ref bool handled, TeachingTipsService.TeachingTipData data, DebugWindowViewModel viewModel)
	{
		bool value = true;
		handled = value;
		state = 93;
	}
	/// <summary>
	/// Lazily creates the async command that runs PersistSettingsNow and caches it in
	/// persistSettingsNowCommand, so repeated reads return one shared instance.
	/// </summary>
	private static IAsyncRelayCommand GetPersistSettingsNowCommand(ref int state, ref int result, ref int extra, ref AsyncRelayCommand created, DebugWindowViewModel viewModel)
	{
		AsyncRelayCommand command = viewModel.persistSettingsNowCommand;
		if ((command == null))
		{
			var owner = viewModel;
			var newCommand = new AsyncRelayCommand(viewModel.PersistSettingsNow);
			var assigned = newCommand;
			created = assigned;
			owner.persistSettingsNowCommand = newCommand;
			command = created;
		}

		result = 0;
		return command;
	}
	/// <summary>
	/// Asks the teaching tips service to dismiss every tip through its debug entry point, then
	/// writes 0 into result.
	/// </summary>
	private static void DismissAllTeachingTips(ref int state, ref int result, ref int extra, DebugWindowViewModel viewModel)
	{
		{
			viewModel._teachingTipsService.DebugDismissAll();
		}

		result = 0;
	}
	private static void CompleteFlagStepA(ref int state, ref int result, ref int extra, DebugWindowViewModel viewModel, bool value)
	{
		result = 0;
	}
	/// <summary>
	/// Returns the live _someItems collection itself, so changes made through the returned
	/// reference show up on the view model.
	/// </summary>
	private static NavigliObservableCollection<int> GetSomeItems(ref int state, ref int result, ref int extra, DebugWindowViewModel viewModel)
	{
		NavigliObservableCollection<int> items = viewModel._someItems;
		result = 0;
		return items;
	}
	/// <summary>
	/// handled is set to false just before it is tested, so offset is 1 on this path and state
	/// becomes 1 * 1 + 94 = 95.
	/// </summary>
	private static void SetTeachingTipResultFalse(ref int state, ref int result, ref int extra, ref TeachingTipState tipState, ref bool handled, TeachingTipsService.TeachingTipData data, DebugWindowViewModel viewModel)
	{
		bool value = false;
		handled = value;
		int offset;
		if (handled)
		{
			offset = 0;
		}
		else
		{
			offset = 1;
		}

		state = offset * 1 + 94;
	}
	/// <summary>
	/// Ends the piece loop by moving to state 421 without reading the enumerator.
	/// </summary>
	private static void ChocoPieceLoopExit(ref int state, ref int result, ref int extra, Exception exception, ref IEnumerator<ChocoPiece> enumerator, DebugWindowViewModel viewModel)
	{
		state = 421;
	}
	private static void CompleteFlagStepD(ref int state, ref int result, ref int extra, DebugWindowViewModel viewModel, bool value)
	{
		result = 0;
	}
	/// <summary>
	/// Removes whatever SelectedItem holds from Items. The selection must be set by the caller
	/// beforehand, because this step does not check it.
	/// </summary>
	private static void RemoveSelectedItemStep(ref int state, ref int result, ref int extra, Exception exception, ref IEnumerator<object> enumerator, ref PeopleGroup group, DebugWindowViewModel viewModel)
	{
		viewModel.Items.Remove(viewModel.SelectedItem);
		result = 0;
	}
	/// <summary>
	/// The changing notice goes out before the write and the changed notice after it, so listeners
	/// first see the old value and then the new one.
	/// </summary>
	private static void SetShowFilters(ref int state, ref int result, ref int extra, DebugWindowViewModel viewModel, bool value)
	{
		viewModel.OnPropertyChanging(__KnownINotifyPropertyChangingArgs.ShowFilters);
		viewModel._showFilters = value;
		viewModel.OnPropertyChanged(__KnownINotifyPropertyChangedArgs.ShowFilters);
		result = 0;
	}
	private static void CompleteFlagStepB(ref int state, ref int result, ref int extra, DebugWindowViewModel viewModel, bool value)
	{
		result = 0;
	}
	/// <summary>
	/// Brings SomeItems in line with the integers 1 through 100; Enumerable.Range(1, 100) starts at
	/// 1 and yields 100 values, ending at 100. No comparer is passed, so UpdateWith receives null.
	/// </summary>
	private static void UpdateSomeItemsStep(ref int state, ref int result, ref int extra, DebugWindowViewModel viewModel)
	{
		viewModel.SomeItems.UpdateWith(Enumerable.Range(1, 100), false, (IEqualityComparer<int>?)null);
		result = 0;
	}
	/// <summary>
	/// Builds the open-logs command once and reuses it on every later call through
	/// openLogsFolderCommand.
	/// </summary>
	private static IRelayCommand GetOpenLogsFolderCommand(ref int state, ref int result, ref int extra, ref RelayCommand created, DebugWindowViewModel viewModel)
	{
		RelayCommand command = viewModel.openLogsFolderCommand;
		if ((command == null))
		{
			var owner = viewModel;
			var newCommand = new RelayCommand(viewModel.OpenLogsFolder);
			var assigned = newCommand;
			created = assigned;
			owner.openLogsFolderCommand = newCommand;
			command = created;
		}

		result = 0;
		return command;
	}
	/// <summary>
	/// Lazily creates and caches the command that runs EnqueuePendingOperation, so one instance
	/// serves all callers.
	/// </summary>
	private static IRelayCommand GetEnqueuePendingOperationCommand(ref int state, ref int result, ref int extra, ref RelayCommand created, DebugWindowViewModel viewModel)
	{
		var command = viewModel.enqueuePendingOperationCommand;
		if ((command == null))
		{
			var owner = viewModel;
			var newCommand = new RelayCommand(viewModel.EnqueuePendingOperation);
			var assigned = newCommand;
			created = assigned;
			owner.enqueuePendingOperationCommand = newCommand;
			command = created;
		}

		result = 0;
		return command;
	}
	/// <summary>
	/// Returns the stored list of column widths by reference, so callers that change it change the
	/// view model's list.
	/// </summary>
	private static List<double> GetColumnsWidth(ref int state, ref int result, ref int extra, DebugWindowViewModel viewModel)
	{
		List<double> widths = viewModel._columnsWidth;
		result = 0;
		return widths;
	}
	/// <summary>
	/// Compares delegates with the default comparer, which matches on target and method. An equal
	/// delegate gives state 346, and a new one gives 345.
	/// </summary>
	private static void CompareSortingDelegate(ref int state, ref int result, ref int extra, DebugWindowViewModel viewModel, Func<object?, object?, int, ListSortDirection, int?, int> value)
	{
		state = (EqualityComparer<Func<object?, object?, int, ListSortDirection, int?, int>>.Default.Equals(viewModel._sortingDelegate, value) ? 1 : 0) * 1 + 345;
	}
	/// <summary>
	/// OnHoveredItemChanged runs after the field holds the new value but before PropertyChanged is
	/// raised, so the hook sees the updated state before any bound listener does.
	/// </summary>
	private static void SetHoveredItem(ref int state, ref int result, ref int extra, DebugWindowViewModel viewModel, DebugDnDEvent value)
	{
		viewModel.OnPropertyChanging(__KnownINotifyPropertyChangingArgs.HoveredItem);
		viewModel._hoveredItem = value;
		viewModel.OnHoveredItemChanged(value);
		viewModel.OnPropertyChanged(__KnownINotifyPropertyChangedArgs.HoveredItem);
		result = 0;
	}
	/// <summary>
	/// Starts the walk over Items by storing a fresh enumerator in the shared ref slot, and then
	/// hands control to state 175, where later steps advance it.
	/// </summary>
	private static void BeginItemsEnumeration(ref int state, ref int result, ref int extra, Exception exception, ref IEnumerator<object> enumerator, ref PeopleGroup group, DebugWindowViewModel viewModel)
	{
		IEnumerator<object> itemsEnumerator = viewModel.Items.GetEnumerator();
		enumerator = itemsEnumerator;
		state = 175;
	}
	private static void CompleteFlagStepC(ref int state, ref int result, ref int extra, DebugWindowViewModel viewModel, bool value)
	{
		result = 0;
	}
	/// <summary>
	/// Returns _addCity unchanged, including null or empty values.
	/// </summary>
	private static string GetAddCity(ref int state, ref int result, ref int extra, DebugWindowViewModel viewModel)
	{
		var city = viewModel._addCity;
		result = 0;
		return city;
	}
	/// <summary>
	/// The flag slot is set to false rather than null, while the method itself returns null; state
	/// then moves to 130.
	/// </summary>
	private static bool? ResetNullableFlag(ref int state, ref int result, ref int extra, ref double number, ref bool? flag, ref bool? other)
	{
		bool? value = false;
		flag = value;
		state = 130;
		return null;
	}
	/// <summary>
	/// Picks the branch on ToBeSelected. A null, empty or whitespace-only text, such as "  ", gives
	/// state 192, and any other text gives 193.
	/// </summary>
	private static void CheckToBeSelected(ref int state, ref int result, ref int extra, Exception exception, ref object boxed, ref List<int> indices, ref string[] parts, ref int index, ref int count, ref List<int>.Enumerator enumerator, ref int current, DebugWindowViewModel viewModel)
	{
		int offset;
		if (string.IsNullOrWhiteSpace(viewModel.ToBeSelected))
		{
			offset = 0;
		}
		else
		{
			offset = 1;
		}

		state = offset * 1 + 192;
	}
	/// <summary>
	/// This command is built with both an execute method and a CanExecute predicate, so the command
	/// can be enabled or disabled per ObservedConnection argument; it is cached after the first
	/// call.
	/// </summary>
	private static IRelayCommand<ObservedConnection> GetClearStreamInputMsrpErrorCommand(ref int state, ref int result, ref int extra, ref RelayCommand<ObservedConnection> created, DebugWindowViewModel viewModel)
	{
		RelayCommand<ObservedConnection> command = viewModel.clearStreamInputMsrpErrorCommand;
		if ((command == null))
		{
			var owner = viewModel;
			var newCommand = new RelayCommand<ObservedConnection>(viewModel.ClearStreamInputMsrpError, viewModel.CanExecuteClearStreamInputMsrpError);
			var assigned = newCommand;
			created = assigned;
			owner.clearStreamInputMsrpErrorCommand = newCommand;
			command = created;
		}

		result = 0;
		return command;
	}
	/// <summary>
	/// Creates the RemoveAll command on first use and caches it in removeAllCommand.
	/// </summary>
	private static IRelayCommand GetRemoveAllCommand(ref int state, ref int result, ref int extra, ref RelayCommand created, DebugWindowViewModel viewModel)
	{
		RelayCommand command = viewModel.removeAllCommand;
		if ((command == null))
		{
			var owner = viewModel;
			var newCommand = new RelayCommand(viewModel.RemoveAll);
			var assigned = newCommand;
			created = assigned;
			owner.removeAllCommand = newCommand;
			command = created;
		}

		result = 0;
		return command;
	}
	/// <summary>
	/// Ends the date path by writing 0 into result, and leaves the date as it was.
	/// </summary>
	private static void CompleteDateStep(ref int state, ref int result, ref int extra, DebugWindowViewModel viewModel, DebugDnDDate date)
	{
		result = 0;
	}
	/// <summary>
	/// Passes the view model's SimulatePendingOperation to the pending-operation service and
	/// returns the resulting task without awaiting it, so the caller decides when to wait.
	/// </summary>
	private static Task RunSimulatedPendingOperation(ref int state, ref int result, ref int extra, DebugWindowViewModel viewModel)
	{
		var task = viewModel._pendingOperationService.SimulatePendingOperation(viewModel.SimulatePendingOperation);
		result = 0;
		return task;
	}
	/// <summary>
	/// If the stored flag already equals the value, state goes to 306; otherwise it goes to 305,
	/// the path that stores the new value.
	/// </summary>
	private static void CompareAddIsNonMilan(ref int state, ref int result, ref int extra, DebugWindowViewModel viewModel, bool value)
	{
		state = (EqualityComparer<bool>.Default.Equals(viewModel._addIsNonMilan, value) ? 1 : 0) * 1 + 305;
	}
	/// <summary>
	/// Opens the app-update dialog with its debug parameter and returns the task, which yields the
	/// nullable response when the dialog closes.
	/// </summary>
	private static Task<AppUpdateDialogResponse?> ShowRestartDialog(ref int state, ref int result, ref int extra, DebugWindowViewModel viewModel)
	{
		var task = viewModel._appUpdateDialogService.ShowDialog(AppUpdateDialogViewModel.DebugParameter);
		result = 0;
		return task;
	}
	/// <summary>
	/// Persists the settings at once, then returns a 500 ms delay task, so a caller that awaits it
	/// finishes half a second after the write was started.
	/// </summary>
	private static Task PersistSettingsAndWait(ref int state, ref int result, ref int extra, DebugWindowViewModel viewModel)
	{
		viewModel._settingsService.Persist();
		var task = Task.Delay(500);
		result = 0;
		return task;
	}
	/// <summary>
	/// Returns the stored fast-enumeration flag as held on the view model.
	/// </summary>
	private static bool GetIsFastEnumerationFeatureEnabled(ref int state, ref int result, ref int extra, DebugWindowViewModel viewModel)
	{
		bool enabled = viewModel._isFastEnumerationFeatureEnabled;
		result = 0;
		return enabled;
	}
	/// <summary>
	/// Raises the changing and changed notices around the write of the sorting delegate, as the
	/// other setters in this set do.
	/// </summary>
	private static void SetSortingDelegate(ref int state, ref int result, ref int extra, DebugWindowViewModel viewModel, Func<object?, object?, int, ListSortDirection, int?, int> value)
	{
		viewModel.OnPropertyChanging(__KnownINotifyPropertyChangingArgs.SortingDelegate);
		viewModel._sortingDelegate = value;
		viewModel.OnPropertyChanged(__KnownINotifyPropertyChangedArgs.SortingDelegate);
		result = 0;
	}
	/// <summary>
	/// Returns _addLastName exactly as stored.
	/// </summary>
	private static string GetAddLastName(ref int state, ref int result, ref int extra, DebugWindowViewModel viewModel)
	{
		var lastName = viewModel._addLastName;
		result = 0;
		return lastName;
	}
	/// <summary>
	/// Uses the default bool comparer: an unchanged listening state leads to 258, and a change
	/// leads to 257.
	/// </summary>
	private static void CompareTeachingTipsServiceIsListening(ref int state, ref int result, ref int extra, DebugWindowViewModel viewModel, bool value)
	{
		state = (EqualityComparer<bool>.Default.Equals(viewModel._teachingTipsServiceIsListening, value) ? 1 : 0) * 1 + 257;
	}
	/// <summary>
	/// Caches the selection-mode command in changeSelectionModeCommand the first time it is asked
	/// for.
	/// </summary>
	private static IRelayCommand GetChangeSelectionModeCommand(ref int state, ref int result, ref int extra, ref RelayCommand created, DebugWindowViewModel viewModel)
	{
		RelayCommand command = viewModel.changeSelectionModeCommand;
		if ((command == null))
		{
			var owner = viewModel;
			var newCommand = new RelayCommand(viewModel.ChangeSelectionMode);
			var assigned = newCommand;
			created = assigned;
			owner.changeSelectionModeCommand = newCommand;
			command = created;
		}

		result = 0;
		return command;
	}
	/// <summary>
	/// Tries to open the settings directory from Consts.SettingsDir, and then writes 0 into result.
	/// </summary>
	private static void OpenSettingsFolder(ref int state, ref int result, ref int extra, DebugWindowViewModel viewModel)
	{
		viewModel.TryOpenFileOrFolder(Consts.SettingsDir);
		result = 0;
	}
	/// <summary>
	/// Creates the range-removal command once and returns the cached instance afterwards.
	/// </summary>
	private static IRelayCommand GetRemoveSomeItemsRangeCommand(ref int state, ref int result, ref int extra, ref RelayCommand created, DebugWindowViewModel viewModel)
	{
		RelayCommand command = viewModel.removeSomeItemsRangeCommand;
		if ((command == null))
		{
			var owner = viewModel;
			var newCommand = new RelayCommand(viewModel.RemoveSomeItemsRange);
			var assigned = newCommand;
			created = assigned;
			owner.removeSomeItemsRangeCommand = newCommand;
			command = created;
		}

		result = 0;
		return command;
	}
	/// <summary>
	/// Leaves the people-group loop by jumping to state 180.
	/// </summary>
	private static void PeopleGroupLoopExit(ref int state, ref int result, ref int extra, Exception exception, ref IEnumerator<object> enumerator, ref PeopleGroup group, DebugWindowViewModel viewModel)
	{
		state = 180;
	}
	private static void CompleteStringStep(ref int state, ref int result, ref int extra, DebugWindowViewModel viewModel, string value)
	{
		result = 0;
	}
	/// <summary>
	/// Appends one random person per pass and counts the passes. While count stays below 10000 the
	/// state is 1 * -2 + 209 = 207 for another pass; when count reaches 10000, state is 209, so a
	/// count starting at 0 adds 10000 people.
	/// </summary>
	private static void AddRandomPersonStep(ref int state, ref int result, ref int extra, ref int count, DebugWindowViewModel viewModel)
	{
		viewModel.Items.Add(Person.CreateRandomPerson());
		count = count + 1;
		state = (count < 10000 ? 1 : 0) * -2 + 209;
	}
	/// <summary>
	/// Caches the async command taking an optional object argument, which runs LoadVirtualEntities.
	/// </summary>
	private static IAsyncRelayCommand<object?> GetLoadVirtualEntitiesCommand(ref int state, ref int result, ref int extra, ref AsyncRelayCommand<object?> created, DebugWindowViewModel viewModel)
	{
		AsyncRelayCommand<object?> command = viewModel.loadVirtualEntitiesCommand;
		if ((command == null))
		{
			var owner = viewModel;
			var newCommand = new AsyncRelayCommand<object?>(viewModel.LoadVirtualEntities);
			var assigned = newCommand;
			created = assigned;
			owner.loadVirtualEntitiesCommand = newCommand;
			command = created;
		}

		result = 0;
		return command;
	}
	/// <summary>
	/// Pairs each selected date with an affected event by position. Zip stops at the shorter
	/// sequence, so with 3 dates and 2 events only 2 pairs are enumerated. The returned task is
	/// null!, so the step's effect is the enumerator stored in the ref slot and state 146.
	/// </summary>
	private static Task BeginAffectedEventsEnumeration(ref int state, ref int result, ref int extra, Exception exception, ref DebugDnDEvent draggedEvent, ref List<DebugDnDEvent> affectedEvents, ref IEnumerator<(DebugDnDDate, DebugDnDEvent)> enumerator, ref DebugDnDDate date, DebugWindowViewModel viewModel, object argument)
	{
		affectedEvents = viewModel.GetAffectedEvents(draggedEvent);
		enumerator = ((IEnumerable<DebugDnDDate>)viewModel.SelectedDates).Zip(affectedEvents).Select(pair => (pair.First, pair.Second)).GetEnumerator();
		state = 146;
		return null!;
	}
	/// <summary>
	/// Appends the current piece to pieces and advances. A further element gives state 1 * -2 + 117
	/// = 115, and the end of the sequence gives 117.
	/// </summary>
	private static void AddChocoPieceStep(ref int state, ref int result, ref int extra, Exception exception, ref int index, ref ObservableCollection<ChocoPiece> pieces, ref IEnumerator<ChocoPiece> enumerator, ref ChocoPiece piece, ref ObservableCollection<ChocoPiece> source, DebugWindowViewModel viewModel)
	{
		ChocoPiece current = enumerator.Current;
		piece = current;
		pieces.Add(piece);
		state = (enumerator.MoveNext() ? 1 : 0) * -2 + 117;
	}
	private static void CompleteFlagStepE(ref int state, ref int result, ref int extra, DebugWindowViewModel viewModel, bool value)
	{
		result = 0;
	}
	/// <summary>
	/// Replaces the whole ChocoPieces collection with notifications on both sides, so bindings move
	/// to the new instance and do not track the old one.
	/// </summary>
	private static void SetChocoPieces(ref int state, ref int result, ref int extra, DebugWindowViewModel viewModel, ObservableCollection<ChocoPiece> value)
	{
		viewModel.OnPropertyChanging(__KnownINotifyPropertyChangingArgs.ChocoPieces);
		viewModel._chocoPieces = value;
		viewModel.OnPropertyChanged(__KnownINotifyPropertyChangedArgs.ChocoPieces);
		result = 0;
	}
	/// <summary>
	/// Returns the save-columns command and builds it only when saveColumnsCommand is still null.
	/// </summary>
	private static IRelayCommand GetSaveColumnsCommand(ref int state, ref int result, ref int extra, ref RelayCommand created, DebugWindowViewModel viewModel)
	{
		RelayCommand command = viewModel.saveColumnsCommand;
		if ((command == null))
		{
			var owner = viewModel;
			var newCommand = new RelayCommand(viewModel.SaveColumns);
			var assigned = newCommand;
			created = assigned;
			owner.saveColumnsCommand = newCommand;
			command = created;
		}

		result = 0;
		return command;
	}
	/// <summary>
	/// Clearing before adding leaves SelectedDates holding exactly the given date, whatever it
	/// contained before.
	/// </summary>
	private static void SelectSingleDate(ref int state, ref int result, ref int extra, DebugDnDDate date, DebugWindowViewModel viewModel)
	{
		viewModel.SelectedDates.Clear();
		viewModel.SelectedDates.Add(date);
		result = 0;
	}
	/// <summary>
	/// The selection is cleared first, so SelectedItem is already null when Items becomes empty.
	/// </summary>
	private static void ClearItemsStep(ref int state, ref int result, ref int extra, DebugWindowViewModel viewModel)
	{
		viewModel.SelectedItem = null;
		viewModel.Items.Clear();
		result = 0;
	}
	/// <summary>
	/// The default comparer for DebugDnDDate decides equality. An equal item gives state 278, and a
	/// different one gives 277.
	/// </summary>
	private static void CompareDraggingItem(ref int state, ref int result, ref int extra, DebugWindowViewModel viewModel, DebugDnDDate value)
	{
		state = (EqualityComparer<DebugDnDDate>.Default.Equals(viewModel._draggingItem, value) ? 1 : 0) * 1 + 277;
	}
	/// <summary>
	/// Lazily creates the theme-swap command and reuses the cached instance afterwards.
	/// </summary>
	private static IRelayCommand GetSwapThemeCommand(ref int state, ref int result, ref int extra, ref RelayCommand created, DebugWindowViewModel viewModel)
	{
		RelayCommand command = viewModel.swapThemeCommand;
		if (command == null)
		{
			var owner = viewModel;
			var newCommand = new RelayCommand(viewModel.SwapTheme);
			var assigned = newCommand;
			created = assigned;
			owner.swapThemeCommand = newCommand;
			command = created;
		}

		result = 0;
		return command;
	}
	/// <summary>
	/// Creates the async restart-dialog command once and caches it in openRestartDialogCommand.
	/// </summary>
	private static IAsyncRelayCommand GetOpenRestartDialogCommand(ref int state, ref int result, ref int extra, ref AsyncRelayCommand created, DebugWindowViewModel viewModel)
	{
		AsyncRelayCommand command = viewModel.openRestartDialogCommand;
		if ((command == null))
		{
			var owner = viewModel;
			var newCommand = new AsyncRelayCommand(viewModel.OpenRestartDialog);
			var assigned = newCommand;
			created = assigned;
			owner.openRestartDialogCommand = newCommand;
			command = created;
		}

		result = 0;
		return command;
	}
	/// <summary>
	/// Ends the pending-selection loop by moving to state 202.
	/// </summary>
	private static void PendingSelectionLoopExit(ref int state, ref int result, ref int extra, Exception exception, ref object boxed, ref List<int> indices, ref string[] parts, ref int index, ref int count, ref List<int>.Enumerator enumerator, ref int current, DebugWindowViewModel viewModel)
	{
		state = 202;
	}
}
