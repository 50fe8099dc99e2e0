/*
 * Runs the individual steps of ListenersRoutingMatrixViewModel's members as static helpers that
 * take the view model and the locals they share by ref. Each helper does one piece of work, such
 * as reading a backing field, raising change notifications around a field write, rebuilding
 * mappings or stream inputs, navigating, or starting an async operation. It then either writes the
 * number of the following step into nextState, or sets exitState, sometimes with exitTarget, to
 * leave. Locals that must survive from one step to the next, such as enumerators, lock flags,
 * closures and async state machines, are passed by ref so later steps see what earlier ones
 * stored. Branches are chosen arithmetically: a 0/1 condition is scaled and offset to give the
 * next step number.
 */
using System.Buffers;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Threading;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.ComponentModel.__Internals;
using Model.DynamicMappings;
using ViewModels.CommonObservables;
using ViewModels.Services.Interfaces;
using ViewModels.Utils;
using CommunityToolkit.Mvvm.Input;
using Model.Controller;
using Model.StreamConnections;
using ViewModels.Navigation;
using ViewModels.Services;
using NLog;
using System.Diagnostics.CodeAnalysis;

namespace ViewModels.Routing
{
    public partial class ListenersRoutingMatrixViewModel : ObservableObject, IListenersRoutingMatrixViewModel, INavigationAware
    {
        /// <summary>
        /// Navigates from the listeners routing tab to the talker stream behind a connected input.
        /// It takes the input's first connection, converts it to a StreamConnectionId and hands its
        /// Talker to the navigation service, storing both intermediate values in the caller's ref
        /// locals.
        /// </summary>
        private  static  void IInternalMessageTranslate(ref int nextState, ref int exitState, ref int exitTarget, ref ConnectedInputStream inputStream, ref ConnectionData
            connectionData, ref StreamConnectionId connectionId, object sender, ListenersRoutingMatrixViewModel viewModel)
        {
            // First() throws InvalidOperationException when the input stream has no connection
            // data, so this step requires at least one connection.
            ConnectionData
                firstConnectionData = inputStream.ConnectionDatas.First();
            connectionData = firstConnectionData;
            INavigationService navigationService = viewModel._navigationService;
            INavigationRequestFactory requestFactory = NavigationRequest.From(ApplicationPlace.RoutingTabListeners,
                null);
            StreamConnectionId streamConnectionId = connectionData.AsStreamConnectionId;
            connectionId = streamConnectionId;
            navigationService.Navigate(requestFactory.ToTalkerStream(connectionId.Talker));
            exitState = 0;
        }

        /// <summary>
        /// Getter step: returns the current bindable output list as an ICollection and finishes
        /// with exitState 0.
        /// </summary>
        private  static  ICollection<ObservableOutputStream> getPublicOnlyResourceAttributes(ref int nextState, ref int exitState, ref int exitTarget,
            ListenersRoutingMatrixViewModel viewModel)
        {
            ICollection<ObservableOutputStream> outputs = viewModel._bindableStreamOutputs; exitState = 0; return outputs;
        }
        /// <summary>
        /// Rebuilds InputChannelMappings from the mapping service's input mappings and the given
        /// devices. Assigning through the property raises its change notifications.
        /// </summary>
        private  static  void getDeformatterAlgorithmDivRem(ref int nextState, ref int exitState, ref int exitTarget, ref IRoutingMatrixExpandedStates expandedStates, ListenersRoutingMatrixViewModel viewModel,
            IList<ObservableDevice> devices)
        {
            viewModel.InputChannelMappings = new ChannelMappingMultiSet(viewModel._mappingsService.InputMappings, devices);
            // Branches on HasDifferentCapabilities: true gives 1*2+186 = 188, false gives 186.
            int next = (viewModel.HasDifferentCapabilities?1:0) * 2 + 186;
            nextState = next;
        }
        /// <summary>
        /// Equality check step for the HasDifferentCapabilities setter. If the stored value equals
        /// the new one, the next step is 151; if it differs, the next step is 150. The field is
        /// written by a separate step (CoshGetRectArray) that does no comparison of its own.
        /// </summary>
        private  static  void ConstructorNameMin(ref int nextState, ref int exitState, ref int exitTarget, ListenersRoutingMatrixViewModel viewModel, bool
            value)
        {
            int next = (EqualityComparer<bool>.Default.Equals(viewModel._hasDifferentCapabilities, value)?1:0) * 1 + 150;
            nextState = next;
        }

        /// <summary>
        /// Getter step for the connect-stream table's sort direction.
        /// </summary>
        private  static  ListSortDirection LayoutMaskUCOMIEnumConnections(ref int nextState, ref int exitState, ref int exitTarget, ListenersRoutingMatrixViewModel viewModel)
        {
            ListSortDirection direction = viewModel._connectStreamTableSortingDirection; exitState = 0; return direction;
        }

