/*
 * Holds single-step routines for ChannelRoutingViewModel. Each static method receives the view
 * model plus a set of by-reference locals, does one small piece of work, and then reports how to
 * go on by writing a step number into next or a code into exit. The work covers property writes
 * with change notifications, drag-over drop-validity marking, device and connection comparisons,
 * and enumerator setup, reading and disposal. Methods that belong to one multi-step job share data
 * only through matching ref parameters, so an enumerator created in one method is advanced or
 * disposed by another that receives the same ref. Each branching method turns a 0/1 flag into one
 * of two step numbers as flag times a stride plus a base.
 */
using ViewModels.RawView.Canvases;
using ViewModels.RawView.Visualization;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Communication;
using Model;
using Model.Utils;
using NLog;
using ViewModels.CommonObservables;
using ViewModels.Navigation;
using ViewModels.Services.Interfaces;
using ViewModels.Utils;

namespace ViewModels.ChannelBasedRouting
{
    public partial class ChannelRoutingViewModel : ObservableObject, IChannelRoutingViewModel, INavigationAware,
        IScrollViewerAware<double>
    {
        /// <summary>
        /// Ends the device-cache loop without touching any of its locals. It reports exit code 4
        /// and stores 388 in resume.
        /// </summary>
        private static void FinishDeviceCacheLoop(ref int next, ref int exit, ref int resume, Exception exception,
            ref bool isFirst, ref bool hasCache, ref ItemsCacheInfo cacheInfo, ref ItemsCacheInfo previousCacheInfo,
            ref IEnumerator<ObservableDevice> deviceEnumerator, ref ObservableDevice device,
            ChannelRoutingViewModel viewModel, IList<ObservableDevice> devices)
        {
            exit = 4;
            resume = 388;
        }

        /// <summary>
        /// Starts walking the redundant-connection set. The enumerator is handed out through the
        /// enumerator ref so later steps can advance and read it, and work continues at step 710.
        /// If connections is null, the GetEnumerator call throws a NullReferenceException before
        /// any ref is written.
        /// </summary>
        private static void BeginRedundantConnectionsEnumeration(ref int next, ref int exit, ref int resume,
            Exception exception, ref IReadOnlyCollection<ConnectionData> connections,
            ref int count, ref List<ConnectionData> list, ref System.Span<ConnectionData> span, ref int index,
            ref IEnumerator<ConnectionData> enumerator, ref ConnectionData connection,
            ref List<ConnectionData> selected,
            RedundantConnectionsConnectionsListChangedEventArgs args, ChannelRoutingViewModel viewModel)
        {
            var connectionEnumerator = connections.GetEnumerator();
            enumerator = connectionEnumerator;
            next = 710;
        }

        /// <summary>
        /// Only writes exit code 0; none of the handler's locals are changed.
        /// </summary>
        private static void CompletePropertyChangedHandler(ref int next, ref int exit, ref int resume,
            ref object? state, ChannelRoutingViewModel viewModel,
            PropertyChangedEventArgs args)
        {
            exit = 0;
        }

        /// <summary>
        /// First step of the drag-over check. It records the hovered item as the drop target and
        /// branches on whether a drag is in progress.
        /// </summary>
        private static void BeginDragOverCheck(ref int next, ref int exit, ref int resume, Exception exception,
            ref IRoutingItem? target, ref ChannelOperationResult result,
            ref bool isInvalid, ref IEnumerator<IRoutingItem> enumerator, ref IRoutingItem current,
            ref qh clusterScope, ref qi collapsableClusterScope, ref qj channelScope, ref qk collapsableChannelScope,
            ref ql streamScope, ref HashSet<IRoutingItem> highlighted, ref IRoutingItem otherItem, IRoutingItem item,
            ChannelRoutingViewModel viewModel)
        {
            IRoutingItem? dropped = item;
            target = dropped;
            int branch;
            if (viewModel.DraggingItem != null) branch = 0;
            else
            {
                branch = 1;
            }

            // A non-null DraggingItem gives branch 0, so 0*32+640 = 640. With no item being
            // dragged the result is 1*32+640 = 672.
            int nextState = branch * 32 + 640;
            next = nextState;
        }

        /// <summary>
        /// Reads the backing field directly, so no property logic runs, and reports exit code 0.
        /// </summary>
        private static IRoutingItem? GetDraggingItemValue(ref int next, ref int exit, ref int resume,
            ChannelRoutingViewModel viewModel)
        {
            var value = viewModel._draggingItem;
            exit = 0;
            return value;
        }

        /// <summary>
        /// Opens the device walk over previousDevices, not devices, and continues at step 568. The
        /// inputStreamEnumerator ref is left untouched.
        /// </summary>
        private static void BeginDeviceEnumeration(ref int next, ref int exit, ref int resume, Exception exception,
            ref IEnumerator<ObservableDevice> deviceEnumerator,
            ref IEnumerator<ObservableInputStream> inputStreamEnumerator, ChannelRoutingViewModel viewModel,
            List<ObservableDevice> devices, List<ObservableDevice> previousDevices)
        {
            // OfType with the list's own element type only filters out null entries, so the
            // enumerator never yields a null device. A null previousDevices makes OfType throw
            // ArgumentNullException.
            var enumerator = previousDevices.OfType<ObservableDevice>().GetEnumerator();
            deviceEnumerator = enumerator;
            next = 568;
        }

        /// <summary>
        /// Picks the follow-up step from hasCache: true gives 373, false gives 372.
        /// </summary>
        private static void BranchOnCacheFlag(ref int next, ref int exit, ref int resume, Exception exception,
            ref bool isFirst, ref bool hasCache, ref ItemsCacheInfo cacheInfo,
            ref ItemsCacheInfo previousCacheInfo, ref IEnumerator<ObservableDevice> deviceEnumerator,
            ref ObservableDevice device,
            ChannelRoutingViewModel viewModel, IList<ObservableDevice> devices)
        {
            var nextState = (hasCache ? 1 : 0) * 1 + 372;
            next = nextState;
        }

        /// <summary>
        /// Releases the enumerator that was created for the hot-key item walk and reports exit code
        /// 4. This must run after the walk's last MoveNext.
        /// </summary>
        private static void DisposeHotKeyEnumerator(ref int next, ref int exit, ref int resume, Exception exception,
            ref NavigliObservableCollection<IRoutingItem> items,
            ref IEnumerator<IRoutingItem> enumerator, ref IRoutingItem? current,
            ref NavigliObservableCollection<IRoutingItem> collection, ChannelRoutingViewModel viewModel,
            ref HotKeyCommandArgs? hotKeyArgs)
        {
            enumerator.Dispose();
            exit = 4;
        }

        /// <summary>
        /// Returns the raw _isIndicatorValid field without going through the property, and reports
        /// exit code 0.
        /// </summary>
        private static bool GetIsIndicatorValidValue(ref int next, ref int exit, ref int resume,
            ChannelRoutingViewModel viewModel)
        {
            bool value = viewModel._isIndicatorValid;
            exit = 0;
            return value;
        }

        /// <summary>
        /// Compares the current list with the proposed one and continues at 521 when they are
        /// equal, or at 520 when they differ.
        /// </summary>
        private static void CompareSelectedTypedListenerStreams(ref int next, ref int exit, ref int resume,
            ChannelRoutingViewModel viewModel,
            List<object> value)
        {
            // EqualityComparer<List<object>>.Default falls back to reference equality because List
            // does not override Equals. A new list with the same contents therefore counts as
            // different and leads to 520.
            var nextState = (EqualityComparer<List<object>>.Default.Equals(viewModel._selectedTypedListenerStreams,
                value) ? 1 : 0) * 1 + 520;
            next = nextState;
        }

        /// <summary>
        /// Tests whether item is a MultideviceStreamChannel and stores the cast in streamChannel
        /// for later steps. A null cast gives 0*5+49 = 49, and a match gives 54. The returned bool
        /// is always false here; the outcome travels only through next and streamChannel.
        /// </summary>
        private static bool CheckMultideviceStreamChannel(ref int next, ref int exit, ref int resume, ref pi scope,
            ref CollapsableChannel channel, ref MultideviceCluster cluster, ref MultideviceCollapsableStream stream,
            ref MultideviceStreamChannel streamChannel, ref MultideviceStreamStatusItem statusItem, ref bool flag,
            ref DefaultInterpolatedStringHandler handler,
            string propertyName, object item)
        {
            var candidate = item as MultideviceStreamChannel;
            streamChannel = candidate;
            int branch;
            if (streamChannel is null) branch = 0;
            else
            {
                branch = 1;
            }

            var nextState = branch * 5 + 49;
            next = nextState;

            bool result = default;
            return result;
        }

        /// <summary>
        /// Writes the list with no equality test of its own. Listeners get PropertyChanging before
        /// the field changes and PropertyChanged after it.
        /// </summary>
        private static void SetSelectedTypedListenerStreamsValue(ref int next, ref int exit, ref int resume,
            ChannelRoutingViewModel viewModel,
            List<object> value)
        {
            viewModel.OnPropertyChanging(__Internals.__KnownINotifyPropertyChangingArgs.SelectedTypedListenerStreams);

            viewModel._selectedTypedListenerStreams = value;

            viewModel.OnPropertyChanged(__Internals.__KnownINotifyPropertyChangedArgs.SelectedTypedListenerStreams);
            exit = 0;
        }

        /// <summary>
        /// Handles one removed map connection by detaching the current listener stream, then
        /// advances the removed-connection enumerator.
        /// </summary>
        private static void ClearListenerStreamConnection(ref int next, ref int exit, ref int resume,
            Exception exception,
            ref IReadOnlyCollection<MapChannelConnection>? addedConnections,
            ref IReadOnlyCollection<MapChannelConnection> removedConnections,
            ref IEnumerator<MapChannelConnection> enumerator,
            ref MultilistenerCollapsableStream listenerStream, ref MapChannelConnection? connection,
            ref MultilistenerCollapsableStream stream, ChannelRoutingViewModel viewModel,
            IEnumerable<MapChannelConnection> connections)
        {
            listenerStream.SetConnection(null);
            // The negative stride steps back when more items remain: MoveNext true gives 1*-3+331
            // = 328, and exhaustion gives 331.
            int nextState = (enumerator.MoveNext() ? 1 : 0) * -3 + 331;
            next = nextState;
        }

        /// <summary>
        /// Sets _draggingCount with the same sequence used by the other setters here:
        /// PropertyChanging, then the field write, then PropertyChanged. It then reports exit code
        /// 0.
        /// </summary>
        private static void SetDraggingCountValue(ref int next, ref int exit, ref int resume,
            ChannelRoutingViewModel viewModel, int value)
        {
            viewModel.OnPropertyChanging(__Internals.__KnownINotifyPropertyChangingArgs.DraggingCount);

            viewModel._draggingCount = value;

            viewModel.OnPropertyChanged(__Internals.__KnownINotifyPropertyChangedArgs.DraggingCount);
            exit = 0;
        }

        /// <summary>
        /// Tests membership of the connection's listener in SelectedListeners, using that
        /// collection's Contains semantics. It reports exit code 0.
        /// </summary>
        private static bool IsConnectionListenerSelected(ref int next, ref int exit, ref int resume,
            ConnectionData connection,
            ChannelRoutingViewModel viewModel)
        {
            bool isSelected = viewModel.SelectedListeners.Contains(connection.Listener);
            exit = 0;
            return isSelected;
        }

        /// <summary>
        /// Branches on the channel's expansion: expanded gives 353, collapsed gives 352. The
        /// returned item is always the default (null); the choice is carried by next.
        /// </summary>
        private static IRoutingItem BranchOnChannelExpanded(ref int next, ref int exit, ref int resume, ref pw scope,
            ref CollapsableChannel channel,
            ref IRoutingItem result, int index, ChannelRoutingViewModel viewModel)
        {
            int nextState = (channel.IsExpanded ? 1 : 0) * 1 + 352;
            next = nextState;

            IRoutingItem item = default;
            return item;
        }

        /// <summary>
        /// Checks whether any entry of MapConnections satisfies the predicate held in scope.dml. A
        /// match gives 0*1+187 = 187, and no match gives 188. The returned bool is always false.
        /// </summary>
        private static bool CheckListenerStreamMapped(ref int next, ref int exit, ref int resume, ref pn scope,
            ref MultilistenerCollapsableStream stream, ref MultilistenerCollapsableChannel channel,
            ref MultilistenerCluster cluster,
            ref bool flag, IRoutingItem item,
            ChannelRoutingViewModel viewModel)
        {
            int branch;
            if (viewModel.MapConnections.Any(scope.dml)) branch = 0;
            else
            {
                branch = 1;
            }

            int nextState = branch * 1 + 187;
            next = nextState;

            bool result = default;
            return result;
        }

        /// <summary>
        /// Ends a drag-over check with no usable target. The indicator is put back to valid, and
        /// the highlight is replaced by a fresh empty set, so nothing stays marked from an earlier
        /// hover.
        /// </summary>
        private static void ResetDragDropIndicator(ref int next, ref int exit, ref int resume, Exception exception,
            ref IRoutingItem? target,
            ref ChannelOperationResult result, ref bool isInvalid, ref IEnumerator<IRoutingItem> enumerator,
            ref IRoutingItem current,
            ref qh clusterScope, ref qi collapsableClusterScope, ref qj channelScope, ref qk collapsableChannelScope,
            ref ql streamScope, ref HashSet<IRoutingItem> highlighted, ref IRoutingItem otherItem, IRoutingItem item,
            ChannelRoutingViewModel viewModel)
        {
            viewModel.IsIndicatorValid = true;
            viewModel.SetDragDropHighlight(new HashSet<IRoutingItem>());
            exit = 0;
        }

        /// <summary>
        /// Returns the collection held in czj as it is, and reports exit code 0.
        /// </summary>
        private static NavigliObservableCollection<IRoutingItem> GetRoutingItems(ref int next, ref int exit,
            ref int resume, ChannelRoutingViewModel viewModel)
        {
            NavigliObservableCollection<IRoutingItem> items = viewModel.czj;
            exit = 0;
            return items;
        }

        /// <summary>
        /// Compares State with the default value of its type. Equal gives 61, and any other state
        /// gives 63, because the stride is 2.
        /// </summary>
        private static void BranchOnState(ref int next, ref int exit, ref int resume, ref bool flag,
            ChannelRoutingViewModel viewModel)
        {
            int branch;
            if (viewModel.State == default) branch = 0;
            else
            {
                branch = 1;
            }

            int nextState = branch * 2 + 61;
            next = nextState;
        }

        /// <summary>
        /// Ends the device comparison with exit code 1 and leaves both enumerators as they are.
        /// </summary>
        private static void ExitDeviceEnumeration(ref int next, ref int exit, ref int resume, Exception exception,
            ref IEnumerator<ObservableDevice> deviceEnumerator,
            ref IEnumerator<ObservableInputStream> inputStreamEnumerator, ChannelRoutingViewModel viewModel,
            List<ObservableDevice> devices, List<ObservableDevice> previousDevices)
        {
            exit = 1;
        }

        /// <summary>
        /// Invalidates listener channels and streams before the comparison, so this runs whether or
        /// not the device lists match.
        /// </summary>
        private static void InvalidateListenersAndCompareDevices(ref int next, ref int exit, ref int resume,
            Exception exception,
            ref IEnumerator<ObservableDevice> deviceEnumerator,
            ref IEnumerator<ObservableInputStream> inputStreamEnumerator, ChannelRoutingViewModel viewModel,
            List<ObservableDevice> devices, List<ObservableDevice> previousDevices)
        {
            viewModel.InvalidateListenerChannelsAndStreams();

            int branch;
            // A null previousDevices is replaced by an empty list. For example, a null previous
            // list with an empty devices list counts as equal and leads to 565, while any device
            // in devices leads to 566. SequenceEqual is order-sensitive and uses default equality,
            // and a null devices throws ArgumentNullException.
            if (devices.SequenceEqual(previousDevices ?? new List<ObservableDevice>())) branch = 0;
            else
            {
                branch = 1;
            }

            int nextState = branch * 1 + 565;
            next = nextState;
        }

        /// <summary>
        /// Only writes exit code 0; hotKeyArgs is not read.
        /// </summary>
        private static void CompleteHotKeyHandler(ref int next, ref int exit, ref int resume,
            ChannelRoutingViewModel viewModel,
            ref HotKeyCommandArgs? hotKeyArgs)
        {
            exit = 0;
        }

        /// <summary>
        /// Merges the new connections into MapConnections. UpdateWith writes both the added and the
        /// removed sets, but only the removed set is enumerated from here, starting at step 327.
        /// </summary>
        private static void UpdateMapConnections(ref int next, ref int exit, ref int resume, Exception exception,
            ref IReadOnlyCollection<MapChannelConnection>? addedConnections,
            ref IReadOnlyCollection<MapChannelConnection> removedConnections,
            ref IEnumerator<MapChannelConnection> enumerator,
            ref MultilistenerCollapsableStream listenerStream, ref MapChannelConnection? connection,
            ref MultilistenerCollapsableStream stream, ChannelRoutingViewModel viewModel,
            IEnumerable<MapChannelConnection> connections)
        {
            viewModel.MapConnections.UpdateWith(connections, out addedConnections, out removedConnections);
            var connectionEnumerator = removedConnections.GetEnumerator();
            enumerator = connectionEnumerator;
            next = 327;
        }

        /// <summary>
        /// Drops the current cache info by setting it to null, then branches on hasCache: true
        /// gives 377, false gives 376.
        /// </summary>
        private static void ClearCacheInfo(ref int next, ref int exit, ref int resume, Exception exception,
            ref bool isFirst, ref bool hasCache, ref ItemsCacheInfo cacheInfo,
            ref ItemsCacheInfo previousCacheInfo, ref IEnumerator<ObservableDevice> deviceEnumerator,
            ref ObservableDevice device,
            ChannelRoutingViewModel viewModel, IList<ObservableDevice> devices)
        {
            ItemsCacheInfo emptyInfo = null;
            cacheInfo = emptyInfo;
            int nextState = (hasCache ? 1 : 0) * 1 + 376;
            next = nextState;
        }

        /// <summary>
        /// The field is written before OnTalkerStreamFilterChanged runs, so the hook already sees
        /// the new value. PropertyChanged is raised only after the hook has finished.
        /// </summary>
        private static void SetTalkerStreamFilterValue(ref int next, ref int exit, ref int resume,
            ChannelRoutingViewModel viewModel,
            string value)
        {
            viewModel.OnPropertyChanging(__Internals.__KnownINotifyPropertyChangingArgs.TalkerStreamFilter);

            viewModel._talkerStreamFilter = value;
            viewModel.OnTalkerStreamFilterChanged(value);

            viewModel.OnPropertyChanged(__Internals.__KnownINotifyPropertyChangedArgs.TalkerStreamFilter);
            exit = 0;
        }

        /// <summary>
        /// Assigns State through the property first and only then refreshes the teaching tips, so
        /// the tips are evaluated against the new state.
        /// </summary>
        private static void ApplyState(ref int next, ref int exit, ref int resume, ref ChannelRoutingState state,
            ChannelRoutingViewModel viewModel)
        {
            viewModel.State = state;
            viewModel.InvalidateTeachingTips();

            exit = 0;
        }

        /// <summary>
        /// Marks whether the collapsable target cluster can take the drop, then branches on its
        /// expansion.
        /// </summary>
        private static void MarkTargetClusterDropValidity(ref int next, ref int exit, ref int resume,
            Exception exception,
            ref IRoutingItem? target, ref ChannelOperationResult result,
            ref bool isInvalid, ref IEnumerator<IRoutingItem> enumerator, ref IRoutingItem current,
            ref qh clusterScope, ref qi collapsableClusterScope, ref qj channelScope, ref qk collapsableChannelScope,
            ref ql streamScope, ref HashSet<IRoutingItem> highlighted, ref IRoutingItem otherItem, IRoutingItem item,
            ChannelRoutingViewModel viewModel)
        {
            // The cluster is invalid when the whole operation is already invalid or when no valid
            // pair matches the dov predicate. For example, isInvalid false with an empty
            // ValidPairs still yields true.
            collapsableClusterScope.collapsableTargetCluster.IsDropInvalid = isInvalid ||
                                                       !result.ValidPairs.Any(collapsableClusterScope.dov);
            // An expanded cluster gives 1*9+649 = 658, and a collapsed one gives 649.
            int nextState = (collapsableClusterScope.collapsableTargetCluster.IsExpanded ? 1 : 0) * 9 + 649;
            next = nextState;
        }

        /// <summary>
        /// Releases the removed-connection enumerator once the walk has finished, and reports exit
        /// code 3.
        /// </summary>
        private static void DisposeMapConnectionEnumerator(ref int next, ref int exit, ref int resume,
            Exception exception,
            ref IReadOnlyCollection<MapChannelConnection>? addedConnections,
            ref IReadOnlyCollection<MapChannelConnection> removedConnections,
            ref IEnumerator<MapChannelConnection> enumerator,
            ref MultilistenerCollapsableStream listenerStream, ref MapChannelConnection? connection,
            ref MultilistenerCollapsableStream stream, ChannelRoutingViewModel viewModel,
            IEnumerable<MapChannelConnection> connections)
        {
            enumerator.Dispose();
            exit = 3;
        }

        /// <summary>
        /// Reads the current drop-target candidate and wraps it in a new qh instance, so each item
        /// gets its own scope rather than sharing the previous item's one.
        /// </summary>
        private static void CaptureTargetCluster(ref int next, ref int exit, ref int resume, Exception exception,
            ref IRoutingItem? target,
            ref ChannelOperationResult result, ref bool isInvalid, ref IEnumerator<IRoutingItem> enumerator,
            ref IRoutingItem current, ref qh clusterScope,
            ref qi collapsableClusterScope, ref qj channelScope, ref qk collapsableChannelScope, ref ql streamScope,
            ref HashSet<IRoutingItem> highlighted, ref IRoutingItem otherItem, IRoutingItem item,
            ChannelRoutingViewModel viewModel)
        {
            IRoutingItem? currentItem = enumerator.Current;
            current = currentItem;
            qh scope = new qh();
            clusterScope = scope;
            clusterScope.targetCluster = current as MultilistenerCluster;
            int branch;
            // A MultilistenerCluster gives 0*2+645 = 645. Any other item type gives 647.
            if (clusterScope.targetCluster is not null) branch = 0;
            else
            {
                branch = 1;
            }

            int nextState = branch * 2 + 645;
            next = nextState;
        }

        /// <summary>
        /// Passes TalkerChannels to CollapseExpandCollection, then reports exit code 0.
        /// </summary>
        private static void CollapseExpandTalkerChannels(ref int next, ref int exit, ref int resume,
            ChannelRoutingViewModel viewModel)
        {
            viewModel.CollapseExpandCollection(viewModel.TalkerChannels);
            exit = 0;
        }

        /// <summary>
        /// Advances the update-scope enumerator. An item gives 1*-2+249 = 247, and exhaustion gives
        /// 249.
        /// </summary>
        private static void AdvanceUpdateScopes(ref int next, ref int exit, ref int resume, Exception exception,
            ref List<ObservableDevice> devices,
            ref IEnumerable<IRoutingItem> talkerItems, ref IEnumerable<IRoutingItem> listenerItems,
            ref IEnumerator<IDisposable> scopeEnumerator,
            ref IEnumerable<IRoutingItem> items, ChannelRoutingViewModel viewModel)
        {
            int nextState = (scopeEnumerator.MoveNext() ? 1 : 0) * -2 + 249;
            next = nextState;
        }

        /// <summary>
        /// Same drop-validity rule as for clusters, applied to a talker stream with the doy
        /// predicate. The branch uses stride 1: an expanded stream gives 658, and a collapsed one
        /// gives 657.
        /// </summary>
        private static void MarkTalkerStreamDropValidity(ref int next, ref int exit, ref int resume,
            Exception exception,
            ref IRoutingItem? target, ref ChannelOperationResult result,
            ref bool isInvalid, ref IEnumerator<IRoutingItem> enumerator, ref IRoutingItem current,
            ref qh clusterScope, ref qi collapsableClusterScope, ref qj channelScope, ref qk collapsableChannelScope,
            ref ql streamScope, ref HashSet<IRoutingItem> highlighted, ref IRoutingItem otherItem, IRoutingItem item,
            ChannelRoutingViewModel viewModel)
        {
            streamScope.collapsableStream.IsDropInvalid = isInvalid ||
                                                !result.ValidPairs.Any(streamScope.doy);
            int nextState = (streamScope.collapsableStream.IsExpanded ? 1 : 0) * 1 + 657;
            next = nextState;
        }

        /// <summary>
        /// Builds the grouped channel sequence and branches on whether all clusters share the value
        /// projected by dak. Equal values give 414, and mixed values give 413. The returned
        /// sequence is always the default (null); results leave through scope.groups and channels.
        /// </summary>
        private static IEnumerable<IRoutingItem> GroupMultideviceClusters(ref int next, ref int exit, ref int resume,
            ref qd scope, ref IEnumerable<IGrouping<string, MultideviceCluster>> groupings,
            ref IEnumerable<CollapsableChannel> channels,
            Func<IReadOnlyList<MultideviceCluster>, int, bool, CollapsableChannel> createChannel,
            IEnumerable<MultideviceCluster> clusters)
        {
            // The projection delegate is created only on the first call, through the ??=
            // assignment, and is then reused from ph.dhv.
            scope.groups = scope.groups.SelectMany(ph.dhv ??= ph.dfd.dje);
            // Select is deferred, so the channels for each group are produced only when channels
            // is enumerated, not here.
            var groupChannels = scope.groups.Select(scope.dom);
            channels = groupChannels;
            int nextState = (clusters.Select(dak).AreAllEqual() ? 1 : 0) * 1 + 413;
            next = nextState;

            IEnumerable<IRoutingItem> result = default;
            return result;
        }

        /// <summary>
        /// Sets the welcome teaching-tip visibility flag between PropertyChanging and
        /// PropertyChanged notifications, and reports exit code 0.
        /// </summary>
        private static void SetTeachingTipCbrStreamsWelcomeIsVisibleValue(ref int next, ref int exit, ref int resume,
            ChannelRoutingViewModel viewModel, bool value)
        {
            viewModel.OnPropertyChanging(__Internals.__KnownINotifyPropertyChangingArgs
                .TeachingTipCbrStreamsWelcomeIsVisible);

            viewModel._teachingTipCbrStreamsWelcomeIsVisible = value;

            viewModel.OnPropertyChanged(__Internals.__KnownINotifyPropertyChangedArgs
                .TeachingTipCbrStreamsWelcomeIsVisible);
            exit = 0;
        }

        /// <summary>
        /// Prepares the collapsable-item update and continues at step 164.
        /// </summary>
        private static void BeginCollapsableItemsUpdate(ref int next, ref int exit, ref int resume,
            Exception exception,
            ref List<CollapsableItem> collapsableItems,
            ref IDisposable updateScope, NavigliObservableCollection<IRoutingItem> items,
            ChannelRoutingViewModel viewModel)
        {
            // ToList takes a snapshot, so later additions or removals in items do not change
            // collapsableItems.
            var itemList = items.OfType<CollapsableItem>().ToList();
            collapsableItems = itemList;
            // The scope object is kept in updateScope so that later steps receive it through the
            // same ref.
            var scope = items.AggregateUpdates();
            updateScope = scope;
            next = 164;
        }

        /// <summary>
        /// Raises the scroll-to-item event, copying the four talker and listener stream and channel
        /// fields of the request into new event arguments.
        /// </summary>
        private static void RaiseScrollToItemRequested(ref int next, ref int exit, ref int resume,
            ChannelRoutingViewModel viewModel,
            CBRNavigationRequestData request)
        {
            // The handler is copied to a local before the null check, so an unsubscribe between
            // the check and the call cannot cause a null invocation. With no subscribers it
            // returns early with exit code 0.
            var handler = viewModel.czg;
            if (handler == null)
            {
                exit = 0;
                return;
            }

            handler(viewModel, new ChannelRoutingScrollToItemRequestEventArgs
            {
                TalkerStream = request.TalkerStream,
                ListenerStream = request.ListenerStream,
                TalkerChannel = request.TalkerChannel,
                ListenerChannel = request.ListenerChannel
            });

            exit = 0;
        }

        /// <summary>
        /// Returns the cached command, creating it on first use. Later calls get the same instance.
        /// createdCommand is written only on the call that builds the command.
        /// </summary>
        private static IAsyncRelayCommand<object> GetChangeClusterNameCommand(ref int next, ref int exit,
            ref int resume,
            ref AsyncRelayCommand<object>? createdCommand, ChannelRoutingViewModel viewModel)
        {
            IAsyncRelayCommand<object> command = viewModel.changeClusterNameCommand;
            if (command == null)
            {
                ChannelRoutingViewModel owner = viewModel;
                AsyncRelayCommand<object> newCommand = new AsyncRelayCommand<object>(viewModel.ChangeClusterName);
                AsyncRelayCommand<object>? assigned = newCommand;
                createdCommand = assigned;
                owner.changeClusterNameCommand = newCommand;
                command = createdCommand;
            }

            exit = 0;
            return command;
        }

        /// <summary>
        /// Ends the update-scope walk with exit code 4 and leaves its enumerator as it is.
        /// </summary>
        private static void
            ExitUpdateScopes(ref int next, ref int exit, ref int resume, Exception exception,
                ref List<ObservableDevice> devices, ref IEnumerable<IRoutingItem> talkerItems,
                ref IEnumerable<IRoutingItem> listenerItems,
                ref IEnumerator<IDisposable> scopeEnumerator, ref IEnumerable<IRoutingItem> items,
                ChannelRoutingViewModel viewModel)
        {
            exit = 4;
        }

        /// <summary>
        /// Records the item context from the style-change arguments as the current hover, then
        /// continues at step 205.
        /// </summary>
        private static void SetCurrentHover(ref int next, ref int exit, ref int resume, ref object argument,
            RoutingItemStyleChangedCommandArgs args,
            ChannelRoutingViewModel viewModel)
        {
            viewModel._highlightState.CurrentHover = args.ItemContext;
            next = 205;
        }

        /// <summary>
        /// Releases the drop-target enumerator after the highlight walk, and reports exit code 1.
        /// </summary>
        private static void DisposeDropTargetEnumerator(ref int next, ref int exit, ref int resume,
            Exception exception,
            ref IRoutingItem? target,
            ref ChannelOperationResult result, ref bool isInvalid, ref IEnumerator<IRoutingItem> enumerator,
            ref IRoutingItem current, ref qh clusterScope,
            ref qi collapsableClusterScope, ref qj channelScope, ref qk collapsableChannelScope, ref ql streamScope,
            ref HashSet<IRoutingItem> highlighted, ref IRoutingItem otherItem, IRoutingItem item,
            ChannelRoutingViewModel viewModel)
        {
            enumerator.Dispose();
            exit = 1;
        }

        /// <summary>
        /// Sets _isIndicatorValid with PropertyChanging before the write and PropertyChanged after
        /// it, and reports exit code 0.
        /// </summary>
        private static void SetIsIndicatorValidValue(ref int next, ref int exit, ref int resume,
            ChannelRoutingViewModel viewModel,
            bool value)
        {
            viewModel.OnPropertyChanging(__Internals.__KnownINotifyPropertyChangingArgs.IsIndicatorValid);

            viewModel._isIndicatorValid = value;

            viewModel.OnPropertyChanged(__Internals.__KnownINotifyPropertyChangedArgs.IsIndicatorValid);
            exit = 0;
        }

        /// <summary>
        /// Only moves on to step 612; the output-stream enumerator is not advanced here.
        /// </summary>
        private static void ContinueOutputStreamComparison(ref int next, ref int exit, ref int resume,
            Exception exception,
            ref IEnumerator<ObservableOutputStream> outputStreamEnumerator, ChannelRoutingViewModel viewModel,
            ObservableDevice device,
            ObservableDevice otherDevice)
        {
            next = 612;
        }

        /// <summary>
        /// Ends the collapsable-item update with exit code 3 and does not touch updateScope.
        /// </summary>
        private static void ExitCollapsableItemsUpdate(ref int next, ref int exit, ref int resume,
            Exception exception,
            ref List<CollapsableItem> collapsableItems, ref IDisposable updateScope,
            NavigliObservableCollection<IRoutingItem> items, ChannelRoutingViewModel viewModel)
        {
            exit = 3;
        }

        /// <summary>
        /// Always returns false, whatever devices holds, and reports exit code 0.
        /// </summary>
        private static bool NoDevicesChanged(ref int next, ref int exit, ref int resume,
            IList<ObservableDevice> devices)
        {
            bool result = false;
            exit = 0;
            return result;
        }

        /// <summary>
        /// Looks up the connections for the current stream, keyed by the Index of its first inner
        /// stream. First throws InvalidOperationException if Streams is empty.
        /// </summary>
        private static void LookupStreamConnections(ref int next, ref int exit, ref int resume, Exception exception,
            ref IEnumerator<MultideviceCollapsableStream> streamEnumerator, ref MultideviceCollapsableStream stream,
            ref List<ConnectionData> connections, ObservableCollection<IRoutingItem> items,
            Dictionary<int, List<ConnectionData>> connectionsByIndex)
        {
            MultideviceCollapsableStream currentStream = streamEnumerator.Current;
            stream = currentStream;

            // A hit gives 319 and fills connections. A miss gives 318, and TryGetValue leaves
            // connections set to null.
            int nextState = (connectionsByIndex.TryGetValue(stream.Streams.First().Index, out connections) ? 1 : 0) *
                1 + 318;
            next = nextState;
        }

        /// <summary>
        /// Compares _isProcessing with the proposed value: equal gives 469, different gives 468.
        /// </summary>
        private static void CompareIsProcessing(ref int next, ref int exit, ref int resume,
            ChannelRoutingViewModel viewModel, bool value)
        {
            int nextState = (EqualityComparer<bool>.Default.Equals(viewModel._isProcessing, value) ? 1 : 0) * 1 + 468;
            next = nextState;
        }

        /// <summary>
        /// Only writes exit code 0; the value is not used.
        /// </summary>
        private static void CompleteSelectedTypedListenerStreamsChanged(ref int next, ref int exit, ref int resume,
            ChannelRoutingViewModel viewModel,
            List<object> value)
        {
            exit = 0;
        }

        /// <summary>
        /// A null request gives 279, and a present request gives 280.
        /// </summary>
        private static void BranchOnNavigationRequest(ref int next, ref int exit, ref int resume,
            ref ObservableDevice device, ref ItemsCacheInfo cacheInfo,
            ChannelRoutingViewModel viewModel,
            CBRNavigationRequestData request)
        {
            int branch;
            if (request == null) branch = 0;
            else
            {
                branch = 1;
            }

            int nextState = branch * 1 + 279;
            next = nextState;
        }

        /// <summary>
        /// Wraps the current item in a new ql scope and tests it for MultitalkerCollapsableStream.
        /// A match gives 656, and anything else gives 658.
        /// </summary>
        private static void CaptureTalkerStream(ref int next, ref int exit, ref int resume, Exception exception,
            ref IRoutingItem? target, ref ChannelOperationResult result,
            ref bool isInvalid, ref IEnumerator<IRoutingItem> enumerator, ref IRoutingItem current,
            ref qh clusterScope, ref qi collapsableClusterScope, ref qj channelScope, ref qk collapsableChannelScope,
            ref ql streamScope, ref HashSet<IRoutingItem> highlighted, ref IRoutingItem otherItem, IRoutingItem item,
            ChannelRoutingViewModel viewModel)
        {
            ql scope = new ql();
            streamScope = scope;
            streamScope.collapsableStream = current as MultitalkerCollapsableStream;
            int branch;
            if (streamScope.collapsableStream is not null) branch = 0;
            else
            {
                branch = 1;
            }

            int nextState = branch * 2 + 656;
            next = nextState;
        }

        /// <summary>
        /// Applies the talker channel filter text together with the filter-panel state to a single
        /// item, then reports exit code 0.
        /// </summary>
        private static void UpdateItemFilter(ref int next, ref int exit, ref int resume, CollapsableItem item,
            ChannelRoutingViewModel viewModel)
        {
            item.UpdateFilter(viewModel.TalkerChannelFilter, viewModel.AreFiltersOpen);
            exit = 0;
        }

        /// <summary>
        /// Only moves on to step 593; neither enumerator is advanced here.
        /// </summary>
        private static void ContinueInputStreamComparison(ref int next, ref int exit, ref int resume,
            Exception exception,
            ref IEnumerator<ObservableDevice> deviceEnumerator,
            ref IEnumerator<ObservableInputStream> inputStreamEnumerator, ChannelRoutingViewModel viewModel,
            List<ObservableDevice> devices, List<ObservableDevice> previousDevices)
        {
            next = 593;
        }

        /// <summary>
        /// Rebuilds the talker side unconditionally, then branches on UpdateListeners: true gives
        /// 216, false gives 217.
        /// </summary>
        private static void UpdateTalkerSide(ref int next, ref int exit, ref int resume,
            ref CBRNavigationRequestData request, ref bool flag,
            CBRUpdateStateData updateState, ChannelRoutingViewModel viewModel)
        {
            viewModel.UpdateTalkerChannelAndStreamsCore();
            int branch;
            if (updateState.UpdateListeners) branch = 0;
            else
            {
                branch = 1;
            }

            int nextState = branch * 1 + 216;
            next = nextState;
        }

        /// <summary>
        /// Calls InvalidateDataState on the view model and reports exit code 0.
        /// </summary>
        private static void InvalidateData(ref int next, ref int exit, ref int resume,
            ChannelRoutingViewModel viewModel)
        {
            viewModel.InvalidateDataState();
            exit = 0;
        }
    }
}
