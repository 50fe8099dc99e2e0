/*
 * Static helpers that each do one small step of DebugWindowViewModel's work and report back
 * through shared by-ref integers. Each helper writes exactly one of state or exitCode, and the
 * caller decides what runs next from those values. Most branching helpers turn a condition into 0
 * or 1, multiply it by a step and add a base value, so each outcome lands on its own number in
 * state. Other helpers read or write view model fields with property-change notifications, build
 * and cache relay commands on first use, forward calls to injected services, or start an async
 * state machine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Model.Controller;
using Model.Counters;
using Model.FeatureFlags;
using Model.Logging;
using Model.MessageCenter;
using Model.StreamConnections;
using Model.SystemId;
using Model.Utils;
using NLog;
using ViewModels.CommonObservables;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.Services;
using ViewModels.Services.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;
using ViewModels.Teaching;
using ViewModels.Utils;

namespace ViewModels.DialogsAndWindows;

public partial class DebugWindowViewModel : ObservableObject, IDebugWindowViewModel
{
	/// <summary>
	/// Decides whether the connection loop may run: 22 goes into state when connectionEnumerator
	/// exists and 23 when it is null. The many service parameters are accepted but this method does
	/// not read them.
	/// </summary>
	private static void CheckConnectionEnumerator(ref int state, ref int exitCode, ref int unused, Exception exception, ref object eventsEnumerable, ref ObservableCollection<ChocoPiece> chocoPieces, ref IEnumerator<ChocoPiece> chocoPieceEnumerator, ref ChocoPiece chocoPiece, ref jh closure, ref IFilteredDevicesService filteredDevicesService, ref ObservableCollection<ObservableDevice> refreshableDevices, ref IEnumerator<ObservableDevice> refreshableDeviceEnumerator, ref ObservableDevice refreshableDevice, ref ObservableCollection<ObservedConnection> observedConnections, ref IEnumerator<ObservedConnection> connectionEnumerator, ref ObservedConnection observedConnection, DebugWindowViewModel viewModel, IDispatcherService dispatcherService, IDevicesService devicesService, IControllerService controllerService, IFilePickerDialogService filePickerDialogService, INavigliDialogService navigliDialogService, IMessageCenterService messageCenterService, IAppSettingsService settingsService, IPendingOperationService pendingOperationService, IGenericDialogService<IAppUpdateDialogViewModel, object, Nullable<AppUpdateDialogResponse>> appUpdateDialogService, IGenericDialogService<IEntityModelPickerDialogViewModel> entityModelPickerDialogService, IDifferentClockDomainsDialogService differentClockDomainsDialogService, ITeachingTipsService teachingTipsService, IProcessLaunchService processLaunchService, ILocalLogsService localLogsService, IAppTabErrorsNotificationService appTabErrorsNotificationService, IErrorCountersService errorCountersService, IDeviceSystemService deviceSystemService, IFeatureFlagsService featureFlagsService, INativeSystemFunctionsService nativeSystemFunctionsService, IAppThemeService themeService, IStreamConnectionsService streamConnectionsService)
	{
		int num;
		if (connectionEnumerator != null)
		{
			num = 0;
		}
		else
		{
			num = 1;
		}
		// Multiplying by 1 keeps the flag as is, so the two outcomes are adjacent numbers: 0 + 22
		// = 22 and 1 + 22 = 23.
		int num2 = num * 1 + 22;
		state = num2;
	}

	/// <summary>
	/// Compares the stored _chocoPieces with the candidate using object.Equals, which also treats
	/// two nulls as equal. Equal gives 1 * 1 + 273 = 274, different gives 273.
	/// </summary>
	private static void CompareChocoPieces(ref int state, ref int exitCode, ref int unused, DebugWindowViewModel viewModel, ObservableCollection<ChocoPiece> chocoPieces)
	{
		int num = ((object.Equals(viewModel._chocoPieces, chocoPieces)) ? 1 : 0) * 1 + 273;
		state = num;
	}

	/// <summary>
	/// Accepts a date-selection value and ignores it. It only reports exitCode 0, so the caller
	/// carries on without a branch.
	/// </summary>
	private static void IgnoreDateSelected(ref int state, ref int exitCode, ref int unused, DebugWindowViewModel viewModel, bool dateSelected)
	{
		exitCode = 0;
	}

	/// <summary>
	/// Writes _addLastName between PropertyChanging and PropertyChanged, so bound views see the old
	/// value in the first event and the new value in the second. It does no equality check, so both
	/// events fire even when the value is unchanged.
	/// </summary>
	private static void SetAddLastNameField(ref int state, ref int exitCode, ref int unused, DebugWindowViewModel viewModel, string value)
	{
		// Uses the toolkit's cached event-args instances, so no new args object is allocated for
		// each change.
		viewModel.OnPropertyChanging(CommunityToolkit.Mvvm.ComponentModel.__Internals.__KnownINotifyPropertyChangingArgs.AddLastName);
		viewModel._addLastName = value;
		viewModel.OnPropertyChanged(CommunityToolkit.Mvvm.ComponentModel.__Internals.__KnownINotifyPropertyChangedArgs.AddLastName);
		exitCode = 0;
	}

	/// <summary>
	/// Returns the raw _toBeSelected field without notification or side effects.
	/// </summary>
	private static string GetToBeSelected(ref int state, ref int exitCode, ref int unused, DebugWindowViewModel viewModel)
	{
		string result = viewModel._toBeSelected;
		exitCode = 0;
		return result;
	}

	/// <summary>
	/// Builds AddPersonCommand on first use and caches it. Later calls return the same instance, so
	/// bindings and CanExecute notifications all target one object.
	/// </summary>
	private static IRelayCommand GetAddPersonCommand(ref int state, ref int exitCode, ref int unused, ref RelayCommand addPersonCommand, DebugWindowViewModel viewModel)
	{
		RelayCommand relayCommand = viewModel.addPersonCommand;
		if (relayCommand == null)
		{
			// The new command is written both to the by-ref slot and to the view model field, so
			// the caller and the view model hold the same instance.
			RelayCommand newCommand = (addPersonCommand = new RelayCommand(viewModel.AddPerson));
			viewModel.addPersonCommand = newCommand;
			relayCommand = addPersonCommand;
		}
		exitCode = 0;
		return relayCommand;
	}

	/// <summary>
	/// Builds EnableDebugLogsCommand on first use around the async EnableDebugLogs method and
	/// caches it on the view model.
	/// </summary>
	private static IAsyncRelayCommand<object?> GetEnableDebugLogsCommand(ref int state, ref int exitCode, ref int unused, ref AsyncRelayCommand<object?> enableDebugLogsCommand, DebugWindowViewModel viewModel)
	{
		AsyncRelayCommand<object?> asyncRelayCommand = viewModel.enableDebugLogsCommand;
		if (asyncRelayCommand == null)
		{
			AsyncRelayCommand<object?> newCommand = (enableDebugLogsCommand = new AsyncRelayCommand<object?>(viewModel.EnableDebugLogs));
			viewModel.enableDebugLogsCommand = newCommand;
			asyncRelayCommand = enableDebugLogsCommand;
		}
		exitCode = 0;
		return asyncRelayCommand;
	}

	/// <summary>
	/// Asks the local logs service for the previous backend log path and hands it to
	/// TryOpenFileOrFolder, which decides how to open it.
	/// </summary>
	private static void OpenPreviousBackendLogs(ref int state, ref int exitCode, ref int unused, DebugWindowViewModel viewModel)
	{
		viewModel.TryOpenFileOrFolder(viewModel._localLogsService.GetPreviousBackendLogsFile());
		exitCode = 0;
	}

	/// <summary>
	/// Stores the redundant-controller flag and wraps the write in PropertyChanging and
	/// PropertyChanged notifications, the same way as the other field setters here.
	/// </summary>
	private static void SetIsRedundantControllerEnabledField(ref int state, ref int exitCode, ref int unused, DebugWindowViewModel viewModel, bool value)
	{
		viewModel.OnPropertyChanging(CommunityToolkit.Mvvm.ComponentModel.__Internals.__KnownINotifyPropertyChangingArgs.IsRedundantControllerEnabled);
		viewModel._isRedundantControllerEnabled = value;
		viewModel.OnPropertyChanged(CommunityToolkit.Mvvm.ComponentModel.__Internals.__KnownINotifyPropertyChangedArgs.IsRedundantControllerEnabled);
		exitCode = 0;
	}

	/// <summary>
	/// GC.Collect forces a blocking collection of all generations. This is an on-demand debug
	/// action and can pause the UI thread while it runs.
	/// </summary>
	private static void CollectGarbage(ref int state, ref int exitCode, ref int unused)
	{
		GC.Collect();
		exitCode = 0;
	}

	/// <summary>
	/// Returns one page of events: it skips skipCount items and takes as many as there are selected
	/// dates. With 10 events, skipCount 3 and 2 selected dates, the result holds events at
	/// positions 3 and 4. A skip past the end gives an empty list. The dateEvents, eventIndex and
	/// dnDEvent parameters are not read.
	/// </summary>
	private static List<DebugDnDEvent> GetVisibleEvents(ref int state, ref int exitCode, ref int unused, ref int skipCount, ref int eventIndex, ref Span<DebugDnDEvent> dateEvents, DebugWindowViewModel viewModel, DebugDnDEvent dnDEvent)
	{
		// ToList copies the page into a new list, so later changes to Events do not change the
		// returned result.
		List<DebugDnDEvent> result = viewModel.Events.Skip(skipCount).Take(viewModel.SelectedDates.Count).ToList();
		exitCode = 0;
		return result;
	}

	/// <summary>
	/// Branches on whether the string is null: null gives 100 in state, and any other value,
	/// including an empty string, gives 101.
	/// </summary>
	private static void CheckStringValue(ref int state, ref int exitCode, ref int unused, string value, DebugWindowViewModel viewModel)
	{
		int num;
		if (value is null)
		{
			num = 0;
		}
		else
		{
			num = 1;
		}
		int num2 = num * 1 + 100;
		state = num2;
	}

	/// <summary>
	/// Builds ClearSomeItemsCommand on first use and caches it on the view model.
	/// </summary>
	private static IRelayCommand GetClearSomeItemsCommand(ref int state, ref int exitCode, ref int unused, ref RelayCommand clearSomeItemsCommand, DebugWindowViewModel viewModel)
	{
		RelayCommand? relayCommand = viewModel.clearSomeItemsCommand;
		if (relayCommand == null)
		{
			RelayCommand newCommand = (clearSomeItemsCommand = new RelayCommand(viewModel.ClearSomeItems));
			viewModel.clearSomeItemsCommand = newCommand;
			relayCommand = clearSomeItemsCommand;
		}
		exitCode = 0;
		return relayCommand;
	}

	/// <summary>
	/// Stores the AEM cache feature flag between PropertyChanging and PropertyChanged
	/// notifications.
	/// </summary>
	private static void SetIsAemCacheFeatureEnabledField(ref int state, ref int exitCode, ref int unused, DebugWindowViewModel viewModel, bool value)
	{
		viewModel.OnPropertyChanging(CommunityToolkit.Mvvm.ComponentModel.__Internals.__KnownINotifyPropertyChangingArgs.IsAemCacheFeatureEnabled);
		viewModel._isAemCacheFeatureEnabled = value;
		viewModel.OnPropertyChanged(CommunityToolkit.Mvvm.ComponentModel.__Internals.__KnownINotifyPropertyChangedArgs.IsAemCacheFeatureEnabled);
		exitCode = 0;
	}

	/// <summary>
	/// Returns the stored _selectedItem as is.
	/// </summary>
	private static object GetSelectedItem(ref int state, ref int exitCode, ref int unused, DebugWindowViewModel viewModel)
	{
		object selectedItem = viewModel._selectedItem;
		exitCode = 0;
		return selectedItem;
	}

	/// <summary>
	/// Builds SoloClockCommand on first use around the async SoloClock method and caches it.
	/// </summary>
	private static IAsyncRelayCommand<object?> GetSoloClockCommand(ref int state, ref int exitCode, ref int unused, ref AsyncRelayCommand<object?> soloClockCommand, DebugWindowViewModel viewModel)
	{
		AsyncRelayCommand<object?> asyncRelayCommand = viewModel.soloClockCommand;
		if (asyncRelayCommand == null)
		{
			AsyncRelayCommand<object?> newCommand = (soloClockCommand = new AsyncRelayCommand<object?>(viewModel.SoloClock));
			viewModel.soloClockCommand = newCommand;
			asyncRelayCommand = soloClockCommand;
		}
		exitCode = 0;
		return asyncRelayCommand;
	}

	/// <summary>
	/// Returns the device collection held in the bsr field, unchanged.
	/// </summary>
	private static ObservableCollection<ObservableDevice> GetDevices(ref int state, ref int exitCode, ref int unused, DebugWindowViewModel viewModel)
	{
		ObservableCollection<ObservableDevice> devices = viewModel.bsr;
		exitCode = 0;
		return devices;
	}

	/// <summary>
	/// Tries to read the command parameter as a string array. The 'as' cast leaves items null for
	/// any other type and for null, instead of throwing. A string array gives 0 * 2 + 52 = 52,
	/// anything else gives 54. The step of 2 leaves 53 free between the two outcomes.
	/// </summary>
	private static void CastParameterToItems(ref int state, ref int exitCode, ref int unused, ref string[] items, object parameter, DebugWindowViewModel viewModel)
	{
		items = parameter as string[];
		int num;
		if (items != null)
		{
			num = 0;
		}
		else
		{
			num = 1;
		}
		int num2 = num * 2 + 52;
		state = num2;
	}

	/// <summary>
	/// Forces the selected tab error through the concrete notification service's debug hook.
	/// notificationService and selectedError must already be filled in by the caller, because this
	/// method only reads them.
	/// </summary>
	private static void ForceAppTabError(ref int state, ref int exitCode, ref int unused, ref AppTabErrors error, ref AppTabErrorsNotificationService notificationService, ref string errorName, ref object item, ref AppTabErrors selectedError, DebugWindowViewModel viewModel, object eventItem)
	{
		notificationService.DebugForceSetError(selectedError);
		exitCode = 0;
	}

	/// <summary>
	/// Checks whether the current selection is a PeopleGroup. The cast result goes back through
	/// peopleGroup so later steps can use it. A group gives 211, any other selection or null gives
	/// 1 * 3 + 211 = 214.
	/// </summary>
	private static void CheckSelectedPeopleGroup(ref int state, ref int exitCode, ref int unused, ref PeopleGroup peopleGroup, ref IList people, DebugWindowViewModel viewModel, Person selectedPerson)
	{
		peopleGroup = viewModel.SelectedItem as PeopleGroup;
		int num = ((peopleGroup != null) ? 0 : 1) * 3 + 211;
		state = num;
	}

	/// <summary>
	/// Keeps the current column widths in _savedColumns. It then raises NotifyCanExecuteChanged so
	/// RestoreColumnsCommand checks again whether it can run now that a saved set exists.
	/// </summary>
	private static void SaveColumns(ref int state, ref int exitCode, ref int unused, DebugWindowViewModel viewModel)
	{
		viewModel._savedColumns = viewModel.ColumnsWidth;
		viewModel.RestoreColumnsCommand.NotifyCanExecuteChanged();
		exitCode = 0;
	}

	/// <summary>
	/// Runs LoadVirtualEntitiesCommand with only the first data item. dataItems must hold at least
	/// one element, or indexing throws IndexOutOfRangeException.
	/// </summary>
	private static void LoadFirstVirtualEntity(ref int state, ref int exitCode, ref int unused, ref string[] dataItems, object parameter, DebugWindowViewModel viewModel)
	{
		viewModel.LoadVirtualEntitiesCommand.Execute(dataItems[0]);
		exitCode = 0;
	}

	/// <summary>
	/// Loop guard over dataItems. An index inside the array gives 1 * -4 + 198 = 194, and reaching
	/// the end gives 198. For a 3-item array, indexes 0 to 2 give 194 and index 3 gives 198.
	/// </summary>
	private static void CheckItemIndex(ref int state, ref int exitCode, ref int unused, Exception exception, ref object item, ref List<int> indices, ref string[] dataItems, ref int index, ref int count, ref List<int>.Enumerator indexEnumerator, ref int currentIndex, DebugWindowViewModel viewModel)
	{
		int num = ((index < dataItems.Length) ? 1 : 0) * -4 + 198;
		state = num;
	}

	/// <summary>
	/// Builds ClearDnDEventsCommand on first use and caches it on the view model.
	/// </summary>
	private static IRelayCommand GetClearDnDEventsCommand(ref int state, ref int exitCode, ref int unused, ref RelayCommand clearDnDEventsCommand, DebugWindowViewModel viewModel)
	{
		RelayCommand? relayCommand = viewModel.clearDnDEventsCommand;
		if (relayCommand == null)
		{
			RelayCommand newCommand = (clearDnDEventsCommand = new RelayCommand(viewModel.ClearDnDEvents));
			viewModel.clearDnDEventsCommand = newCommand;
			relayCommand = clearDnDEventsCommand;
		}
		exitCode = 0;
		return relayCommand;
	}

	/// <summary>
	/// Builds ShowExceptionDialogCommand on first use around the async ShowExceptionDialog method,
	/// with no parameter, and caches it.
	/// </summary>
	private static IAsyncRelayCommand GetShowExceptionDialogCommand(ref int state, ref int exitCode, ref int unused, ref AsyncRelayCommand showExceptionDialogCommand, DebugWindowViewModel viewModel)
	{
		AsyncRelayCommand? asyncRelayCommand = viewModel.showExceptionDialogCommand;
		if (asyncRelayCommand == null)
		{
			AsyncRelayCommand newCommand = (showExceptionDialogCommand = new AsyncRelayCommand(viewModel.ShowExceptionDialog));
			viewModel.showExceptionDialogCommand = newCommand;
			asyncRelayCommand = showExceptionDialogCommand;
		}
		exitCode = 0;
		return asyncRelayCommand;
	}

	/// <summary>
	/// Compares the hovered item with the event using object.Equals. A match gives 282, no match
	/// gives 281.
	/// </summary>
	private static void CompareHoveredItem(ref int state, ref int exitCode, ref int unused, DebugWindowViewModel viewModel, DebugDnDEvent eventInfo)
	{
		int num = ((object.Equals(viewModel._hoveredItem, eventInfo)) ? 1 : 0) * 1 + 281;
		state = num;
	}

	/// <summary>
	/// Returns the cached _showPreviewFeatures field, not the value held by the settings service.
	/// </summary>
	private static bool GetShowPreviewFeatures(ref int state, ref int exitCode, ref int unused, DebugWindowViewModel viewModel)
	{
		bool showPreviewFeatures = viewModel._showPreviewFeatures;
		exitCode = 0;
		return showPreviewFeatures;
	}

	/// <summary>
	/// Rebuilds ColumnsWidth as a new list with the saved widths in the same order. If
	/// _savedColumns is null, the LINQ Select throws ArgumentNullException.
	/// </summary>
	private static void RestoreColumns(ref int state, ref int exitCode, ref int unused, DebugWindowViewModel viewModel)
	{
		viewModel.ColumnsWidth = (from c in viewModel._savedColumns
			select c).ToList();
		exitCode = 0;
	}

	/// <summary>
	/// Loop guard for the day enumeration: a live enumerator gives 151, null gives 152. The
	/// returned Task is default, which is null, so callers must not await it.
	/// </summary>
	private static Task CheckDayEnumerator(ref int state, ref int exitCode, ref int unused, Exception exception, ref DebugDnDEvent dnDEvent, ref List<DebugDnDEvent> dayEvents, ref IEnumerator<(DebugDnDDate, DebugDnDEvent)> dayEnumerator, ref DebugDnDDate date, DebugWindowViewModel viewModel, object parameter)
	{
		int num;
		if (dayEnumerator != null)
		{
			num = 0;
		}
		else
		{
			num = 1;
		}
		int num2 = num * 1 + 151;
		state = num2;
		return default(Task);
	}

	/// <summary>
	/// Returns the teaching tip list held in the bst field.
	/// </summary>
	private static IReadOnlyList<TeachingTipsService.TeachingTipData> GetTeachingTips(ref int state, ref int exitCode, ref int unused, DebugWindowViewModel viewModel)
	{
		IReadOnlyList<TeachingTipsService.TeachingTipData> teachingTips = viewModel.bst;
		exitCode = 0;
		return teachingTips;
	}

	/// <summary>
	/// Sends mock connection errors for the current input stream, identified by the device entity
	/// id and the stream index. It then checks whether another stream follows: 45 if
	/// nextInputStream exists, 46 if not. device, inputStream and testHelper must be non-null, or
	/// the call throws.
	/// </summary>
	private static void EmitInputStreamConnectionErrors(ref int state, ref int exitCode, ref int unused, ref ObservableDevice device, ref IErrorCountersServiceTestHelper testHelper, ref ObservableInputStream inputStream, ref ObservableInputStream nextInputStream, object parameter, DebugWindowViewModel viewModel)
	{
		testHelper.EmitMockConnectionErrors(new ListenerStreamId(device.EntityId, inputStream.Index));
		int num;
		if (nextInputStream != null)
		{
			num = 0;
		}
		else
		{
			num = 1;
		}
		int num2 = num * 1 + 45;
		state = num2;
	}

	/// <summary>
	/// Writes the preview-features choice to the settings service only. _showPreviewFeatures is not
	/// touched, so any change to the property must come from elsewhere.
	/// </summary>
	private static void SaveShowPreviewFeatures(ref int state, ref int exitCode, ref int unused, DebugWindowViewModel viewModel, bool desired)
	{
		viewModel._settingsService.ShowPreviewFeatures = desired;
		exitCode = 0;
	}

	/// <summary>
	/// Builds AddStreamInputMsrpErrorCommand on first use with both an execute method and a
	/// CanExecute predicate. The predicate is checked for each connection before the command runs.
	/// </summary>
	private static IRelayCommand<ObservedConnection?> GetAddStreamInputMsrpErrorCommand(ref int state, ref int exitCode, ref int unused, ref RelayCommand<ObservedConnection?> addStreamInputMsrpErrorCommand, DebugWindowViewModel viewModel)
	{
		RelayCommand<ObservedConnection?>? relayCommand = viewModel.addStreamInputMsrpErrorCommand;
		if (relayCommand == null)
		{
			RelayCommand<ObservedConnection?> newCommand = (addStreamInputMsrpErrorCommand = new RelayCommand<ObservedConnection?>(viewModel.AddStreamInputMsrpError, viewModel.CanExecuteAddStreamInputMsrpError));
			viewModel.addStreamInputMsrpErrorCommand = newCommand;
			relayCommand = addStreamInputMsrpErrorCommand;
		}
		exitCode = 0;
		return relayCommand;
	}

	/// <summary>
	/// Asks the teaching tips service to remind later for this tip. teachingTipData must be
	/// non-null, because its Tip is read directly. The tipState and enabled parameters are not
	/// read.
	/// </summary>
	private static void RemindTeachingTipLater(ref int state, ref int exitCode, ref int unused, ref TeachingTipState tipState, ref bool enabled, TeachingTipsService.TeachingTipData teachingTipData, DebugWindowViewModel viewModel)
	{
		viewModel._teachingTipsService.DebugRemindLater(teachingTipData.Tip);
		exitCode = 0;
	}

	/// <summary>
	/// Disposes the choco piece enumerator and reports exitCode 3 rather than the 0 the other
	/// helpers use, so the caller can tell this exit apart. The enumerator must be non-null.
	/// </summary>
	private static void DisposeChocoPieceEnumerator(ref int state, ref int exitCode, ref int unused, Exception exception, ref int offset, ref ObservableCollection<ChocoPiece> chocoPieces, ref IEnumerator<ChocoPiece> chocoPieceEnumerator, ref ChocoPiece chocoPiece, ref ObservableCollection<ChocoPiece> newChocoPieces, DebugWindowViewModel viewModel)
	{
		chocoPieceEnumerator.Dispose();
		exitCode = 3;
	}

	/// <summary>
	/// Builds ToggleTeachingTipCommand on first use and caches it. The command takes a nullable tip
	/// as its parameter.
	/// </summary>
	private static IRelayCommand<TeachingTipsService.TeachingTipData?> GetToggleTeachingTipCommand(ref int state, ref int exitCode, ref int unused, ref RelayCommand<TeachingTipsService.TeachingTipData?> toggleTeachingTipCommand, DebugWindowViewModel viewModel)
	{
		RelayCommand<TeachingTipsService.TeachingTipData?>? relayCommand = viewModel.toggleTeachingTipCommand;
		if (relayCommand == null)
		{
			RelayCommand<TeachingTipsService.TeachingTipData?> newCommand = (toggleTeachingTipCommand = new RelayCommand<TeachingTipsService.TeachingTipData?>(viewModel.ToggleTeachingTip));
			viewModel.toggleTeachingTipCommand = newCommand;
			relayCommand = toggleTeachingTipCommand;
		}
		exitCode = 0;
		return relayCommand;
	}

	/// <summary>
	/// Stores the AddIsNonMilan flag between PropertyChanging and PropertyChanged notifications.
	/// </summary>
	private static void SetAddIsNonMilanField(ref int state, ref int exitCode, ref int unused, DebugWindowViewModel viewModel, bool value)
	{
		viewModel.OnPropertyChanging(CommunityToolkit.Mvvm.ComponentModel.__Internals.__KnownINotifyPropertyChangingArgs.AddIsNonMilan);
		viewModel._addIsNonMilan = value;
		viewModel.OnPropertyChanged(CommunityToolkit.Mvvm.ComponentModel.__Internals.__KnownINotifyPropertyChangedArgs.AddIsNonMilan);
		exitCode = 0;
	}

	/// <summary>
	/// Branches on whether the clicked date is already selected: selected gives 353, not selected
	/// gives 352.
	/// </summary>
	private static void CheckDateSelected(ref int state, ref int exitCode, ref int unused, DebugDnDDate dateClicked, DebugWindowViewModel viewModel)
	{
		int num = ((viewModel.SelectedDates.Contains(dateClicked)) ? 1 : 0) * 1 + 352;
		state = num;
	}

	/// <summary>
	/// Null check on the event: null gives 355, a real event gives 356.
	/// </summary>
	private static void CheckDnDEvent(ref int state, ref int exitCode, ref int unused, DebugDnDEvent dnDEvent, DebugWindowViewModel viewModel)
	{
		int num;
		if (dnDEvent is null)
		{
			num = 0;
		}
		else
		{
			num = 1;
		}
		int num2 = num * 1 + 355;
		state = num2;
	}

	/// <summary>
	/// Returns the stored _lastSomethingChange text.
	/// </summary>
	private static string GetLastSomethingChange(ref int state, ref int exitCode, ref int unused, DebugWindowViewModel viewModel)
	{
		string lastSomethingChange = viewModel._lastSomethingChange;
		exitCode = 0;
		return lastSomethingChange;
	}

	/// <summary>
	/// Builds DateDroppedCommand on first use around the async DateDropped method and caches it.
	/// </summary>
	private static IAsyncRelayCommand<object?> GetDateDroppedCommand(ref int state, ref int exitCode, ref int unused, ref AsyncRelayCommand<object?> dateDroppedCommand, DebugWindowViewModel viewModel)
	{
		AsyncRelayCommand<object?> asyncRelayCommand = viewModel.dateDroppedCommand;
		if (asyncRelayCommand == null)
		{
			AsyncRelayCommand<object?> newCommand = (dateDroppedCommand = new AsyncRelayCommand<object?>(viewModel.DateDropped));
			viewModel.dateDroppedCommand = newCommand;
			asyncRelayCommand = dateDroppedCommand;
		}
		exitCode = 0;
		return asyncRelayCommand;
	}

	/// <summary>
	/// Stores the city text between PropertyChanging and PropertyChanged notifications.
	/// </summary>
	private static void SetAddCityField(ref int state, ref int exitCode, ref int unused, DebugWindowViewModel viewModel, string value)
	{
		viewModel.OnPropertyChanging(CommunityToolkit.Mvvm.ComponentModel.__Internals.__KnownINotifyPropertyChangingArgs.AddCity);
		viewModel._addCity = value;
		viewModel.OnPropertyChanged(CommunityToolkit.Mvvm.ComponentModel.__Internals.__KnownINotifyPropertyChangedArgs.AddCity);
		exitCode = 0;
	}

	/// <summary>
	/// Returns the stored _addFirstName text.
	/// </summary>
	private static string GetAddFirstName(ref int state, ref int exitCode, ref int unused, DebugWindowViewModel viewModel)
	{
		string addFirstName = viewModel._addFirstName;
		exitCode = 0;
		return addFirstName;
	}

	/// <summary>
	/// Accepts a parameter and ignores it. It only reports exitCode 0.
	/// </summary>
	private static void IgnoreParameter(ref int state, ref int exitCode, ref int unused, DebugWindowViewModel viewModel, object parameter)
	{
		exitCode = 0;
	}

	/// <summary>
	/// Null check on the date: null gives 350, a real date gives 351.
	/// </summary>
	private static void CheckDnDDate(ref int state, ref int exitCode, ref int unused, DebugDnDDate date, DebugWindowViewModel viewModel)
	{
		int num;
		if (date == null)
		{
			num = 0;
		}
		else
		{
			num = 1;
		}
		int num2 = num * 1 + 350;
		state = num2;
	}

	/// <summary>
	/// Returns the stored _showTeachingTipDetails flag.
	/// </summary>
	private static bool GetShowTeachingTipDetails(ref int state, ref int exitCode, ref int unused, DebugWindowViewModel viewModel)
	{
		bool showTeachingTipDetails = viewModel._showTeachingTipDetails;
		exitCode = 0;
		return showTeachingTipDetails;
	}

	/// <summary>
	/// Always sets state to 129 and returns a null bool?. None of the by-ref values are read or
	/// changed.
	/// </summary>
	private static bool? GetNoValue(ref int state, ref int exitCode, ref int unused, ref double value, ref bool? first, ref bool? second)
	{
		state = 129;
		return default(bool?);
	}

	/// <summary>
	/// Compares the stored group name with the new value. Equal gives 310, different gives 309, so
	/// the caller can skip notifications when nothing changes.
	/// </summary>
	private static void CompareAddGroupName(ref int state, ref int exitCode, ref int unused, DebugWindowViewModel viewModel, string value)
	{
		int num = ((object.Equals(viewModel._addGroupName, value)) ? 1 : 0) * 1 + 309;
		state = num;
	}

	/// <summary>
	/// Both bools are boxed for object.Equals, which still compares them by value. Equal gives 218,
	/// different gives 217.
	/// </summary>
	private static void CompareIsFeatureFlagsProcessing(ref int state, ref int exitCode, ref int unused, DebugWindowViewModel viewModel, bool value)
	{
		int num = ((object.Equals(viewModel._isFeatureFlagsProcessing, value)) ? 1 : 0) * 1 + 217;
		state = num;
	}

	/// <summary>
	/// Returns the stored _simulatePendingOperation flag.
	/// </summary>
	private static bool GetSimulatePendingOperation(ref int state, ref int exitCode, ref int unused, DebugWindowViewModel viewModel)
	{
		bool simulatePendingOperation = viewModel._simulatePendingOperation;
		exitCode = 0;
		return simulatePendingOperation;
	}

	/// <summary>
	/// Returns the stored sorting delegate. It may be null if none was assigned.
	/// </summary>
	private static Func<object, object, int, ListSortDirection, int?, int> GetSortingDelegate(ref int state, ref int exitCode, ref int unused, DebugWindowViewModel viewModel)
	{
		Func<object, object, int, ListSortDirection, int?, int> sortingDelegate = viewModel._sortingDelegate;
		exitCode = 0;
		return sortingDelegate;
	}

	/// <summary>
	/// Compares the stored last name with the new value. Equal gives 290, different gives 289.
	/// </summary>
	private static void CompareAddLastName(ref int state, ref int exitCode, ref int unused, DebugWindowViewModel viewModel, string value)
	{
		int num = ((object.Equals(viewModel._addLastName, value)) ? 1 : 0) * 1 + 289;
		state = num;
	}

	/// <summary>
	/// Resets every add-person input through its public property, so each reset raises change
	/// notifications. The age slot is set to null first and then passed to AddAge, so the caller's
	/// copy is cleared as well.
	/// </summary>
	private static void ClearAddPersonFields(ref int state, ref int exitCode, ref int unused, ref object item, ref double? age, DebugWindowViewModel viewModel)
	{
		viewModel.AddFirstName = null;
		viewModel.AddLastName = null;
		age = null;
		viewModel.AddAge = age;
		viewModel.AddCity = null;
		viewModel.AddOccupation = null;
		exitCode = 0;
	}

	/// <summary>
	/// Fills the passed state machine with a fresh builder, the view model, the command parameter
	/// and -1, then starts it. Every field must be set before Start, because Start begins running
	/// the machine at once on the calling thread. The Task returned is the builder's Task, which
	/// finishes when the whole async body does.
	/// </summary>
	private static Task StartAsyncWithParameter(ref int state, ref int exitCode, ref int unused, ref kb stateMachine, DebugWindowViewModel viewModel, object parameter)
	{
		stateMachine.bys = AsyncTaskMethodBuilder.Create();
		stateMachine.byt = viewModel;
		stateMachine.arg = parameter;
		stateMachine.byr = -1;
		stateMachine.bys.Start(ref stateMachine);
		Task task = stateMachine.bys.Task;
		exitCode = 0;
		return task;
	}

	/// <summary>
	/// Returns the stored _isAemCacheFeatureEnabled flag.
	/// </summary>
	private static bool GetIsAemCacheFeatureEnabled(ref int state, ref int exitCode, ref int unused, DebugWindowViewModel viewModel)
	{
		bool isAemCacheFeatureEnabled = viewModel._isAemCacheFeatureEnabled;
		exitCode = 0;
		return isAemCacheFeatureEnabled;
	}

	/// <summary>
	/// Copies the current connection into observedConnections, then advances the enumerator. More
	/// items give 1 * -2 + 20 = 18, and the end of the sequence gives 20. The ref
	/// observedConnection also holds the last item added.
	/// </summary>
	private static void AddCurrentConnection(ref int state, ref int exitCode, ref int unused, Exception exception, ref object eventsEnumerable, ref ObservableCollection<ChocoPiece> chocoPieces, ref IEnumerator<ChocoPiece> chocoPieceEnumerator, ref ChocoPiece chocoPiece, ref jh closure, ref IFilteredDevicesService filteredDevicesService, ref ObservableCollection<ObservableDevice> refreshableDevices, ref IEnumerator<ObservableDevice> refreshableDeviceEnumerator, ref ObservableDevice refreshableDevice, ref ObservableCollection<ObservedConnection> observedConnections, ref IEnumerator<ObservedConnection> connectionEnumerator, ref ObservedConnection observedConnection, DebugWindowViewModel viewModel, IDispatcherService dispatcherService, IDevicesService devicesService, IControllerService controllerService, IFilePickerDialogService filePickerDialogService, INavigliDialogService navigliDialogService, IMessageCenterService messageCenterService, IAppSettingsService settingsService, IPendingOperationService pendingOperationService, IGenericDialogService<IAppUpdateDialogViewModel, object, Nullable<AppUpdateDialogResponse>> appUpdateDialogService, IGenericDialogService<IEntityModelPickerDialogViewModel> entityModelPickerDialogService, IDifferentClockDomainsDialogService differentClockDomainsDialogService, ITeachingTipsService teachingTipsService, IProcessLaunchService processLaunchService, ILocalLogsService localLogsService, IAppTabErrorsNotificationService appTabErrorsNotificationService, IErrorCountersService errorCountersService, IDeviceSystemService deviceSystemService, IFeatureFlagsService featureFlagsService, INativeSystemFunctionsService nativeSystemFunctionsService, IAppThemeService themeService, IStreamConnectionsService streamConnectionsService)
	{
		ObservedConnection current = connectionEnumerator.Current;
		observedConnection = current;
		observedConnections.Add(observedConnection);
		int num = (connectionEnumerator.MoveNext() ? 1 : 0) * -2 + 20;
		state = num;
	}

	/// <summary>
	/// Same start-up as StartAsyncWithParameter but with no argument: it fills in the builder, the
	/// view model and -1, then starts the machine and returns its Task.
	/// </summary>
	private static Task StartAsync(ref int state, ref int exitCode, ref int unused, ref js stateMachine, DebugWindowViewModel viewModel)
	{
		stateMachine.bwv = AsyncTaskMethodBuilder.Create();
		stateMachine.bww = viewModel;
		stateMachine.bwu = -1;
		stateMachine.bwv.Start(ref stateMachine);
		Task task = stateMachine.bwv.Task;
		exitCode = 0;
		return task;
	}

	/// <summary>
	/// Branches on CheckResult(): true gives 154, false gives 155. Like CheckDayEnumerator, it
	/// returns a null Task.
	/// </summary>
	private static Task CheckResultState(ref int state, ref int exitCode, ref int unused, Exception exception, ref DebugDnDEvent dnDEvent, ref List<DebugDnDEvent> dayEvents, ref IEnumerator<(DebugDnDDate, DebugDnDEvent)> dayEnumerator, ref DebugDnDDate date, DebugWindowViewModel viewModel, object parameter)
	{
		int num;
		if (viewModel.CheckResult())
		{
			num = 0;
		}
		else
		{
			num = 1;
		}
		int num2 = num * 1 + 154;
		state = num2;
		return default(Task);
	}

	/// <summary>
	/// Stores the CanGoSleep flag between PropertyChanging and PropertyChanged notifications.
	/// </summary>
	private static void SetCanGoSleepField(ref int state, ref int exitCode, ref int unused, DebugWindowViewModel viewModel, bool value)
	{
		viewModel.OnPropertyChanging(CommunityToolkit.Mvvm.ComponentModel.__Internals.__KnownINotifyPropertyChangingArgs.CanGoSleep);
		viewModel._canGoSleep = value;
		viewModel.OnPropertyChanged(CommunityToolkit.Mvvm.ComponentModel.__Internals.__KnownINotifyPropertyChangedArgs.CanGoSleep);
		exitCode = 0;
	}
}
