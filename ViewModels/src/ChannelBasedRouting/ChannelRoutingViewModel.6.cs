/*
 * Holds the static step methods of ChannelRoutingViewModel. Each step does one small piece of a
 * larger operation and reports where control goes next through its ref parameters instead of
 * calling the next step itself. A step either writes state to choose the next step number, or
 * writes exitState to leave, sometimes together with a resumeState. Branches usually add a 0-or-1
 * test result to a base number, so one test picks between two adjacent step numbers. Values that
 * must live across steps, such as enumerators, closure objects, partial lists and async builders,
 * are passed by ref so every step reads and updates the same storage, and the view model instance
 * is passed in explicitly because every method here is static.
 */
using ViewModels.RawView.Canvases;
using ViewModels.RawView.Visualization;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Model;
using Model.Analytics;
using Model.Controller;
using ViewModels.CommonObservables;
using ViewModels.DialogsAndWindows;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.Navigation;
using ViewModels.Services.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;
using ViewModels.Utils;

namespace ViewModels.ChannelBasedRouting
{
    using System.Collections.Immutable;

    public partial class ChannelRoutingViewModel : ObservableObject, IChannelRoutingViewModel, INavigationAware, IScrollViewerAware<double>
    {
        /// <summary>
        /// Reapplies the view model's current listener channel filter and filters-open flag to a
        /// single CollapsableItem, then ends with exitState 0. The item's own UpdateFilter decides
        /// what the filter means for that item.
        /// </summary>
        private static void getTransformMetadataBStr(ref int state, ref int exitState, ref int resumeState, CollapsableItem item, ChannelRoutingViewModel viewModel)
        {
            item.UpdateFilter(viewModel.ListenerChannelFilter, viewModel.AreFiltersOpen);
            exitState = 0;
        }

        /// <summary>
        /// Chooses the next step from whether the selected talker is also among the selected
        /// listeners: contained gives 0 + 420 = 420, not contained gives 1 + 420 = 421. The
        /// returned ChannelRoutingState is only the default value, because the outcome travels
        /// through state.
        /// </summary>
        private static ChannelRoutingState setBufferHeightsetAsR(ref int state, ref int exitState, ref int resumeState, ChannelRoutingViewModel viewModel)
        {
            int number = viewModel.SelectedListeners.Contains(viewModel.SelectedTalker) ? 0 : 1;
            state = number + 420;
            ChannelRoutingState result = default;
            return result;
        }

        /// <summary>
        /// Disposes the device enumerator kept in the shared ref slot before the walk over devices
        /// leaves with exitState 2, so the enumerator is released at that exit.
        /// </summary>
        private static void GetArrayMethodTokenDeclareLocal(ref int state, ref int exitState, ref int resumeState, Exception exception, ref bool firstFlag, ref bool secondFlag, ref ItemsCacheInfo cacheInfo, ref ItemsCacheInfo previousCacheInfo, ref IEnumerator<ObservableDevice> enumerator, ref ObservableDevice device, ChannelRoutingViewModel viewModel, IList<ObservableDevice> devices)
        {
            enumerator.Dispose();
            exitState = 2;
        }

        /// <summary>
        /// Hands back whatever CollapsableItem an earlier step stored in expandedTalker, typed as
        /// IRoutingItem. Nothing is looked up here, so a null slot yields null.
        /// </summary>
        private static IRoutingItem PermissionTokenFactoryBoxed(ref int state, ref int exitState, ref int resumeState, ref qe closure, ref IList<IRoutingItem> currentTalkersExpanded, ref CollapsableItem expandedTalker, bool includeFastSwitching, ObservableCluster cluster, ChannelRoutingViewModel viewModel)
        {
            CollapsableItem result = expandedTalker;
            exitState = 0;
            return result;
        }

        /// <summary>
        /// Unconditional jump: moves the redundant-connections handling to step 712 without
        /// touching any of the shared slots.
        /// </summary>
        private static void SetNumberOfFramesAssemblyBuilderAccess(ref int state, ref int exitState, ref int resumeState, Exception exception, ref IReadOnlyCollection<ConnectionData> connections, ref int count, ref List<ConnectionData> connectionList, ref Span<ConnectionData> connectionSpan, ref int index, ref IEnumerator<ConnectionData> enumerator, ref ConnectionData connection, ref List<ConnectionData> redundantConnections, RedundantConnectionsConnectionsListChangedEventArgs args, ChannelRoutingViewModel viewModel)
        {
            state = 712;
        }

        /// <summary>
        /// Stores the channel in the shared result slot and also returns it. The slot and the
        /// return value therefore hold the same item when this step ends with exitState 0.
        /// </summary>
        private static IRoutingItem FnPtrsetQuota(ref int state, ref int exitState, ref int resumeState, ref pv closure, ref CollapsableChannel channel, ref IRoutingItem result, int expandedTalkerEntityId, ChannelRoutingViewModel viewModel)
        {
            IRoutingItem item = channel;
            result = item;
            IRoutingItem returned = result;
            exitState = 0;
            return returned;
        }