        /// <summary>
        /// Handles a navigation request aimed at a listener stream. It records the requested stream
        /// index in a fresh closure and searches ConnectedStreamInputs with the closure's
        /// predicate.
        /// </summary>
        private  static  void CreateNodeCallbackFlush(ref int nextState, ref int exitState, ref int exitTarget, ref ListenersRoutingMatrixViewModel.et closure,
            ref ListenerStreamId? targetStream, ref ListenerStreamId listenerStream, ref IStreamItem streamItem, NavigationRequestedEventArgs args,
            ListenersRoutingMatrixViewModel viewModel)
        {
            ListenersRoutingMatrixViewModel.et newClosure = new ListenersRoutingMatrixViewModel.et();
            closure = newClosure;
            ListenersRoutingMatrixViewModel.et current = closure;
            ListenerStreamId? requestedStream = args.TargetListenerStream;
            targetStream = requestedStream;
            // .Value throws InvalidOperationException if the request carries no target listener
            // stream, so this step needs a non-null TargetListenerStream.
            ListenerStreamId streamId = targetStream.Value;
            listenerStream = streamId;
            current.searchedIndex = listenerStream.StreamIndex;
            IStreamItem foundItem = viewModel.ConnectedStreamInputs.FirstOrDefault(closure.asy);
            streamItem = foundItem;
            int notFound;
            if (streamItem != null)
                notFound = 0;
            else { notFound = 1; }
            // A found item gives 0*1+16 = 16; a missing item gives 17.
            int next = notFound * 1 + 16;
            nextState = next;

        }
        /// <summary>
        /// Takes the lock on syncRoot before the stream inputs are rebuilt. Monitor.Enter with a
        /// ref flag sets lockTaken only once the lock is actually held, so a later release step can
        /// tell whether it must call Exit. _invalidateStreamInputs is cleared while the lock is
        /// held.
        /// </summary>
        private  static  void SwapMethodBodygetAssemblyIsPrivate(ref int nextState, ref int exitState, ref int exitTarget, Exception exception, ref
            ff closure, ref object syncRoot, ref bool lockTaken, ref Dictionary<int, ConnectedInputStream>.ValueCollection.Enumerator previousInputs,
            ref object innerSyncRoot, ref List<IStreamItem> newStreamInputs, ref ObservableCollection<IStreamItem> streamInputs, ref List<IStreamItem>.Enumerator newInputsEnumerator,
            ref IStreamItem streamItem, ListenersRoutingMatrixViewModel viewModel, IRoutingMatrixExpandedStates expandedStates)
        {
            Monitor.Enter(syncRoot, ref lockTaken);
            viewModel._invalidateStreamInputs = false;
            exitState = 4;
            exitTarget = 88;
        }
        /// <summary>
        /// Loop-guard step. With count 3, (1-1)*-1 = 0 and the next step is 115. With count 0,
        /// (0-1)*-1 = 1 and the next step is 116.
        /// </summary>
        private  static  void ArgumentInvalidRegistryOptionsCheckManifestFormats(ref int nextState, ref int exitState, ref int exitTarget, ref
            IRoutingMatrixExpandedStates states, ref int index, ref int count, ref List<LogicalClusterGroup> groups, ref int groupIndex,
            ListenersRoutingMatrixViewModel viewModel, IRoutingMatrixExpandedStates expandedStates)
        {
            int next = ((((count>0?1:0) + -1) * -1) * 1 + 115);
            nextState = next;
        }
        /// <summary>
        /// Setter step for SelectedDevices. IsAnyDeviceSelected, IsMultipleDevicesSelected and
        /// AreAllListenersControllable are derived from the selection, so they are announced as
        /// changing and changed together with it.
        /// </summary>
        private  static  void SupportsInterfacePopDirectionalFormat(ref int nextState, ref int exitState, ref int exitTarget, ListenersRoutingMatrixViewModel
            viewModel, IList<ObservableDevice> devices)
        {
            viewModel.OnPropertyChanging(__KnownINotifyPropertyChangingArgs.SelectedDevices);
            viewModel.OnPropertyChanging(__KnownINotifyPropertyChangingArgs.IsAnyDeviceSelected);
            viewModel.OnPropertyChanging(__KnownINotifyPropertyChangingArgs.IsMultipleDevicesSelected);
            viewModel.OnPropertyChanging(__KnownINotifyPropertyChangingArgs.AreAllListenersControllable);
            viewModel._selectedDevices = devices;
            // The change hook runs after the field holds the new devices but before any
            // PropertyChanged is raised. Code in the hook therefore already sees the new selection
            // while listeners have not yet been notified.
            viewModel.OnSelectedDevicesChanged(devices);
            viewModel.OnPropertyChanged(__KnownINotifyPropertyChangedArgs.SelectedDevices);
            viewModel.OnPropertyChanged(__KnownINotifyPropertyChangedArgs.IsAnyDeviceSelected);
            viewModel.OnPropertyChanged(__KnownINotifyPropertyChangedArgs.IsMultipleDevicesSelected);
            viewModel.OnPropertyChanged(__KnownINotifyPropertyChangedArgs.AreAllListenersControllable);
            exitState = 0;
        }
        /// <summary>
        /// Checks whether the current selection shares any device id with
        /// _lastValidSelectedDevices. The id selector delegate is created once, cached in a static
        /// field and reused on later calls. Some overlap gives 0*2+59 = 59; no overlap, including
        /// an empty selection, gives 61. The returned value is always the default, null.
        /// </summary>
        private  static  IRoutingMatrixExpandedStates AlgorithmSubIdNullAuthority(ref int nextState, ref int exitState, ref int exitTarget, ListenersRoutingMatrixViewModel viewModel)
        {
            int noOverlap;
            if (viewModel.SelectedDevices.Select(er.arv ?? (er.arv = new Func<ObservableDevice, EntityId>(
                                                      er.arl.asp))).Intersect(viewModel._lastValidSelectedDevices).Any())
                noOverlap = 0;
            else { noOverlap = 1; }
            int next = noOverlap * 2 + 59;
            nextState = next;
            IRoutingMatrixExpandedStates result = default(IRoutingMatrixExpandedStates);
            return result;
        }
        /// <summary>
        /// Lazy getter for the show-talker-channel command. The first call creates the RelayCommand
        /// bound to ShowTalkerChannel and stores it in the field, so later calls return that same
        /// instance. createdCommand is written only on the call that creates it.
        /// </summary>
        private  static  IRelayCommand<object> PascalremoveFirstChanceException(ref int nextState, ref int exitState, ref int exitTarget, ref RelayCommand<object>
            createdCommand, ListenersRoutingMatrixViewModel viewModel)
        {
            RelayCommand<object>
                command = viewModel.showTalkerChannelCommand;
            if ((object)command == null)
            {
                ListenersRoutingMatrixViewModel owner = viewModel;
                RelayCommand<object>
                    newCommand = new RelayCommand<object>(viewModel.ShowTalkerChannel);
                RelayCommand<object>
                    assigned = newCommand;
                createdCommand = assigned;
                owner.showTalkerChannelCommand = newCommand;
                command = createdCommand;
            }

            exitState = 0;
            return command;
        }
        /// <summary>
        /// Rebuilds the stream inputs with no expanded-state information passed in, then ends the
        /// step.
        /// </summary>
        private  static  void AssemblyIsPrivateSetSetMethod(ref int nextState, ref int exitState, ref int exitTarget, Exception exception, ref
            object syncRoot, ref bool lockTaken, ListenersRoutingMatrixViewModel viewModel)
        {
            viewModel.UpdateStreamInputs(null);
            exitState = 0;
        }
        /// <summary>
        /// Property-changed handler step that does nothing except finish with exitState 0.
        /// </summary>
        private  static  void EnqueueFieldOnTypeBuilderInstantiation(ref int nextState, ref int exitState, ref int exitTarget, ref object sender,
            PropertyChangedEventArgs args, ListenersRoutingMatrixViewModel viewModel)
        {
            exitState = 0;
        }
        /// <summary>
        /// Unconditionally moves on to step 103.
        /// </summary>
        private  static  void IsPositiveInfinityGetRuntimeProperties(ref int nextState, ref int exitState, ref int exitTarget, Exception
            exception, ref ff closure, ref object syncRoot, ref bool lockTaken,
            ref Dictionary<int, ConnectedInputStream>.ValueCollection.Enumerator previousInputs, ref object innerSyncRoot, ref List<IStreamItem> newStreamInputs,
            ref ObservableCollection<IStreamItem> streamInputs, ref List<IStreamItem>.Enumerator newInputsEnumerator, ref IStreamItem streamItem,
            ListenersRoutingMatrixViewModel viewModel, IRoutingMatrixExpandedStates expandedStates)
        {
            nextState = 103;
        }
        /// <summary>
        /// Setter step for IsConnectStreamFlyoutOpen. It hands the old and new values to the
        /// changing hook before the changing notification. The field is written between the
        /// changing and changed notifications, with no equality check, so notifications are raised
        /// even when the value does not change.
        /// </summary>
        private  static  void SHAManagedPOLICYVIEWLOCALINFORMATION(ref int nextState, ref int exitState, ref int exitTarget, ref bool previousValue, ListenersRoutingMatrixViewModel
            viewModel, bool value)
        {
            var oldValue=viewModel._isConnectStreamFlyoutOpen;
            previousValue = oldValue;
            viewModel.OnIsConnectStreamFlyoutOpenChanging(previousValue, value);
            viewModel.OnPropertyChanging(__KnownINotifyPropertyChangingArgs.IsConnectStreamFlyoutOpen);
            viewModel._isConnectStreamFlyoutOpen = value;
            viewModel.OnPropertyChanged(__KnownINotifyPropertyChangedArgs.IsConnectStreamFlyoutOpen);
            exitState = 0;
        }
        /// <summary>
        /// Loop body that copies the already-positioned enumerator's Current into streamInputs and
        /// then advances it. The first MoveNext must already have succeeded in an earlier step.
        /// Another item gives 1*-2+104 = 102, so the loop repeats; the end of the list gives 104.
        /// </summary>
        private  static  void IidParameterIndexMethodSpec(ref int nextState, ref int exitState, ref int exitTarget, Exception exception, ref
            ff closure, ref object syncRoot, ref bool lockTaken, ref Dictionary<int, ConnectedInputStream>.ValueCollection.Enumerator previousInputs,
            ref object innerSyncRoot, ref List<IStreamItem> newStreamInputs, ref ObservableCollection<IStreamItem> streamInputs, ref List<IStreamItem>.Enumerator newInputsEnumerator,
            ref IStreamItem streamItem, ListenersRoutingMatrixViewModel viewModel, IRoutingMatrixExpandedStates expandedStates)
        {
            IStreamItem current = newInputsEnumerator.Current;
            streamItem = current;
            streamInputs.Add(streamItem);
            int next = (newInputsEnumerator.MoveNext()?1:0) * -2 + 104;
            nextState = next;
        }
        /// <summary>
        /// Getter step for the preview-features flag.
        /// </summary>
        private  static  bool UserNameCharTypeInfo(ref int nextState, ref int exitState, ref int exitTarget, ListenersRoutingMatrixViewModel viewModel)
        {
            bool showPreview = viewModel._showPreviewFeatures; exitState = 0; return showPreview;
        }

