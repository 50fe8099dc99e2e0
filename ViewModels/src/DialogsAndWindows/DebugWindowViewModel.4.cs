/*
 * Static step helpers for the debug window view model. Each takes the shared state, result and
 * extra integers by reference and performs one small step: it lazily builds and caches a relay
 * command, reads a backing field, compares a proposed value with its backing field, advances or
 * disposes an enumerator, or calls a service. Steps that branch write the next step number into
 * state, computed as a branch index times a stride plus a base. Steps that end a path write a code
 * into result, or into result and extra, instead. Values that must outlive one step, such as
 * enumerators, loop items and parsed numbers, travel through ref parameters, so a step that stores
 * them has to run before any step that reads them.
 */
using Communication.Interfaces.MessageCenter;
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
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using ViewModels.CommonObservables;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.Services;
using ViewModels.Services.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;
using ViewModels.Teaching;

namespace ViewModels.DialogsAndWindows {
    public partial class DebugWindowViewModel : ObservableObject, IDebugWindowViewModel {
        /// <summary>
        /// Sets flag to null and then copies that null into previousFlag, so both caller variables
        /// end up null. It returns null and sets result to 0; state is left as it was.
        /// </summary>
        private static bool? ResetNullableFlag(ref int state, ref int result, ref int extra, ref double scale, ref bool? previousFlag, ref bool? flag) { flag = null; bool? cleared = flag; previousFlag = cleared; bool? value = previousFlag; result = 0; return value; }
        /// <summary>
        /// Lazily builds the command that runs IdentifyAll. On the first call it stores the new
        /// instance in identifyAllCommand and also reports it through created. Later calls return
        /// the cached instance and leave created untouched, so every caller shares a single command
        /// object. Sets result to 0.
        /// </summary>
        private static IAsyncRelayCommand GetIdentifyAllCommand(ref int state, ref int result, ref int extra, ref AsyncRelayCommand created, DebugWindowViewModel viewModel) { AsyncRelayCommand command = viewModel.identifyAllCommand; if (command == null) { command = new AsyncRelayCommand(viewModel.IdentifyAll); created = command; viewModel.identifyAllCommand = command; } result = 0; return command; }
        /// <summary>
        /// Disposes the device enumerator and sets result to 28 without touching state. The
        /// enumerator must already have been stored by an earlier step, or the Dispose call throws
        /// on null.
        /// </summary>
        private static void DisposeDeviceEnumerator(ref int state, ref int result, ref int extra, Exception exception, ref object awaiter, ref ObservableCollection<ChocoPiece> chocoPieces, ref IEnumerator<ChocoPiece> chocoPieceEnumerator, ref ChocoPiece chocoPiece, ref jh helper, ref IFilteredDevicesService filteredDevicesService, ref ObservableCollection<ObservableDevice> devices, ref IEnumerator<ObservableDevice> deviceEnumerator, ref ObservableDevice device, ref ObservableCollection<ObservedConnection> connections, ref IEnumerator<ObservedConnection> connectionEnumerator, ref ObservedConnection connection, DebugWindowViewModel viewModel, IDispatcherService dispatcherService, IDevicesService devicesService, IControllerService controllerService, IFilePickerDialogService filePickerDialogService, INavigliDialogService navigliDialogService, IMessageCenterService messageCenterService, IAppSettingsService appSettingsService, IPendingOperationService pendingOperationService, IGenericDialogService<IAppUpdateDialogViewModel, object, AppUpdateDialogResponse?> appUpdateDialogService, IGenericDialogService<IEntityModelPickerDialogViewModel> entityModelPickerDialogService, IDifferentClockDomainsDialogService differentClockDomainsDialogService, ITeachingTipsService teachingTipsService, IProcessLaunchService processLaunchService, ILocalLogsService localLogsService, IAppTabErrorsNotificationService appTabErrorsNotificationService, IErrorCountersService errorCountersService, IDeviceSystemService deviceSystemService, IFeatureFlagsService featureFlagsService, INativeSystemFunctionsService nativeSystemFunctionsService, IAppThemeService appThemeService, IStreamConnectionsService streamConnectionsService) { deviceEnumerator.Dispose(); result = 28; }
        /// <summary>
        /// Uses default string equality, which is ordinal and case-sensitive and treats two nulls
        /// as equal. A value equal to _addCity moves state to 298; any other value moves it to 297,
        /// the path for a real change.
        /// </summary>
        private static void CompareAddCity(ref int state, ref int result, ref int extra, DebugWindowViewModel viewModel, string value) { int next = (EqualityComparer<string>.Default.Equals(viewModel._addCity, value) ? 1 : 0) * 1 + 297; state = next; }
        /// <summary>
        /// Same lazy-cache pattern as the other command getters, but for a
        /// RelayCommand&lt;object&gt;. The command parameter given at execution is passed straight
        /// to ToggleTabErrorNotification, and the instance is kept in
        /// toggleTabErrorNotificationCommand.
        /// </summary>
        private static IRelayCommand<object> GetToggleTabErrorNotificationCommand(ref int state, ref int result, ref int extra, ref RelayCommand<object> created, DebugWindowViewModel viewModel) { RelayCommand<object> command = viewModel.toggleTabErrorNotificationCommand; if (command == null) { command = new RelayCommand<object>(viewModel.ToggleTabErrorNotification); created = command; viewModel.toggleTabErrorNotificationCommand = command; } result = 0; return command; }
        /// <summary>
        /// Replaces SelectedItems with a new collection, then starts enumerating indexes and moves
        /// state to 199. List&lt;int&gt;.Enumerator is a struct, so the copy stored in
        /// indexEnumerator is the one later steps must advance through the ref; advancing the local
        /// would not move it. A null indexes throws here.
        /// </summary>
        private static void ResetSelectedItems(ref int state, ref int result, ref int extra, Exception exception, ref object awaiter, ref List<int> indexes, ref string[] parts, ref int index, ref int count, ref List<int>.Enumerator indexEnumerator, ref int current, DebugWindowViewModel viewModel) { viewModel.SelectedItems = new ObservableCollection<object>(); viewModel.SelectedItems.Clear(); List<int>.Enumerator enumerator = indexes.GetEnumerator(); indexEnumerator = enumerator; state = 199; }
        /// <summary>
        /// Disposes the connection enumerator and sets result to 28, mirroring the device
        /// enumerator step; state is not changed. The enumerator must have been stored beforehand.
        /// </summary>
        private static void DisposeConnectionEnumerator(ref int state, ref int result, ref int extra, Exception exception, ref object awaiter, ref ObservableCollection<ChocoPiece> chocoPieces, ref IEnumerator<ChocoPiece> chocoPieceEnumerator, ref ChocoPiece chocoPiece, ref jh helper, ref IFilteredDevicesService filteredDevicesService, ref ObservableCollection<ObservableDevice> devices, ref IEnumerator<ObservableDevice> deviceEnumerator, ref ObservableDevice device, ref ObservableCollection<ObservedConnection> connections, ref IEnumerator<ObservedConnection> connectionEnumerator, ref ObservedConnection connection, DebugWindowViewModel viewModel, IDispatcherService dispatcherService, IDevicesService devicesService, IControllerService controllerService, IFilePickerDialogService filePickerDialogService, INavigliDialogService navigliDialogService, IMessageCenterService messageCenterService, IAppSettingsService appSettingsService, IPendingOperationService pendingOperationService, IGenericDialogService<IAppUpdateDialogViewModel, object, AppUpdateDialogResponse?> appUpdateDialogService, IGenericDialogService<IEntityModelPickerDialogViewModel> entityModelPickerDialogService, IDifferentClockDomainsDialogService differentClockDomainsDialogService, ITeachingTipsService teachingTipsService, IProcessLaunchService processLaunchService, ILocalLogsService localLogsService, IAppTabErrorsNotificationService appTabErrorsNotificationService, IErrorCountersService errorCountersService, IDeviceSystemService deviceSystemService, IFeatureFlagsService featureFlagsService, INativeSystemFunctionsService nativeSystemFunctionsService, IAppThemeService appThemeService, IStreamConnectionsService streamConnectionsService) { connectionEnumerator.Dispose(); result = 28; }
        /// <summary>
        /// Compares the proposed flag with _isSystemIdFeatureEnabled: an equal value gives state
        /// 222, a different value gives 221.
        /// </summary>
        private static void CompareSystemIdFeatureEnabled(ref int state, ref int result, ref int extra, DebugWindowViewModel viewModel, bool value) { int next = (EqualityComparer<bool>.Default.Equals(viewModel._isSystemIdFeatureEnabled, value) ? 1 : 0) * 1 + 221; state = next; }
        /// <summary>
        /// Returns the cached listening flag of the teaching tips service and sets result to 0;
        /// nothing is queried from the service itself.
        /// </summary>
        private static bool GetTeachingTipsServiceIsListening(ref int state, ref int result, ref int extra, DebugWindowViewModel viewModel) { bool isListening = viewModel._teachingTipsServiceIsListening; result = 0; return isListening; }
        /// <summary>
        /// Lazily creates the command bound to OpenCurrentFrontendLog and caches it in
        /// openCurrentFrontendLogCommand, so later calls return the same instance.
        /// </summary>
        private static IRelayCommand GetOpenCurrentFrontendLogCommand(ref int state, ref int result, ref int extra, ref RelayCommand created, DebugWindowViewModel viewModel) { RelayCommand command = viewModel.openCurrentFrontendLogCommand; if (command == null) { command = new RelayCommand(viewModel.OpenCurrentFrontendLog); created = command; viewModel.openCurrentFrontendLogCommand = command; } result = 0; return command; }
        /// <summary>
        /// Casts _errorCountersService to the test helper interface; if the service does not
        /// implement it, an InvalidCastException is thrown. It then picks the first simulated and
        /// the first non-simulated input stream of the device, and either may be null when none
        /// exists. The real stream is stored in every case. State becomes 43 when a simulated
        /// stream was found and 44 when there is none, for example on a device whose streams are
        /// all real.
        /// </summary>
        private static void FindInputStreams(ref int state, ref int result, ref int extra, ref ObservableDevice device, ref IErrorCountersServiceTestHelper testHelper, ref ObservableInputStream simulatedStream, ref ObservableInputStream realStream, object parameter, DebugWindowViewModel viewModel) { IErrorCountersServiceTestHelper helper = (IErrorCountersServiceTestHelper)viewModel._errorCountersService; testHelper = helper; ObservableInputStream simulated = device.InputStreams.FirstOrDefault(t => t.IsDataSimulated); simulatedStream = simulated; ObservableInputStream real = device.InputStreams.FirstOrDefault(t => (!t.IsDataSimulated)); realStream = real; int branch; if ((simulatedStream != null)) branch = 0; else { branch = 1; } int next = branch * 1 + 43; state = next; }
        /// <summary>
        /// Enters the device loop by setting state to 11, the step where the device enumerator is
        /// advanced.
        /// </summary>
        private static void EnterDeviceLoop(ref int state, ref int result, ref int extra, Exception exception, ref object awaiter, ref ObservableCollection<ChocoPiece> chocoPieces, ref IEnumerator<ChocoPiece> chocoPieceEnumerator, ref ChocoPiece chocoPiece, ref jh helper, ref IFilteredDevicesService filteredDevicesService, ref ObservableCollection<ObservableDevice> devices, ref IEnumerator<ObservableDevice> deviceEnumerator, ref ObservableDevice device, ref ObservableCollection<ObservedConnection> connections, ref IEnumerator<ObservedConnection> connectionEnumerator, ref ObservedConnection connection, DebugWindowViewModel viewModel, IDispatcherService dispatcherService, IDevicesService devicesService, IControllerService controllerService, IFilePickerDialogService filePickerDialogService, INavigliDialogService navigliDialogService, IMessageCenterService messageCenterService, IAppSettingsService appSettingsService, IPendingOperationService pendingOperationService, IGenericDialogService<IAppUpdateDialogViewModel, object, AppUpdateDialogResponse?> appUpdateDialogService, IGenericDialogService<IEntityModelPickerDialogViewModel> entityModelPickerDialogService, IDifferentClockDomainsDialogService differentClockDomainsDialogService, ITeachingTipsService teachingTipsService, IProcessLaunchService processLaunchService, ILocalLogsService localLogsService, IAppTabErrorsNotificationService appTabErrorsNotificationService, IErrorCountersService errorCountersService, IDeviceSystemService deviceSystemService, IFeatureFlagsService featureFlagsService, INativeSystemFunctionsService nativeSystemFunctionsService, IAppThemeService appThemeService, IStreamConnectionsService streamConnectionsService) { state = 11; }
        /// <summary>
        /// Returns the _selectionMode backing value and sets result to 0.
        /// </summary>
        private static int GetSelectionModeValue(ref int state, ref int result, ref int extra, DebugWindowViewModel viewModel) { int selectionMode = viewModel._selectionMode; result = 0; return selectionMode; }
        /// <summary>
        /// Only sets result to 0. The view model is left unchanged whatever value is passed.
        /// </summary>
        private static void IgnoreFlagChange(ref int state, ref int result, ref int extra, DebugWindowViewModel viewModel, bool value) { result = 0; }
        /// <summary>
        /// Lazily creates the command bound to OpenAppSettingsFolder and caches it in
        /// openAppSettingsFolderCommand.
        /// </summary>
        private static IRelayCommand GetOpenAppSettingsFolderCommand(ref int state, ref int result, ref int extra, ref RelayCommand created, DebugWindowViewModel viewModel) { RelayCommand command = viewModel.openAppSettingsFolderCommand; if (command == null) { command = new RelayCommand(viewModel.OpenAppSettingsFolder); created = command; viewModel.openAppSettingsFolderCommand = command; } result = 0; return command; }
        /// <summary>
        /// Compares the proposed direction with _sortingDirection using the enum's default
        /// equality. An equal value gives state 338 and a different value gives 337.
        /// </summary>
        private static void CompareSortingDirection(ref int state, ref int result, ref int extra, DebugWindowViewModel viewModel, ListSortDirection value) { int next = (EqualityComparer<ListSortDirection>.Default.Equals(viewModel._sortingDirection, value) ? 1 : 0) * 1 + 337; state = next; }
        /// <summary>
        /// Sets result to 0 and nothing else, for any value passed.
        /// </summary>
        private static void IgnoreFlagChanging(ref int state, ref int result, ref int extra, DebugWindowViewModel viewModel, bool value) { result = 0; }
        /// <summary>
        /// Lazily creates the command bound to ResetSettings and caches it in resetSettingsCommand,
        /// so repeated reads return the same instance.
        /// </summary>
        private static IRelayCommand GetResetSettingsCommand(ref int state, ref int result, ref int extra, ref RelayCommand created, DebugWindowViewModel viewModel) { RelayCommand command = viewModel.resetSettingsCommand; if (command == null) { command = new RelayCommand(viewModel.ResetSettings); created = command; viewModel.resetSettingsCommand = command; } result = 0; return command; }
        /// <summary>
        /// Compares with _toBeSelected using ordinal, case-sensitive string equality. An equal
        /// value gives state 318 and a different value gives 317.
        /// </summary>
        private static void CompareToBeSelected(ref int state, ref int result, ref int extra, DebugWindowViewModel viewModel, string value) { int next = (EqualityComparer<string>.Default.Equals(viewModel._toBeSelected, value) ? 1 : 0) * 1 + 317; state = next; }
        /// <summary>
        /// Asks the clock domains dialog service to show its dialog and discards what TryShowDialog
        /// returns. The command parameter plays no part.
        /// </summary>
        private static void ShowDifferentClockDomainsDialog(ref int state, ref int result, ref int extra, ref object parameter, DebugWindowViewModel viewModel) { viewModel._differentClockDomainsDialogService.TryShowDialog(); result = 0; }
        /// <summary>
        /// Ends the selection path by setting result to 0; none of the ref values are changed.
        /// </summary>
        private static void ClearSelectionResult(ref int state, ref int result, ref int extra, Exception exception, ref object awaiter, ref List<int> indexes, ref string[] parts, ref int index, ref int count, ref List<int>.Enumerator indexEnumerator, ref int current, DebugWindowViewModel viewModel) { result = 0; }
        /// <summary>
        /// Sets previousFlag to true, leaves flag as it was and moves state to 130. Its return
        /// value is a null bool?, not the flag that was set.
        /// </summary>
        private static bool? SetNullableFlagTrue(ref int state, ref int result, ref int extra, ref double scale, ref bool? previousFlag, ref bool? flag) { bool? enabled = true; previousFlag = enabled; state = 130; bool? value = default; return value; }
        /// <summary>
        /// Returns the DebugDnDDate collection held in bsy as it is, not a copy, and sets result to
        /// 0.
        /// </summary>
        private static ObservableCollection<DebugDnDDate> GetDebugDnDDates(ref int state, ref int result, ref int extra, DebugWindowViewModel viewModel) { ObservableCollection<DebugDnDDate> dates = viewModel.bsy; result = 0; return dates; }
        /// <summary>
        /// Hands the tip carried by tipData to the service's debug restore call and sets result to
        /// 0. tipState and restored are not written here.
        /// </summary>
        private static void RestoreTeachingTip(ref int state, ref int result, ref int extra, ref TeachingTipState tipState, ref bool restored, TeachingTipsService.TeachingTipData tipData, DebugWindowViewModel viewModel) { viewModel._teachingTipsService.DebugRestoreTeachingTip(tipData.Tip); result = 0; }
        /// <summary>
        /// Advances the date/event enumerator. When another pair is available state becomes 147 (1
        /// × -2 + 149); when the sequence is exhausted it becomes 149. It returns a null Task, so
        /// callers must not await the return value.
        /// </summary>
        private static Task MoveToNextDndEntry(ref int state, ref int result, ref int extra, Exception exception, ref DebugDnDEvent dndEvent, ref List<DebugDnDEvent> dndEvents, ref IEnumerator<(DebugDnDDate date, DebugDnDEvent ev)> dndEnumerator, ref DebugDnDDate dndDate, DebugWindowViewModel viewModel, object target) { int next = (dndEnumerator.MoveNext() ? 1 : 0) * -2 + 149; state = next; Task pending = default; return pending; }
        /// <summary>
        /// Asks the logs service for the previous frontend log file and passes that path to
        /// TryOpenFileOrFolder; sets result to 0.
        /// </summary>
        private static void OpenPreviousFrontendLog(ref int state, ref int result, ref int extra, DebugWindowViewModel viewModel) { viewModel.TryOpenFileOrFolder(viewModel._localLogsService.GetPreviousFrontendLogsFile()); result = 0; }
        /// <summary>
        /// Advances the device enumerator stored by an earlier step. When another device is
        /// available state becomes 10 (1 × -2 + 12); when the loop is finished it becomes 12.
        /// </summary>
        private static void MoveToNextDevice(ref int state, ref int result, ref int extra, Exception exception, ref object awaiter, ref ObservableCollection<ChocoPiece> chocoPieces, ref IEnumerator<ChocoPiece> chocoPieceEnumerator, ref ChocoPiece chocoPiece, ref jh helper, ref IFilteredDevicesService filteredDevicesService, ref ObservableCollection<ObservableDevice> devices, ref IEnumerator<ObservableDevice> deviceEnumerator, ref ObservableDevice device, ref ObservableCollection<ObservedConnection> connections, ref IEnumerator<ObservedConnection> connectionEnumerator, ref ObservedConnection connection, DebugWindowViewModel viewModel, IDispatcherService dispatcherService, IDevicesService devicesService, IControllerService controllerService, IFilePickerDialogService filePickerDialogService, INavigliDialogService navigliDialogService, IMessageCenterService messageCenterService, IAppSettingsService appSettingsService, IPendingOperationService pendingOperationService, IGenericDialogService<IAppUpdateDialogViewModel, object, AppUpdateDialogResponse?> appUpdateDialogService, IGenericDialogService<IEntityModelPickerDialogViewModel> entityModelPickerDialogService, IDifferentClockDomainsDialogService differentClockDomainsDialogService, ITeachingTipsService teachingTipsService, IProcessLaunchService processLaunchService, ILocalLogsService localLogsService, IAppTabErrorsNotificationService appTabErrorsNotificationService, IErrorCountersService errorCountersService, IDeviceSystemService deviceSystemService, IFeatureFlagsService featureFlagsService, INativeSystemFunctionsService nativeSystemFunctionsService, IAppThemeService appThemeService, IStreamConnectionsService streamConnectionsService) { int next = (deviceEnumerator.MoveNext() ? 1 : 0) * -2 + 12; state = next; }
        /// <summary>
        /// Requests the opposite of the current SimulatePendingOperation value; for example, false
        /// asks the service to start simulating. It returns the service's task so the caller can
        /// await it.
        /// </summary>
        private static Task ToggleSimulatedPendingOperation(ref int state, ref int result, ref int extra, DebugWindowViewModel viewModel) { Task simulation = viewModel._pendingOperationService.SimulatePendingOperation(!viewModel.SimulatePendingOperation); result = 0; return simulation; }
        /// <summary>
        /// Starts the refresh path by setting state to 3.
        /// </summary>
        private static void EnterRefreshStart(ref int state, ref int result, ref int extra, Exception exception, ref object awaiter, ref ObservableCollection<ChocoPiece> chocoPieces, ref IEnumerator<ChocoPiece> chocoPieceEnumerator, ref ChocoPiece chocoPiece, ref jh helper, ref IFilteredDevicesService filteredDevicesService, ref ObservableCollection<ObservableDevice> devices, ref IEnumerator<ObservableDevice> deviceEnumerator, ref ObservableDevice device, ref ObservableCollection<ObservedConnection> connections, ref IEnumerator<ObservedConnection> connectionEnumerator, ref ObservedConnection connection, DebugWindowViewModel viewModel, IDispatcherService dispatcherService, IDevicesService devicesService, IControllerService controllerService, IFilePickerDialogService filePickerDialogService, INavigliDialogService navigliDialogService, IMessageCenterService messageCenterService, IAppSettingsService appSettingsService, IPendingOperationService pendingOperationService, IGenericDialogService<IAppUpdateDialogViewModel, object, AppUpdateDialogResponse?> appUpdateDialogService, IGenericDialogService<IEntityModelPickerDialogViewModel> entityModelPickerDialogService, IDifferentClockDomainsDialogService differentClockDomainsDialogService, ITeachingTipsService teachingTipsService, IProcessLaunchService processLaunchService, ILocalLogsService localLogsService, IAppTabErrorsNotificationService appTabErrorsNotificationService, IErrorCountersService errorCountersService, IDeviceSystemService deviceSystemService, IFeatureFlagsService featureFlagsService, INativeSystemFunctionsService nativeSystemFunctionsService, IAppThemeService appThemeService, IStreamConnectionsService streamConnectionsService) { state = 3; }
        /// <summary>
        /// Compares with _isSignalingFeatureEnabled: an equal value gives state 226 and a different
        /// value gives 225.
        /// </summary>
        private static void CompareSignalingFeatureEnabled(ref int state, ref int result, ref int extra, DebugWindowViewModel viewModel, bool value) { int next = (EqualityComparer<bool>.Default.Equals(viewModel._isSignalingFeatureEnabled, value) ? 1 : 0) * 1 + 225; state = next; }
        /// <summary>
        /// Calls Sub(null) on every entry in Events, which clears whatever SubscribeEvents attached
        /// to them.
        /// </summary>
        private static void ResetEvents(ref int state, ref int result, ref int extra, DebugWindowViewModel viewModel) { viewModel.Events.ForEach(t => t.Sub(null)); result = 0; }
        /// <summary>
        /// When text parses as an int, value receives the number and state becomes 57; for example
        /// "42" stores 42. Text that does not parse, such as "4x", or a null text makes TryParse
        /// return false and write 0 into value, so state becomes 58. Parsing uses the current
        /// culture and accepts surrounding whitespace and a sign.
        /// </summary>
        private static void TryParseInput(ref int state, ref int result, ref int extra, ref string text, ref int value, ref NotificationLogLevel level, ref System.Runtime.CompilerServices.DefaultInterpolatedStringHandler handler, ref object awaiter, object parameter, DebugWindowViewModel viewModel) { int branch; if (int.TryParse(text, out value)) branch = 0; else { branch = 1; } int next = branch * 1 + 57; state = next; }
        /// <summary>
        /// Only sets result to 0, for any value passed.
        /// </summary>
        private static void IgnoreFlagChanged(ref int state, ref int result, ref int extra, DebugWindowViewModel viewModel, bool value) { result = 0; }
        /// <summary>
        /// Shows the Navigli dialog with ChooseCustomer applied to its view model, owned by the
        /// window tagged _parentWindowTag. The Task&lt;object&gt; is returned as a plain Task, so
        /// this step does not read the dialog's result.
        /// </summary>
        private static Task ShowNavigliDialog(ref int state, ref int result, ref int extra, Exception exception, ref DebugDnDEvent dndEvent, ref List<DebugDnDEvent> dndEvents, ref IEnumerator<(DebugDnDDate date, DebugDnDEvent ev)> dndEnumerator, ref DebugDnDDate dndDate, DebugWindowViewModel viewModel, object target) { Task<object> dialog = viewModel._navigliDialogService.ShowDialog(t => t.ChooseCustomer(), viewModel._parentWindowTag); result = 0; return dialog; }
        /// <summary>
        /// Leaves the device loop by writing 30 to result and 8 to extra; state is not changed.
        /// </summary>
        private static void LeaveDeviceLoop(ref int state, ref int result, ref int extra, Exception exception, ref object awaiter, ref ObservableCollection<ChocoPiece> chocoPieces, ref IEnumerator<ChocoPiece> chocoPieceEnumerator, ref ChocoPiece chocoPiece, ref jh helper, ref IFilteredDevicesService filteredDevicesService, ref ObservableCollection<ObservableDevice> devices, ref IEnumerator<ObservableDevice> deviceEnumerator, ref ObservableDevice device, ref ObservableCollection<ObservedConnection> connections, ref IEnumerator<ObservedConnection> connectionEnumerator, ref ObservedConnection connection, DebugWindowViewModel viewModel, IDispatcherService dispatcherService, IDevicesService devicesService, IControllerService controllerService, IFilePickerDialogService filePickerDialogService, INavigliDialogService navigliDialogService, IMessageCenterService messageCenterService, IAppSettingsService appSettingsService, IPendingOperationService pendingOperationService, IGenericDialogService<IAppUpdateDialogViewModel, object, AppUpdateDialogResponse?> appUpdateDialogService, IGenericDialogService<IEntityModelPickerDialogViewModel> entityModelPickerDialogService, IDifferentClockDomainsDialogService differentClockDomainsDialogService, ITeachingTipsService teachingTipsService, IProcessLaunchService processLaunchService, ILocalLogsService localLogsService, IAppTabErrorsNotificationService appTabErrorsNotificationService, IErrorCountersService errorCountersService, IDeviceSystemService deviceSystemService, IFeatureFlagsService featureFlagsService, INativeSystemFunctionsService nativeSystemFunctionsService, IAppThemeService appThemeService, IStreamConnectionsService streamConnectionsService) { result = 30; extra = 8; }
        /// <summary>
        /// A DebugDnDDate target moves state to 145. Any other target, including null, moves it to
        /// 153 (1 × 8 + 145). Like the enumerator step, it returns a null Task.
        /// </summary>
        private static Task CheckDndDateTarget(ref int state, ref int result, ref int extra, Exception exception, ref DebugDnDEvent dndEvent, ref List<DebugDnDEvent> dndEvents, ref IEnumerator<(DebugDnDDate date, DebugDnDEvent ev)> dndEnumerator, ref DebugDnDDate dndDate, DebugWindowViewModel viewModel, object target) { int branch; if (target is DebugDnDDate) branch = 0; else { branch = 1; } int next = branch * 8 + 145; state = next; Task pending = default; return pending; }
        /// <summary>
        /// Passes dndEvent to Sub on every entry in Events; ResetEvents later undoes this by
        /// passing null.
        /// </summary>
        private static void SubscribeEvents(ref int state, ref int result, ref int extra, DebugDnDEvent dndEvent, DebugWindowViewModel viewModel) { viewModel.Events.ForEach(t => t.Sub(dndEvent)); result = 0; }
        /// <summary>
        /// Lazily creates the command bound to OpenRecentFrontendLog and caches it in
        /// openRecentFrontendLogCommand, so every caller receives the same instance.
        /// </summary>
        private static IRelayCommand GetOpenRecentFrontendLogCommand(ref int state, ref int result, ref int extra, ref RelayCommand created, DebugWindowViewModel viewModel) { RelayCommand command = viewModel.openRecentFrontendLogCommand; if (command == null) { command = new RelayCommand(viewModel.OpenRecentFrontendLog); created = command; viewModel.openRecentFrontendLogCommand = command; } result = 0; return command; }
    }
}