        /// <summary>
        /// Branches on the processing flag of the event: processing gives 0 + 699 = 699, not
        /// processing gives 1 + 699 = 700.
        /// </summary>
        private static void AsDayFractionGetUrlsForUri(ref int state, ref int exitState, ref int resumeState, AppProcessingChangedEventArgs args, ChannelRoutingViewModel viewModel)
        {
            int number = args.IsProcessing ? 0 : 1;
            state = number + 699;
        }

        /// <summary>
        /// One pass of a disposal loop over subscriptions. It expects the enumerator to be already
        /// positioned on an element, disposes that element, then advances. It goes to 247 while
        /// more elements remain and to 249 once MoveNext reports the end.
        /// </summary>
        private static void NotSupportedExceptionShared(ref int state, ref int exitState, ref int resumeState, Exception exception, ref List<ObservableDevice> onlineListeners, ref IEnumerable<IRoutingItem> firstItems, ref IEnumerable<IRoutingItem> secondItems, ref IEnumerator<IDisposable> subscriptions, ref IEnumerable<IRoutingItem> thirdItems, ChannelRoutingViewModel viewModel)
        {
            subscriptions.Current.Dispose();
            state = subscriptions.MoveNext() ? 247 : 249;
        }

        /// <summary>
        /// Starts iterating only the MultideviceCollapsableStream entries of items. OfType skips
        /// every other kind of routing item, so a collection without such streams gives an
        /// enumerator that ends at once. The enumerator is kept in the streams slot for later
        /// steps, and control goes to 316.
        /// </summary>
        private static void setUseSaltIncludeInstalled(ref int state, ref int exitState, ref int resumeState, Exception exception, ref IEnumerator<MultideviceCollapsableStream> streams, ref MultideviceCollapsableStream stream, ref List<ConnectionData> connections, ObservableCollection<IRoutingItem> items, Dictionary<int, List<ConnectionData>> connectionsById)
        {
            IEnumerator<MultideviceCollapsableStream> enumerator = items.OfType<MultideviceCollapsableStream>().GetEnumerator();
            streams = enumerator;
            state = 316;
        }

        /// <summary>
        /// Publishes the gathered online listeners as the view model's current listeners. The field
        /// receives the list reference itself, so it shares that list object with the
        /// onlineListeners slot.
        /// </summary>
        private static void CommonSecurityDescriptorTokenBasedSetEnumerator(ref int state, ref int exitState, ref int resumeState, Exception exception, ref List<ObservableDevice> onlineListeners, ref IEnumerable<IRoutingItem> firstItems, ref IEnumerable<IRoutingItem> secondItems, ref IEnumerator<IDisposable> subscriptions, ref IEnumerable<IRoutingItem> thirdItems, ChannelRoutingViewModel viewModel)
        {
            viewModel._currentListeners = onlineListeners;
            exitState = 0;
        }

        /// <summary>
        /// Returns a fixed routing state, MainViewSelectedMultitalkerCbrStreams, with exitState 0,
        /// whatever else the view model holds.
        /// </summary>
        private static ChannelRoutingState UnmanagedMemoryStreamEnumAssembliesFlags(ref int state, ref int exitState, ref int resumeState, ChannelRoutingViewModel viewModel)
        {
            ChannelRoutingState result = ChannelRoutingState.MainViewSelectedMultitalkerCbrStreams;
            exitState = 0;
            return result;
        }

        /// <summary>
        /// Invalidates the talker-side channels and streams first and the listener side second,
        /// then ends. Both calls always run, in that order.
        /// </summary>
        private static void LUIDANDATTRIBUTESEntryPointEntry(ref int state, ref int exitState, ref int resumeState, ChannelRoutingViewModel viewModel)
        {
            viewModel.InvalidateTalkerChannelsAndStreams();
            viewModel.InvalidateListenerChannelsAndStreams();
            exitState = 0;
        }

        /// <summary>
        /// Leaves with exitState 2 and records 115 as the resume step for the collection walk.
        /// </summary>
        private static void CommonApplicationDatagetDomainPolicy(ref int state, ref int exitState, ref int resumeState, Exception exception, ref NavigliObservableCollection<IRoutingItem> collection, ref IEnumerator<IRoutingItem> enumerator, ref IRoutingItem item, ref NavigliObservableCollection<IRoutingItem> source, ChannelRoutingViewModel viewModel, ref HotKeyCommandArgs? args)
        {
            exitState = 2;
            resumeState = 115;
        }

        /// <summary>
        /// Leaves the connection walk with exitState 4 and records 335 as the resume step.
        /// </summary>
        private static void SmuggledMethodReturnMessageenableWorkerTracking(ref int state, ref int exitState, ref int resumeState, Exception exception, ref IReadOnlyCollection<MapChannelConnection> firstConnections, ref IReadOnlyCollection<MapChannelConnection> secondConnections, ref IEnumerator<MapChannelConnection> enumerator, ref MultilistenerCollapsableStream stream, ref MapChannelConnection connection, ref MultilistenerCollapsableStream currentStream, ChannelRoutingViewModel viewModel, IEnumerable<MapChannelConnection> connections)
        {
            exitState = 4;
            resumeState = 335;
        }