        /// <summary>
        /// Recomputes whether another stream can be connected, then filters the outputs that can be
        /// bound.
        /// </summary>
        private  static  void TargetInvocationExceptiongetPercentGroupSizes(ref int nextState, ref int exitState, ref int exitTarget,
            ref int? noStreamCount, ref int? selectedStreamCount, ref int connectedCount,
            ref List<ObservableOutputStream> bindableStreamOutputs, ref List<ObservableOutputStream> observableOutputStreams,
            ref Span<ObservableOutputStream> observableSpan, ref int index, ref Span<ObservableOutputStream> singleMonoStreams,
            ListenersRoutingMatrixViewModel viewModel)
        {
            var target = viewModel;
            // Only the first selected device's stream count is used. With no selection the count
            // stays null.
            var firstDevice = viewModel.SelectedDevices.FirstOrDefault();
            int? streamCount;
            if (firstDevice == null)
            {
                noStreamCount = null;
                streamCount = noStreamCount;
            }
            else
                streamCount = firstDevice.BindableInputAudioStreams.Count;
            int? deviceStreamCount = streamCount;
            selectedStreamCount = deviceStreamCount;
            var connectedInputCount = viewModel.ConnectedStreamInputs.Count;
            connectedCount = connectedInputCount;
            // With 4 input streams and 3 connected inputs, 4 > 3 and HasValue hold, so
            // ConnectStreamIsEnabled is true. With no device, the count is null,
            // GetValueOrDefault() gives 0 and HasValue is false, so the result is false. The
            // non-short-circuit & evaluates both operands.
            target.ConnectStreamIsEnabled = selectedStreamCount.GetValueOrDefault() > connectedCount  & selectedStreamCount.HasValue ;
            // The two Where predicates are applied in order to the full output list. ToList
            // materialises the result so later steps work on a fixed snapshot.
            var outputs = viewModel._streamOutputs.Where(viewModel.arf).Where(viewModel.ard).ToList();
            bindableStreamOutputs = outputs;
            int hasOutputs;
            if (bindableStreamOutputs.Count == 0)
                hasOutputs = 0;
            else { hasOutputs = 1; }
            // An empty filtered list gives 118; a non-empty one gives 2+118 = 120.
            int next = hasOutputs * 2 + 118;
            nextState = next;
        }
        /// <summary>
        /// Releases the lock taken for the stream-input rebuild and leaves with exitState 3.
        /// </summary>
        private  static  void AnsiBStrAwaitOnCompleted(ref int nextState, ref int exitState, ref int exitTarget, Exception exception, ref
            ff closure, ref object syncRoot, ref bool lockTaken, ref Dictionary<int, ConnectedInputStream>.ValueCollection.Enumerator previousInputs,
            ref object innerSyncRoot, ref List<IStreamItem> newStreamInputs, ref ObservableCollection<IStreamItem> streamInputs, ref List<IStreamItem>.Enumerator newInputsEnumerator,
            ref IStreamItem streamItem, ListenersRoutingMatrixViewModel viewModel, IRoutingMatrixExpandedStates expandedStates)
        {
            Monitor.Exit(syncRoot);
            exitState = 3;
        }
        /// <summary>
        /// Marks the closure as changed and then branches on that flag. Because the flag was set
        /// just before the test, this step yields 100; a false flag would give 7+100 = 107.
        /// </summary>
        private  static  void GetSerialNumberStringGetSizeMax(ref int nextState, ref int exitState, ref int exitTarget, Exception exception, ref
            ff closure, ref object syncRoot, ref bool lockTaken, ref Dictionary<int, ConnectedInputStream>.ValueCollection.Enumerator previousInputs,
            ref object innerSyncRoot, ref List<IStreamItem> newStreamInputs, ref ObservableCollection<IStreamItem> streamInputs, ref List<IStreamItem>.Enumerator newInputsEnumerator,
            ref IStreamItem streamItem, ListenersRoutingMatrixViewModel viewModel, IRoutingMatrixExpandedStates expandedStates)
        {
            closure.changed = true;
            int unchanged;
            if (closure.changed)
                unchanged = 0;
            else { unchanged = 1; }
            int next = unchanged * 7 + 100;
            nextState = next;
        }
        /// <summary>
        /// Step that only finishes with exitState 0.
        /// </summary>
        private  static  void RegistryPermissionFallback(ref int nextState, ref int exitState, ref int exitTarget, Exception exception, ref
            object syncRoot, ref bool lockTaken, ListenersRoutingMatrixViewModel viewModel)
        {
            exitState = 0;
        }
        /// <summary>
        /// Getter step for the selected device selection group.
        /// </summary>
        private  static  IDeviceSelectionGroup LoaderAllocatorScoutOpenSave(ref int nextState, ref int exitState, ref int exitTarget, ListenersRoutingMatrixViewModel viewModel)
        {
            IDeviceSelectionGroup selectionGroup = viewModel._selectedSelectionGroup; exitState = 0; return selectionGroup;
        }
        /// <summary>
        /// Setter step for InputChannelMappings. It raises changing, writes the field and raises
        /// changed, with no equality check.
        /// </summary>
        private  static  void NewobjSTOREASSEMBLYFILE(ref int nextState, ref int exitState, ref int exitTarget, ListenersRoutingMatrixViewModel
            viewModel, ChannelMappingMultiSet value)
        {
            viewModel.OnPropertyChanging(__KnownINotifyPropertyChangingArgs.InputChannelMappings);
            viewModel._inputChannelMappings = value;
            viewModel.OnPropertyChanged(__KnownINotifyPropertyChangedArgs.InputChannelMappings);
            exitState = 0;
        }
        /// <summary>
        /// True only when two or more devices are selected.
        /// </summary>
        private  static  bool CommonSecurityDescriptorLocalFindAndPop(ref int nextState, ref int exitState, ref int exitTarget, ListenersRoutingMatrixViewModel viewModel)
        {
            bool multipleSelected = viewModel.SelectedDevices.Count > 1; exitState = 0; return multipleSelected;
        }
        /// <summary>
        /// Mappings-updated handler step that only finishes with exitState 0.
        /// </summary>
        private  static  void getFullNameKoreanEra(ref int nextState, ref int exitState, ref int exitTarget, ref ListenersRoutingMatrixViewModel.ey closure,
            ref IDynamicMappingsService mappingsService, DynamicMappingsUpdatedEventArgs args, object sender, ListenersRoutingMatrixViewModel viewModel)
        {
            exitState = 0;
        }
        /// <summary>
        /// Empties ConnectedStreamInputs and starts walking the previous inputs. These come from
        /// the dictionary snapshot built earlier in the closure, so they stay available after the
        /// clear. The next step is 91.
        /// </summary>
        private  static  void TextInfoAssemblyDescriptionAttribute(ref int nextState, ref int exitState, ref int exitTarget, Exception exception, ref
            ff closure, ref object syncRoot, ref bool lockTaken, ref Dictionary<int, ConnectedInputStream>.ValueCollection.Enumerator previousInputs,
            ref object innerSyncRoot, ref List<IStreamItem> newStreamInputs, ref ObservableCollection<IStreamItem> streamInputs, ref List<IStreamItem>.Enumerator newInputsEnumerator,
            ref IStreamItem streamItem, ListenersRoutingMatrixViewModel viewModel, IRoutingMatrixExpandedStates expandedStates)
        {
            viewModel.ConnectedStreamInputs.Clear();
            Dictionary<int, ConnectedInputStream>.ValueCollection.Enumerator enumerator = closure.currentConnectedStreamInputs.Values.GetEnumerator();
            previousInputs = enumerator;
            nextState = 91;
        }

        /// <summary>
        /// Leaves with exit kind 5 and target 218.
        /// </summary>
        private  static  void YellowCeq(ref int nextState, ref int exitState, ref int exitTarget, Exception exception, ref
            object syncRoot, ref bool lockTaken, ListenersRoutingMatrixViewModel viewModel)
        {
            exitState = 5;
            exitTarget = 218;
        }
        /// <summary>
        /// Sets anyExpanded to true without inspecting the groups, begins enumerating the connected
        /// inputs and moves to step 24. Compare getHoursUCOMIConnectionPointContainer, which
        /// derives the flag from the channel groups instead.
        /// </summary>
        private  static  void ComObjectaddModuleResolve(ref int nextState, ref int exitState, ref int exitTarget, Exception exception, ref
            bool anyExpanded, ref IEnumerator<IStreamItem> streamItems, ref IEnumerator<LogicalClusterGroup> channelGroups, ListenersRoutingMatrixViewModel
            viewModel, ref Nullable<HotKeyCommandArgs> args)
        {
            bool expanded = true;
            anyExpanded = expanded;
            IEnumerator<IStreamItem> enumerator = viewModel.ConnectedStreamInputs.GetEnumerator();
            streamItems = enumerator;
            nextState = 24;
        }

        /// <summary>
        /// Branches on whether any removed redundant connection matches the view model's predicate.
        /// A match gives 45 and no match gives 44.
        /// </summary>
        private  static  void UseDllDirectoryForDependenciesObjectWithMapTypedAssemId(ref int nextState, ref int exitState, ref int exitTarget,
            RedundantConnectionsConnectionsListChangedEventArgs args, ListenersRoutingMatrixViewModel viewModel)
        {
            int next = (args.Removed.Any(viewModel.arc)?1:0) * 1 + 44;
            nextState = next;
        }
        /// <summary>
        /// Starts an async operation for one input stream. It stores a fresh
        /// AsyncTaskMethodBuilder, the view model and the input in the state machine, with the
        /// state set to -1. Start runs the machine on the calling thread until its first incomplete
        /// await. The builder's Task is then returned to represent the remaining work.
        /// </summary>
        private  static  Task IsEventSeekOrigin(ref int nextState, ref int exitState, ref int exitTarget, ref fp
            stateMachine, ListenersRoutingMatrixViewModel viewModel, ConnectedInputStream inputStream)
        {
            stateMachine.auu = AsyncTaskMethodBuilder.Create();
            stateMachine.auv = viewModel;
            stateMachine.inputStream = inputStream;
            stateMachine.aut = -1;
            stateMachine.auu.Start<fp>(ref stateMachine);
            Task task = stateMachine.auu.Task;
            exitState = 0;
            return task;
        }