        /// <summary>
        /// Leaves with exitState 3 and records 253 as the resume step for the subscription
        /// handling.
        /// </summary>
        private static void IDispatchgetIsOptional(ref int state, ref int exitState, ref int resumeState, Exception exception, ref List<ObservableDevice> onlineListeners, ref IEnumerable<IRoutingItem> firstItems, ref IEnumerable<IRoutingItem> secondItems, ref IEnumerator<IDisposable> subscriptions, ref IEnumerable<IRoutingItem> thirdItems, ChannelRoutingViewModel viewModel)
        {
            exitState = 3;
            resumeState = 253;
        }

        /// <summary>
        /// Sets hasActiveStream to whether any MultideviceCluster child of the channel satisfies
        /// the predicate held in the closure. Any stops at the first match and gives false for an
        /// empty ChildItems. Control goes to 57, and the returned bool is only the default false
        /// because the answer lives in hasActiveStream.
        /// </summary>
        private static bool CRMkeysFaultGetDefaultValue(ref int state, ref int exitState, ref int resumeState, ref pi closure, ref CollapsableChannel channel, ref MultideviceCluster cluster, ref MultideviceCollapsableStream stream, ref MultideviceStreamChannel streamChannel, ref MultideviceStreamStatusItem statusItem, ref bool hasActiveStream, ref DefaultInterpolatedStringHandler handler, string text, object value)
        {
            bool any = channel.ChildItems.Any(new Func<MultideviceCluster, bool>(closure.dmg));
            hasActiveStream = any;
            state = 57;
            bool result = default;
            return result;
        }

        /// <summary>
        /// Navigation branch on ShowStreams: true goes to 38 and false goes to 35. These two
        /// targets are not adjacent, unlike most branches here.
        /// </summary>
        private static void BinaryMethodCallMessageFromDays(ref int state, ref int exitState, ref int resumeState, ref ApplicationPlace applicationPlace, ref uint? parameter, ref bool handled, NavigationRequestedEventArgs args, ChannelRoutingViewModel viewModel)
        {
            state = viewModel.ShowStreams ? 38 : 35;
        }

        /// <summary>
        /// Returns the _state backing field directly, so no property getter logic runs on this
        /// read.
        /// </summary>
        private static ChannelRoutingState InternalParseStateESetProfileRoot(ref int state, ref int exitState, ref int resumeState, ChannelRoutingViewModel viewModel)
        {
            ChannelRoutingState result = viewModel._state;
            exitState = 0;
            return result;
        }

        /// <summary>
        /// Ends the lookup with exitState 0 and a null result, leaving the channel and result slots
        /// unchanged.
        /// </summary>
        private static IRoutingItem OSDescriptionsetMonthGenitiveNames(ref int state, ref int exitState, ref int resumeState, ref pv closure, ref CollapsableChannel channel, ref IRoutingItem result, int expandedTalkerEntityId, ChannelRoutingViewModel viewModel)
        {
            exitState = 0;
            return null;
        }

        /// <summary>
        /// Passes the view model's dan method as an Action to the dispatcher service's
        /// EnqueueOnUiThread, then ends with exitState 0.
        /// </summary>
        private static void getExportableDeploymentProviderCodebase(ref int state, ref int exitState, ref int resumeState, ChannelRoutingViewModel viewModel)
        {
            viewModel._dispatcherService.EnqueueOnUiThread(new Action(viewModel.dan));
            exitState = 0;
        }

        /// <summary>
        /// Starts an async operation for a dropped item. It creates a fresh AsyncTaskMethodBuilder
        /// and fills the qp struct with the builder, the view model and the dropped item, setting
        /// dpt to -1. These must be in place before Start, because Start begins running the async
        /// body on the current thread at once. The builder's Task is returned as soon as the body
        /// first yields or finishes.
        /// </summary>
        private static Task GCHandleGenericEqualityComparer(ref int state, ref int exitState, ref int resumeState, ref qp stateMachine, ChannelRoutingViewModel viewModel, object droppedItem)
        {
            stateMachine.dpu = AsyncTaskMethodBuilder.Create();
            stateMachine.dpv = viewModel;
            stateMachine.droppedItem = droppedItem;
            stateMachine.dpt = -1;
            stateMachine.dpu.Start(ref stateMachine);
            Task task = stateMachine.dpu.Task;
            exitState = 0;
            return task;
        }

        /// <summary>
        /// Ends with exitState 0 without reading the analytics input, connection type, action type
        /// or operation result passed to it.
        /// </summary>
        private static void DecoderFallbackTraceOperationCompletion(ref int state, ref int exitState, ref int resumeState, ref ChannelOverviewInputEventAnalyticsData input, ref ChannelBasedRoutingConnectionType channelBasedRoutingConnectionType, ChannelOverviewInputActionType actionType, ChannelRoutingViewModel viewModel, ChannelOperationResult res)
        {
            exitState = 0;
        }

        /// <summary>
        /// Reports a ListenerMultiviewFilter change to the analytics service. Only the filter type
        /// is sent, not the filter text.
        /// </summary>
        private static void GetPropertiesForNewContextsetUI(ref int state, ref int exitState, ref int resumeState, ChannelRoutingViewModel viewModel, string filter)
        {
            viewModel._analyticsService.ReportCBRFilterChanged(CbrFilterType.ListenerMultiviewFilter);
            exitState = 0;
        }

        /// <summary>
        /// Leaves the collection handling with exitState 4 and sets no resume step.
        /// </summary>
        private static void HasKeygetActor(ref int state, ref int exitState, ref int resumeState, Exception exception, ref NavigliObservableCollection<IRoutingItem> collection, ref IEnumerator<IRoutingItem> enumerator, ref IRoutingItem item, ref NavigliObservableCollection<IRoutingItem> source, ChannelRoutingViewModel viewModel, ref HotKeyCommandArgs? args)
        {
            exitState = 4;
        }

        /// <summary>
        /// Leaves with exitState 2 and records 139 as the resume step for the collection walk.
        /// </summary>
        private static void FindNameReturnXmlElementName(ref int state, ref int exitState, ref int resumeState, Exception exception, ref NavigliObservableCollection<IRoutingItem> collection, ref IEnumerator<IRoutingItem> enumerator, ref IRoutingItem item, ref NavigliObservableCollection<IRoutingItem> source, ChannelRoutingViewModel viewModel, ref HotKeyCommandArgs? args)
        {
            exitState = 2;
            resumeState = 139;
        }

        /// <summary>
        /// Copies the event's processing flag into the view model through the IsProcessing
        /// property, not through a backing field, so any setter logic runs.
        /// </summary>
        private static void GetGlobalVariablesInitializeSharedContext(ref int state, ref int exitState, ref int resumeState, AppProcessingChangedEventArgs args, ChannelRoutingViewModel viewModel)
        {
            viewModel.IsProcessing = args.IsProcessing;
            exitState = 0;
        }

        /// <summary>
        /// Same async start sequence as the dropped-item case, but it carries a routing item in the
        /// qr struct. Builder, view model and item are set, dqj is set to -1, then Start runs the
        /// body until it first yields, and the builder's Task is returned.
        /// </summary>
        private static Task CanBeCanceledopInequality(ref int state, ref int exitState, ref int resumeState, ref qr stateMachine, ChannelRoutingViewModel viewModel, IRoutingItem routingItem)
        {
            stateMachine.dqk = AsyncTaskMethodBuilder.Create();
            stateMachine.dql = viewModel;
            stateMachine.routingItem = routingItem;
            stateMachine.dqj = -1;
            stateMachine.dqk.Start(ref stateMachine);
            Task task = stateMachine.dqk.Task;
            exitState = 0;
            return task;
        }

        /// <summary>
        /// Leaves the listener-change handling with exitState 3 and records 582 as the resume step.
        /// </summary>
        private static void ShouldOverrideFieldNameGetLastWriteTime(ref int state, ref int exitState, ref int resumeState, Exception exception, ref IEnumerator<ObservableDevice> devices, ref IEnumerator<ObservableInputStream> inputStreams, ChannelRoutingViewModel viewModel, List<ObservableDevice> oldListeners, List<ObservableDevice> newListeners)
        {
            exitState = 3;
            resumeState = 582;
        }

        /// <summary>
        /// After the talker change has been processed, recomputes whether the selected device is
        /// locked, then ends with exitState 0.
        /// </summary>
        private static void HoursEndGetRequestStream(ref int state, ref int exitState, ref int resumeState, Exception exception, ref IEnumerator<ObservableOutputStream> outputStreams, ChannelRoutingViewModel viewModel, ObservableDevice oldTalker, ObservableDevice newTalker)
        {
            viewModel.UpdateIsSelectedDeviceLocked();
            exitState = 0;
        }

        /// <summary>
        /// Returns the raw visibility flag of the teaching tip for the CBR streams talker channel,
        /// read straight from its field.
        /// </summary>
        private static bool FilterAttributeGetRect(ref int state, ref int exitState, ref int resumeState, ChannelRoutingViewModel viewModel)
        {
            bool result = viewModel._teachingTipCbrStreamsTalkerChannelIsVisible;
            exitState = 0;
            return result;
        }

        /// <summary>
        /// Runs the view model's collapse/expand logic on the source collection held in the shared
        /// slot, then ends.
        /// </summary>
        private static void CTSMath(ref int state, ref int exitState, ref int resumeState, Exception exception, ref NavigliObservableCollection<IRoutingItem> collection, ref IEnumerator<IRoutingItem> enumerator, ref IRoutingItem item, ref NavigliObservableCollection<IRoutingItem> source, ChannelRoutingViewModel viewModel, ref HotKeyCommandArgs? args)
        {
            viewModel.CollapseExpandCollection(source);
            exitState = 0;
        }

        /// <summary>
        /// Tests whether the new listener list is the one already stored.
        /// EqualityComparer&lt;List&lt;T&gt;&gt;.Default uses reference equality because
        /// List&lt;T&gt; does not override Equals. The same list object gives 1 + 480 = 481, and a
        /// different list with identical contents still gives 480.
        /// </summary>
        private static void ContextStaticAttributeIAssemblyRequestEntry(ref int state, ref int exitState, ref int resumeState, ref List<ObservableDevice> oldListeners, ChannelRoutingViewModel viewModel, List<ObservableDevice> newListeners)
        {
            int num = EqualityComparer<List<ObservableDevice>>.Default.Equals(viewModel._selectedListeners, newListeners) ? 1 : 0;
            state = num + 480;
        }