        /// <summary>
        /// Step that only finishes with exitState 0.
        /// </summary>
        private  static  void getContainerIDBelowNormal(ref int nextState, ref int exitState, ref int exitTarget, ListenersRoutingMatrixViewModel
            viewModel, bool value)
        {
            exitState = 0;
        }
        /// <summary>
        /// True when at least one device is selected.
        /// </summary>
        private  static  bool MultitargetingHelpersgetFullTrustAssemblies(ref int nextState, ref int exitState, ref int exitTarget,
            ListenersRoutingMatrixViewModel viewModel)
        {
            bool anySelected = viewModel.SelectedDevices.Any(); exitState = 0; return anySelected;
        }

        /// <summary>
        /// Releases the lock on syncRoot and leaves with exitState 4.
        /// </summary>
        private  static  void getIsContainerValueFixup(ref int nextState, ref int exitState, ref int exitTarget, Exception exception, ref
            object syncRoot, ref bool lockTaken, ListenersRoutingMatrixViewModel viewModel)
        {
            Monitor.Exit(syncRoot);
            exitState = 4;
        }

        /// <summary>
        /// Add accessor for ScrollToItemRequested that avoids taking a lock. It reads the current
        /// delegate, builds a combined delegate and publishes it only if the field still holds what
        /// was read.
        /// </summary>
        private  static  void ICustomDebuggerNotificationCapiNative(ref int nextState, ref int exitState, ref int exitTarget, ref
            EventHandler<RoutingTabListenerScrollToItemRequestEventArgs> observed, ref EventHandler<RoutingTabListenerScrollToItemRequestEventArgs>
            expected, ref EventHandler<RoutingTabListenerScrollToItemRequestEventArgs> combined, ListenersRoutingMatrixViewModel
            viewModel, EventHandler<RoutingTabListenerScrollToItemRequestEventArgs> handler)
        {
            EventHandler<
                RoutingTabListenerScrollToItemRequestEventArgs>
                current = viewModel.ScrollToItemRequested;
            observed = current;
            EventHandler<
                RoutingTabListenerScrollToItemRequestEventArgs>
                snapshot = observed;
            expected = snapshot;
            // Delegate.Combine returns a new delegate and leaves the existing one unchanged, so a
            // failed compare-exchange leaves nothing to undo.
            EventHandler<
                RoutingTabListenerScrollToItemRequestEventArgs>
                merged = (EventHandler<RoutingTabListenerScrollToItemRequestEventArgs>)Delegate.Combine((Delegate)expected, 
                    (Delegate)handler);
            combined = merged;
            // When the references match, ((1-1)*-1)*-1+3 = 3; when they differ, ((0-1)*-1)*-1+3 =
            // 2.
            current = Interlocked.CompareExchange(ref viewModel.ScrollToItemRequested, combined, expected);
            observed = current;
            // The compare-exchange only installs the combined handler if no other thread replaced
            // the event meanwhile. On success the next state is 3; on a lost race it is 2, which
            // retries with the freshly observed handler.
            int next = (((ReferenceEquals(observed, expected)?1:0) + -1) * -1) * -1 + 3;
            nextState = next;
        }