        /// <summary>
        /// One pass of a copy loop. It takes the enumerator's current item, keeps it in the item
        /// slot and adds it to the target collection. It goes to 117 while MoveNext finds more
        /// items and to 119 once the source is exhausted, so it expects the enumerator to be
        /// already positioned.
        /// </summary>
        private static void EncryptValuegetWrite(ref int state, ref int exitState, ref int resumeState, Exception exception, ref NavigliObservableCollection<IRoutingItem> collection, ref IEnumerator<IRoutingItem> enumerator, ref IRoutingItem item, ref NavigliObservableCollection<IRoutingItem> source, ChannelRoutingViewModel viewModel, ref HotKeyCommandArgs? args)
        {
            IRoutingItem current = enumerator.Current;
            item = current;
            collection.Add(item);
            state = enumerator.MoveNext() ? 117 : 119;
        }

        /// <summary>
        /// Starts an async operation that needs only the view model. The qo struct gets a new
        /// builder, the view model and dpm set to -1 before Start, and the Task comes from that
        /// same builder.
        /// </summary>
        private static Task SetGroupArrayTypeMismatchException(ref int state, ref int exitState, ref int resumeState, ref qo stateMachine, ChannelRoutingViewModel viewModel)
        {
            stateMachine.dpn = AsyncTaskMethodBuilder.Create();
            stateMachine.dpo = viewModel;
            stateMachine.dpm = -1;
            stateMachine.dpn.Start(ref stateMachine);
            Task task = stateMachine.dpn.Task;
            exitState = 0;
            return task;
        }

        /// <summary>
        /// Runs the collapse/expand logic on the talker streams collection, then ends with
        /// exitState 0.
        /// </summary>
        private static void getThrowExceptionIfDisposedCancellationTokenSourceEventLogClassic(ref int state, ref int exitState, ref int resumeState, ChannelRoutingViewModel viewModel)
        {
            viewModel.CollapseExpandCollection(viewModel.TalkerStreams);
            exitState = 0;
        }

        /// <summary>
        /// Tests whether the routing item held in the closure is a MultilistenerCluster. The as
        /// cast yields null for null or any other type, and the result is kept as droppedListener.
        /// Null gives 0 * 3 + 191 = 191, while a cluster gives 1 * 3 + 191 = 194. The returned bool
        /// is only the default.
        /// </summary>
        private static bool GetComponentPayloadPathgetMaxStackSize(ref int state, ref int exitState, ref int resumeState, ref pn closure, ref MultilistenerCollapsableStream multilistenerCollapsableStream, ref MultilistenerCollapsableChannel droppedCollapsableListener, ref MultilistenerCluster droppedListener, ref bool isDropable, IRoutingItem item, ChannelRoutingViewModel viewModel)
        {
            MultilistenerCluster multilistenerCluster = closure.routingItem as MultilistenerCluster;
            droppedListener = multilistenerCluster;
            int number = droppedListener == null ? 0 : 1;
            state = number * 3 + 191;
            bool result = default;
            return result;
        }

        /// <summary>
        /// Unconditional jump to step 257 for the subscription handling of a single device.
        /// </summary>
        private static void getIgnoreCaseThreadTransferReceiveObj(ref int state, ref int exitState, ref int resumeState, Exception exception, ref ObservableDevice device, ref IEnumerable<IRoutingItem> firstItems, ref IEnumerable<IRoutingItem> secondItems, ref IEnumerator<IDisposable> subscriptions, ChannelRoutingViewModel viewModel)
        {
            state = 257;
        }

        /// <summary>
        /// Builds the talker list from the selected typed talker clusters. OfType keeps only the
        /// MultitalkerCluster entries, OrderBy sorts them by an int key, and
        /// ToList&lt;IRoutingItem&gt; widens the element type. OrderBy is stable, so clusters with
        /// equal keys keep their original order. The key-selector delegate is created on first use
        /// and reused through ??=. The list goes into the talkers slot and control moves to 456,
        /// while the returned list is only the default.
        /// </summary>
        private static List<IRoutingItem> LocalizedResourcesGenericTypeParameters(ref int state, ref int exitState, ref int resumeState, ref List<IRoutingItem> talkers, IRoutingItem item, ChannelRoutingViewModel viewModel)
        {
            List<IRoutingItem> sorted = viewModel.SelectedTypedTalkerClusters
                .OfType<MultitalkerCluster>()
                .OrderBy(ph.dil ??= new Func<MultitalkerCluster, int>(ph.dfd.dkz))
                .ToList<IRoutingItem>();
            talkers = sorted;
            state = 456;
            List<IRoutingItem> result = default;
            return result;
        }

        /// <summary>
        /// Opens a dialog through the dialog service, using a builder delegate that is created once
        /// and cached via ??=, with null as the second argument. The Task&lt;object&gt; is returned
        /// without being awaited, so its result only becomes available when the dialog completes.
        /// </summary>
        private static Task<object> CopyToEntryPoint(ref int state, ref int exitState, ref int resumeState, ChannelRoutingViewModel viewModel)
        {
            Task<object> dialogTask = viewModel._navigliDialogService.ShowDialog(ph.dij ??= new Func<INavigliDialogBuilder, INavigliDialogViewModel>(ph.dfd.djr), null);
            exitState = 0;
            return dialogTask;
        }

        /// <summary>
        /// Marks the item as not droppable in the shared isDropable slot and returns that same
        /// false, ending the drop check.
        /// </summary>
        private static bool GetDirectoriesXmlTypeName(ref int state, ref int exitState, ref int resumeState, ref pn closure, ref MultilistenerCollapsableStream multilistenerCollapsableStream, ref MultilistenerCollapsableChannel droppedCollapsableListener, ref MultilistenerCluster droppedListener, ref bool isDropable, IRoutingItem item, ChannelRoutingViewModel viewModel)
        {
            isDropable = false;
            bool result = isDropable;
            exitState = 0;
            return result;
        }

        /// <summary>
        /// Ends with exitState 0 and leaves the item untouched.
        /// </summary>
        private static void setReflectionEmitHexBinary(ref int state, ref int exitState, ref int resumeState, ChannelRoutingViewModel viewModel, IRoutingItem item)
        {
            exitState = 0;
        }

        /// <summary>
        /// Begins walking the listener streams. The enumerator goes into the shared slot so the
        /// loop steps that follow can read and advance it, and control moves to 132.
        /// </summary>
        private static void MVIDHS(ref int state, ref int exitState, ref int resumeState, Exception exception, ref NavigliObservableCollection<IRoutingItem> collection, ref IEnumerator<IRoutingItem> enumerator, ref IRoutingItem item, ref NavigliObservableCollection<IRoutingItem> source, ChannelRoutingViewModel viewModel, ref HotKeyCommandArgs? args)
        {
            IEnumerator<IRoutingItem> listenerStreams = viewModel.ListenerStreams.GetEnumerator();
            enumerator = listenerStreams;
            state = 132;
        }

        /// <summary>
        /// Adds a scroll-to-item handler to the czg delegate field without a lock. It reads the
        /// current delegate, combines it with the new handler, and swaps the result in only if the
        /// field still holds what was read. If another thread changed the field in between, latest
        /// differs from expected and step 8 repeats the attempt; a successful swap goes to 9. When
        /// the field starts as null, Delegate.Combine returns the new handler alone.
        /// </summary>
        private static void getClipboardDangerousRelease(ref int state, ref int exitState, ref int resumeState, ref EventHandler<ChannelRoutingScrollToItemRequestEventArgs> latest, ref EventHandler<ChannelRoutingScrollToItemRequestEventArgs> expected, ref EventHandler<ChannelRoutingScrollToItemRequestEventArgs> combined, ChannelRoutingViewModel viewModel, EventHandler<ChannelRoutingScrollToItemRequestEventArgs> scrollToItemRequest)
        {
            latest = viewModel.czg;
            expected = latest;
            combined = (EventHandler<ChannelRoutingScrollToItemRequestEventArgs>)Delegate.Combine(expected, scrollToItemRequest);
            latest = Interlocked.CompareExchange(ref viewModel.czg, combined, expected);
            state = ReferenceEquals(latest, expected) ? 9 : 8;
        }

        /// <summary>
        /// Finishes the handler addition with exitState 0 after the compare-exchange has succeeded.
        /// </summary>
        private static void ArchitectureEnumFields(ref int state, ref int exitState, ref int resumeState, ref EventHandler<ChannelRoutingScrollToItemRequestEventArgs> latest, ref EventHandler<ChannelRoutingScrollToItemRequestEventArgs> expected, ref EventHandler<ChannelRoutingScrollToItemRequestEventArgs> combined, ChannelRoutingViewModel viewModel, EventHandler<ChannelRoutingScrollToItemRequestEventArgs> scrollToItemRequest)
        {
            exitState = 0;
        }

        /// <summary>
        /// Leaves the online-listener handling with exitState 4 and sets no resume step.
        /// </summary>
        private static void capacityremoveDesignerNamespaceResolve(ref int state, ref int exitState, ref int resumeState, Exception exception, ref List<ObservableDevice> onlineListeners, ref IEnumerable<IRoutingItem> firstItems, ref IEnumerable<IRoutingItem> secondItems, ref IEnumerator<IDisposable> subscriptions, ref IEnumerable<IRoutingItem> thirdItems, ChannelRoutingViewModel viewModel)
        {
            exitState = 4;
        }

        /// <summary>
        /// Begins the handling of a dropped connection. It allocates a fresh qg object holding the
        /// dropped ConnectionData and reads the talker's EntityId. It also takes the selected
        /// talker's EntityId, or null when no talker is selected. A selected talker goes to 723 and
        /// no selection goes to 722, and the returned bool is only the default.
        /// </summary>
        private static bool getHashDeserialize(ref int state, ref int exitState, ref int resumeState, ref qg closure, ref EntityId talkerId, ref EntityId? noTalkerId, ref EntityId? selectedTalkerId, ConnectionData dropped, ChannelRoutingViewModel viewModel)
        {
            closure = new qg();
            closure.c = dropped;
            talkerId = closure.c.Talker.EntityId;
            ObservableDevice selectedTalker = viewModel.SelectedTalker;
            EntityId? right;
            if (selectedTalker == null)
            {
                noTalkerId = default;
                right = noTalkerId;
            }
            else
            {
                right = selectedTalker.EntityId;
            }
            selectedTalkerId = right;
            state = (selectedTalkerId.HasValue ? 1 : 0) + 722;
            bool result = default;
            return result;
        }