        /// <summary>
        /// Property-changed handler step that only finishes with exitState 0.
        /// </summary>
        private  static  void ERRORREFTOINVALIDASSEMBLYIsConsoleEnabled(ref int nextState, ref int exitState, ref int exitTarget, ref object sender, 
            PropertyChangedEventArgs args, ListenersRoutingMatrixViewModel viewModel)
        {
            exitState = 0;
        }

        /// <summary>
        /// Replaces _lastValidSelectedDevices with a new empty list of entity ids, so the next
        /// overlap check can find no match.
        /// </summary>
        private  static  void getDayOfWeeksetMonthNames(ref int nextState, ref int exitState, ref int exitTarget, ref IRoutingMatrixExpandedStates
            expandedStates, ListenersRoutingMatrixViewModel viewModel, IList<ObservableDevice> devices)
        {
            viewModel._lastValidSelectedDevices = new System.Collections.Generic.List<EntityId>();
            exitState = 0;
        }

        /// <summary>
        /// Returns the number of input clusters on the device's core device.
        /// </summary>
        private  static  int IEnumSTOREDEPLOYMENTMETADATASetThreadPrincipal(ref int nextState, ref int exitState, ref int exitTarget, ObservableDevice device)
        {
            var count = device.CoreDevice.InputClusters.Count; exitState = 0; return count;
        }
        /// <summary>
        /// Snapshots the current connected inputs into a dictionary keyed by an int taken from each
        /// item. The snapshot is held on the closure so it survives clearing the live collection.
        /// </summary>
        private  static  void JAPANESELUNISOLARASSEMBLYFLAGSSAFEREFLECTION(ref int nextState, ref int exitState, ref int exitTarget, Exception exception, 
            ref ff closure, ref object syncRoot, ref bool lockTaken, ref Dictionary<int, 
                ConnectedInputStream>.ValueCollection.Enumerator previousInputs, ref object innerSyncRoot, ref List<IStreamItem> newStreamInputs, 
            ref ObservableCollection<IStreamItem> streamInputs, ref List<IStreamItem>.Enumerator newInputsEnumerator, ref IStreamItem streamItem, 
            ListenersRoutingMatrixViewModel viewModel, IRoutingMatrixExpandedStates expandedStates)
        {
            // Cast throws InvalidCastException if any item is not a ConnectedInputStream.
            // ToDictionary throws ArgumentException if two items yield the same key. After the
            // snapshot, HasDifferentCapabilities true gives 90 and false gives 89.
            closure.currentConnectedStreamInputs= viewModel.ConnectedStreamInputs.Cast<ConnectedInputStream>().ToDictionary(
                er.arx ?? (er.arx = new Func<ConnectedInputStream, int>(
                                          er.arl.asl)));int next = (viewModel.HasDifferentCapabilities?1:0) * 1 + 89;
            nextState = next;
        }