        /// <summary>
        /// Lazily creates the command that collapses and expands listener streams. The first
        /// request builds a RelayCommand bound to CollapseExpandListenersStreams and stores it in
        /// the field, and later requests return that same instance.
        /// </summary>
        private static IRelayCommand ImpersonateStrongNameSignatureSize(ref int state, ref int exitState, ref int resumeState, ref RelayCommand createdCommand, ChannelRoutingViewModel viewModel)
        {
            RelayCommand command = viewModel.collapseExpandListenersStreamsCommand;
            if (command == null)
            {
                RelayCommand newCommand = new RelayCommand(viewModel.CollapseExpandListenersStreams);
                createdCommand = newCommand;
                viewModel.collapseExpandListenersStreamsCommand = newCommand;
                command = createdCommand;
            }
            exitState = 0;
            return command;
        }

        /// <summary>
        /// Type branch on the item: a MultitalkerCollapsableChannel goes to 459 and any other item,
        /// null included, goes to 460.
        /// </summary>
        private static void CannotUnloadAppDomainExceptionRfcName(ref int state, ref int exitState, ref int resumeState, ref int count, ref Span<object> firstArgs, ref Span<object> secondArgs, ref Span<object> thirdArgs, IRoutingItem item, ChannelRoutingViewModel viewModel)
        {
            int number = item is MultitalkerCollapsableChannel ? 0 : 1;
            state = number + 459;
        }

        /// <summary>
        /// Ends the property-change handling with exitState 0 without reading the sender or the
        /// event arguments.
        /// </summary>
        private static void IsInterfaceWrappedObject(ref int state, ref int exitState, ref int resumeState, ref object sender, PropertyChangedEventArgs e, ChannelRoutingViewModel viewModel)
        {
            exitState = 0;
        }

        /// <summary>
        /// Recomputes the routing state from the current view model data and keeps it in lastState.
        /// If it matches the exposed State, control goes to 291; if it differs, control goes to
        /// 292.
        /// </summary>
        private static void grfStateBitsDXDS(ref int state, ref int exitState, ref int resumeState, ref ChannelRoutingState lastState, ChannelRoutingViewModel viewModel)
        {
            ChannelRoutingState channelRoutingState = viewModel.ResolveChannelRoutingState();
            lastState = channelRoutingState;
            state = lastState == viewModel.State ? 291 : 292;
        }

        /// <summary>
        /// Ends with exitState 0; the isProcessing argument is not read in this step.
        /// </summary>
        private static void MatchServicingWriter(ref int state, ref int exitState, ref int resumeState, ChannelRoutingViewModel viewModel, bool isProcessing)
        {
            exitState = 0;
        }

        /// <summary>
        /// Unconditional jump to step 248 within the online-listener handling.
        /// </summary>
        private static void UnsafePackOptionalCalendars(ref int state, ref int exitState, ref int resumeState, Exception exception, ref List<ObservableDevice> onlineListeners, ref IEnumerable<IRoutingItem> firstItems, ref IEnumerable<IRoutingItem> secondItems, ref IEnumerator<IDisposable> subscriptions, ref IEnumerable<IRoutingItem> thirdItems, ChannelRoutingViewModel viewModel)
        {
            state = 248;
        }

        /// <summary>
        /// Disposes the collection enumerator before leaving with exitState 4, so it is released at
        /// that exit.
        /// </summary>
        private static void CMSSECTIONIDEVENTSECTIONHResultExceptionMarshaler(ref int state, ref int exitState, ref int resumeState, Exception exception, ref NavigliObservableCollection<IRoutingItem> collection, ref IEnumerator<IRoutingItem> enumerator, ref IRoutingItem item, ref NavigliObservableCollection<IRoutingItem> source, ChannelRoutingViewModel viewModel, ref HotKeyCommandArgs? args)
        {
            enumerator.Dispose();
            exitState = 4;
        }

        /// <summary>
        /// Advances the input-stream enumerator: an available element goes to 587 and the end of
        /// the sequence goes to 589.
        /// </summary>
        private static void IMuiResourceMapEntryLabel(ref int state, ref int exitState, ref int resumeState, Exception exception, ref IEnumerator<ObservableDevice> devices, ref IEnumerator<ObservableInputStream> inputStreams, ChannelRoutingViewModel viewModel, List<ObservableDevice> oldListeners, List<ObservableDevice> newListeners)
        {
            state = inputStreams.MoveNext() ? 587 : 589;
        }

        /// <summary>
        /// Begins walking the listener channels, keeping the enumerator in the shared slot, and
        /// moves to 149.
        /// </summary>
        private static void getEmbeddedStackGuard(ref int state, ref int exitState, ref int resumeState, Exception exception, ref NavigliObservableCollection<IRoutingItem> collection, ref IEnumerator<IRoutingItem> enumerator, ref IRoutingItem item, ref NavigliObservableCollection<IRoutingItem> source, ChannelRoutingViewModel viewModel, ref HotKeyCommandArgs? args)
        {
            IEnumerator<IRoutingItem> listenerChannels = viewModel.ListenerChannels.GetEnumerator();
            enumerator = listenerChannels;
            state = 149;
        }

        /// <summary>
        /// Leaves the listener-change handling with exitState 3 and records 577 as the resume step.
        /// </summary>
        private static void getTryOffsetTokenLogonSid(ref int state, ref int exitState, ref int resumeState, Exception exception, ref IEnumerator<ObservableDevice> devices, ref IEnumerator<ObservableInputStream> inputStreams, ChannelRoutingViewModel viewModel, List<ObservableDevice> oldListeners, List<ObservableDevice> newListeners)
        {
            exitState = 3;
            resumeState = 577;
        }

        /// <summary>
        /// Returns false with exitState 0 without examining the device list.
        /// </summary>
        private static bool setSecurityZonegetStructuralEqualityComparer(ref int state, ref int exitState, ref int resumeState, IList<ObservableDevice> devices)
        {
            bool result = false;
            exitState = 0;
            return result;
        }

        /// <summary>
        /// Checks whether the listener is still among the listener channels. Present goes to 646
        /// and absent goes to 647, with Contains using the collection's own equality.
        /// </summary>
        private static void DelegateVerifySignature(ref int state, ref int exitState, ref int resumeState, Exception exception, ref IRoutingItem parentTalker, ref ChannelOperationResult res, ref bool handled, ref IEnumerator<IRoutingItem> enumerator, ref IRoutingItem listener, ref qh firstClosure, ref qi secondClosure, ref qj thirdClosure, ref qk fourthClosure, ref ql fifthClosure, ref HashSet<IRoutingItem> visitedItems, ref IRoutingItem currentItem, IRoutingItem item, ChannelRoutingViewModel viewModel)
        {
            int number = viewModel.ListenerChannels.Contains(listener) ? 0 : 1;
            state = number + 646;
        }

        /// <summary>
        /// One pass of the disposal loop for a single device's subscriptions. It disposes the
        /// current element, then goes to 256 while more remain and to 258 when done. The enumerator
        /// must already be positioned on an element.
        /// </summary>
        private static void GlobalSwitchActivatorCache(ref int state, ref int exitState, ref int resumeState, Exception exception, ref ObservableDevice device, ref IEnumerable<IRoutingItem> firstItems, ref IEnumerable<IRoutingItem> secondItems, ref IEnumerator<IDisposable> subscriptions, ChannelRoutingViewModel viewModel)
        {
            subscriptions.Current.Dispose();
            state = subscriptions.MoveNext() ? 256 : 258;
        }

        /// <summary>
        /// Tests whether the listener channel filter text actually changed. String equality is
        /// ordinal and case-sensitive, and two nulls count as equal. For example, "abc" against
        /// "ABC" differs and gives 496, while an unchanged value gives 497.
        /// </summary>
        private static void CreateFromBinaryFormHexadecimal(ref int state, ref int exitState, ref int resumeState, ChannelRoutingViewModel viewModel, string filter)
        {
            int num = EqualityComparer<string>.Default.Equals(viewModel._listenerChannelFilter, filter) ? 1 : 0;
            state = num + 496;
        }

        /// <summary>
        /// Ends the redundant-connections handling with exitState 0, leaving the connection slots
        /// as they are.
        /// </summary>
        private static void WarningFilterLevel(ref int state, ref int exitState, ref int resumeState, Exception exception, ref IReadOnlyCollection<ConnectionData> connections, ref int count, ref List<ConnectionData> connectionList, ref Span<ConnectionData> connectionSpan, ref int index, ref IEnumerator<ConnectionData> enumerator, ref ConnectionData connection, ref List<ConnectionData> redundantConnections, RedundantConnectionsConnectionsListChangedEventArgs args, ChannelRoutingViewModel viewModel)
        {
            exitState = 0;
        }

        /// <summary>
        /// Returns the _selectedTalker field directly, which is null when no talker is selected.
        /// </summary>
        private static ObservableDevice NamespaceDefaultFilter(ref int state, ref int exitState, ref int resumeState, ChannelRoutingViewModel viewModel)
        {
            ObservableDevice result = viewModel._selectedTalker;
            exitState = 0;
            return result;
        }

        /// <summary>
        /// Returns whether the connect attempt produced at least one valid pair, boxed as an
        /// object. An empty ValidPairs gives false.
        /// </summary>
        private static object GetMachineStoreForDomainRevisionVersion(ref int state, ref int exitState, ref int resumeState, ref IRoutingItem parentTalker, ref IRoutingItem parentListener, ref ChannelOperationResult connectResult, object talkerItem, object listenerItem, ChannelRoutingViewModel viewModel)
        {
            object result = connectResult.ValidPairs.Any();
            exitState = 0;
            return result;
        }

        /// <summary>
        /// Tests whether the dragging count already equals the new value: equal gives 1 + 548 = 549
        /// and different gives 548.
        /// </summary>
        private static void LazyInternalExceptionHolderGetField(ref int state, ref int exitState, ref int resumeState, ChannelRoutingViewModel viewModel, int value)
        {
            int num = EqualityComparer<int>.Default.Equals(viewModel._draggingCount, value) ? 1 : 0;
            state = num + 548;
        }
    }
}