        /// <summary>
        /// Sets anyExpanded from whether any channel group passes the cached predicate, then starts
        /// enumerating the connected inputs. The next step is 24.
        /// </summary>
        private  static  void getHoursUCOMIConnectionPointContainer(ref int nextState, ref int exitState, ref int exitTarget, Exception
            exception, ref bool anyExpanded, ref IEnumerator<IStreamItem> streamItems, ref IEnumerator<LogicalClusterGroup> channelGroups,
            ListenersRoutingMatrixViewModel viewModel, ref Nullable<HotKeyCommandArgs> args)
        {
            bool expanded = viewModel.ChannelGroups.Any(er.art ?? (er.art = new Func<LogicalClusterGroup, bool>(
                                                                  er.arl.asj)));
            anyExpanded = expanded;
            IEnumerator<IStreamItem> enumerator = viewModel.ConnectedStreamInputs.GetEnumerator();
            streamItems = enumerator;
            nextState = 24;
        }
        /// <summary>
        /// All() over the selected devices with a cached predicate. An empty selection yields true.
        /// </summary>
        private  static  bool getCurrencyDecimalDigitsUSEROBJECTFLAGS(ref int nextState, ref int exitState, ref int exitTarget, ListenersRoutingMatrixViewModel
            viewModel)
        {
            bool allMatch = viewModel.SelectedDevices.All(er.arm ?? (er.arm = new Func<ObservableDevice, bool>(
                                                            er.arl.asn)));
            exitState = 0;
            return allMatch;
        }

        /// <summary>
        /// Reacts to a new device selection in a fixed order. Capabilities and the maximum stream
        /// count are settled first; SelectedDeviceMaxStreams comes from the first device or is 0
        /// when none is selected. The previous multiselection expanded state is then applied first
        /// to the channel groups and then to the stream inputs. The bindable outputs are refreshed
        /// last.
        /// </summary>
        private  static  void ReferencedAssemblyAnyWritersSince(ref int nextState, ref int exitState, ref int exitTarget, ref IRoutingMatrixExpandedStates
            expandedStates, ListenersRoutingMatrixViewModel viewModel, IList<ObservableDevice> devices)
        {
            viewModel.HasDifferentCapabilities = viewModel.ResolveCapabilities();
            viewModel.SelectedDeviceMaxStreams = devices.FirstOrDefault()?.BindableInputAudioStreams.Count ?? 0;
            var previousExpandedState = viewModel.GetPreviousMultiselectionExpandedState();
            expandedStates = previousExpandedState;
            viewModel.UpdateChannelGroups(expandedStates);
            viewModel.UpdateStreamInputs(expandedStates);
            viewModel.UpdateBindableStreamOutputs();
            int noDevices;
            if (devices.Any()) noDevices = 0;
            else { noDevices = 1; }
            // A non-empty device list gives 185; an empty one gives 2+185 = 187.
            int next = noDevices * 2 + 185;
            nextState = next;
        }

        /// <summary>
        /// Getter step for the channel groups.
        /// </summary>
        private  static  IReadOnlyList<LogicalClusterGroup> HoursSoapAssert(ref int nextState, ref int exitState, ref int exitTarget, ListenersRoutingMatrixViewModel
            viewModel)
        {
            IReadOnlyList<LogicalClusterGroup>
                groups = viewModel._channelGroups; exitState = 0; return groups;
        }
        /// <summary>
        /// Getter step for the HasDifferentCapabilities backing field.
        /// </summary>
        private  static  bool FileDialogPermissionAttributeASSEMBLYFLAGSFRAMEWORK(ref int nextState, ref int exitState, ref int exitTarget, ListenersRoutingMatrixViewModel
            viewModel)
        {
            bool differentCapabilities = viewModel._hasDifferentCapabilities; exitState = 0; return differentCapabilities;
        }
        /// <summary>
        /// Toggle step over the channel groups. If any group was expanded, every group is
        /// collapsed; otherwise every group is expanded. Current is read before MoveNext, so the
        /// enumerator must already be positioned. Another group gives -2+35 = 33; the end of the
        /// groups gives 35.
        /// </summary>
        private  static  void GetValueOrDefaultLCIDConversionAttribute(ref int nextState, ref int exitState, ref int exitTarget, Exception exception,
            ref bool anyExpanded, ref IEnumerator<IStreamItem> streamItems, ref IEnumerator<LogicalClusterGroup> channelGroups, ListenersRoutingMatrixViewModel
            viewModel, ref Nullable<HotKeyCommandArgs> args)
        {
            channelGroups.Current.IsExpanded = !anyExpanded;
            int next = (channelGroups.MoveNext()?1:0) * -2 + 35;
            nextState = next;
        }

        /// <summary>
        /// Decides whether an output stream counts as routable for the whole selection. It is
        /// routable when no selected device matches the closure's predicate for that stream, which
        /// also holds when nothing is selected.
        /// </summary>
        private  static  bool SaturdayTrySetCanceled(ref int nextState, ref int exitState, ref int exitTarget, ref fj closure, ObservableOutputStream outputStream,
            ListenersRoutingMatrixViewModel viewModel)
        {
            ListenersRoutingMatrixViewModel.fj newClosure = new ListenersRoutingMatrixViewModel.fj();
            closure = newClosure;closure.so = outputStream;
            bool routableOnAll = !viewModel.SelectedDevices.Any(closure.atr);
            exitState = 0;
            return routableOnAll;
        }
        /// <summary>
        /// Null check on the device enumerator: present gives 132, null gives 133. The returned
        /// bool is always false here.
        /// </summary>
        private  static  bool ObjectHolderAddRange(ref int nextState, ref int exitState, ref int exitTarget, Exception exception, ref int index, 
            ref int[] counts, ref IEnumerator<ObservableDevice> devices, 
            ref bool first, ref bool second, ref bool result, ListenersRoutingMatrixViewModel viewModel)
        {
            int noEnumerator;
            if (devices != null)
                noEnumerator = 0;
            else { noEnumerator = 1; }
            int next = noEnumerator * 1 + 132;
            nextState = next;
            bool returnValue = default(bool);
            return returnValue;
        }

        /// <summary>
        /// Takes the lock and then branches on the invalidation flag read while holding it. A set
        /// flag gives 78 and a clear flag gives 77.
        /// </summary>
        private  static  void setProviderTypeNativeNational(ref int nextState, ref int exitState, ref int exitTarget, Exception exception, ref
            object syncRoot, ref bool lockTaken, ListenersRoutingMatrixViewModel viewModel)
        {
            Monitor.Enter(syncRoot, ref lockTaken);
            int next = (viewModel._invalidateStreamInputs?1:0) * 1 + 77;
            nextState = next;
        }
        /// <summary>
        /// Write step of the HasDifferentCapabilities setter. It raises changing, stores the value
        /// and raises changed, with the equality test done in a separate step.
        /// </summary>
        private  static  void CoshGetRectArray(ref int nextState, ref int exitState, ref int exitTarget, ListenersRoutingMatrixViewModel
            viewModel, bool value)
        {
            viewModel.OnPropertyChanging(__KnownINotifyPropertyChangingArgs.HasDifferentCapabilities);
            viewModel._hasDifferentCapabilities = value;
            viewModel.OnPropertyChanged(__KnownINotifyPropertyChangedArgs.HasDifferentCapabilities);
            exitState = 0;
        }

        /// <summary>
        /// Starts an async operation for the given argument in the same way as IsEventSeekOrigin.
        /// It seeds a fresh builder, the view model and args, sets the state to -1, starts the
        /// machine and returns its Task.
        /// </summary>
        private  static  Task HasEmbeddedSourceVTFILETIME(ref int nextState, ref int exitState, ref int exitTarget, ref fo
            stateMachine, ListenersRoutingMatrixViewModel viewModel, object args)
        {
            stateMachine.auo = AsyncTaskMethodBuilder.Create();
            stateMachine.aup = viewModel;
            stateMachine.args = args;
            stateMachine.aun = -1;
            stateMachine.auo.Start<fo>(ref stateMachine);
            Task task = stateMachine.auo.Task;
            exitState = 0;
            return task;
        }
        /// <summary>
        /// Leaves the toggle routine with exitState 3.
        /// </summary>
        private  static  void getLastAccessTimePercentNegativePattern(ref int nextState, ref int exitState, ref int exitTarget, Exception
            exception, ref bool anyExpanded, ref IEnumerator<IStreamItem> streamItems, ref IEnumerator<LogicalClusterGroup> channelGroups,
            ListenersRoutingMatrixViewModel viewModel, ref Nullable<HotKeyCommandArgs> args)
        {
            exitState = 3;
        }
    }
}
