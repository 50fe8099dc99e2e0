/*
 * Static step helpers for ChannelRoutingViewModel. Each takes `ref` state, result and reserved
 * slots, followed by its working locals by `ref` and the view model. A step either writes a next
 * step code into state or a completion code into result, and some also return a value. Most
 * branching steps turn a boolean into a code with the form `cond * k + base`. Steps share data
 * only through the `ref` locals they receive, so an enumerator or closure set up in one step is
 * read, advanced or disposed by another. Along the way they touch view model fields such as the
 * update handler, the talker stream cache, two event delegates, the selection lists, the teaching
 * tip flags and two lazily built commands.
 */
#nullable enable
using ViewModels.RawView.Canvases;
using ViewModels.RawView.Visualization;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.ComponentModel.__Internals;
using CommunityToolkit.Mvvm.Input;
using Model;
using Model.Analytics;
using Model.Controller;
using Model.Utils;
using NLog;
using System;
using System.Buffers;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using ViewModels.CommonObservables;
using ViewModels.Navigation;
using ViewModels.Services.Interfaces;
using ViewModels.Teaching;
using ViewModels.Utils;

namespace ViewModels.ChannelBasedRouting;

/// <summary>
/// Represents the ViewModel for channel based routing entry point
/// </summary>
/// <seealso cref="INavigationAware" />
/// <seealso cref="ObservableObject" />
public partial class ChannelRoutingViewModel : ObservableObject, IChannelRoutingViewModel, INavigationAware, IScrollViewerAware<double>
{
    [DebuggerStepThrough]
    private static void DispatchNavigationUpdate(ref int state, ref int result, ref int reserved, ref NavigationClosure closure, CBRNavigationRequestData data, ChannelRoutingViewModel viewModel)
    {
      // A fresh closure is made on every call, so each function handed to DispatchUpdate captures
      // its own request data instead of sharing one instance across requests. Result 0 marks the
      // step as done.
      closure = new NavigationClosure();
      closure.data = data;
      viewModel._updateHandler.DispatchUpdate(new Func<CBRUpdateStateData, CBRUpdateStateData>(closure.CreateUpdateState));
      result = 0;
    }

    [DebuggerStepThrough]
    private static void RemoveScrollToItemRequestedHandler(ref int state, ref int result, ref int reserved, ref EventHandler<ChannelRoutingScrollToItemRequestEventArgs>? current, ref EventHandler<ChannelRoutingScrollToItemRequestEventArgs>? original, ref EventHandler<ChannelRoutingScrollToItemRequestEventArgs>? updated, ChannelRoutingViewModel viewModel, EventHandler<ChannelRoutingScrollToItemRequestEventArgs> handler)
    {
      // This is a lock-free removal. It reads the delegate, builds the list without the handler,
      // and swaps it in only if the field still holds what was read. Delegate.Remove returns the
      // list unchanged when the handler is absent, and returns null when removing the last
      // handler.
      current = viewModel._scrollToItemRequested;
      original = current;
      updated = (EventHandler<ChannelRoutingScrollToItemRequestEventArgs>?)Delegate.Remove(original, handler);
      current = Interlocked.CompareExchange(ref viewModel._scrollToItemRequested, updated, original);
      // If another thread replaced the field between the read and the exchange, CompareExchange
      // returns that newer delegate and the comparison fails. State becomes 11 instead of 12, and
      // `current` already holds the latest value.
      state = (object?)current == original ? 12 : 11;
    }

    private static IEnumerable<IRoutingItem>? BuildSingleClusterGroup(ref int state, ref int result, ref int reserved, ref ClusterGroupClosure closure, ref IEnumerable<IGrouping<string, MultideviceCluster>> groupedClusters, ref IEnumerable<CollapsableChannel> channels, Func<IReadOnlyList<MultideviceCluster>, int, bool, CollapsableChannel> channelFactory, IEnumerable<MultideviceCluster> clusters)
    {
      // The collection expression wraps every cluster into one inner group, so the count check
      // below yields 410. An empty `clusters` still gives one group, which is empty.
      closure.groups = [[.. clusters]];
      state = closure.groups.Count() == 1 ? 410 : 412;
      return null;
    }

    [DebuggerStepThrough]
    private static void CreateInputAnalyticsData(ref int state, ref int result, ref int reserved, ref ChannelOverviewInputEventAnalyticsData analyticsData, ref ChannelBasedRoutingConnectionType connectionType, ChannelOverviewInputActionType actionType, ChannelRoutingViewModel viewModel, ChannelOperationResult operationResult)
    {
      // The analytics record is built from the action type, the number of selected listeners,
      // whether source and target are collapsable, and the number of valid pairs in the operation
      // result.
      analyticsData = new ChannelOverviewInputEventAnalyticsData(actionType, viewModel.SelectedListeners.Count, operationResult.IsSourceCollapsable, operationResult.IsTargetCollapsable, operationResult.ValidPairs.Count);
      connectionType = operationResult.AffectedConnectionType;
      // The unsigned comparison folds every connection type outside 1..4 into slot 4. For example,
      // type 1 gives index 0 and state 179, and type 4 gives state 182. Both type 0 (index -1,
      // which becomes a huge uint) and type 5 give state 183.
      int index = (int)connectionType - 1;
      state = ((uint)index > 3u ? 4 : index) + 179;
    }

    [DebuggerStepThrough]
    private static IRoutingItem? ReturnNoStreamItem(ref int state, ref int result, ref int reserved, ref StreamItemClosure closure, ref MultideviceCollapsableStream stream, ref IRoutingItem item, int channelIndex, int clusterIndex, ChannelRoutingViewModel viewModel, bool flag)
    {
      // No stream item is produced on this path. The step finishes with a null item and result 0.
      result = 0;
      return null;
    }

    /// <summary>
    /// State is 489 when the stored filter flag already equals the new value and 488 when it
    /// differs, so a setter can skip notifications for an unchanged value.
    /// </summary>
    [DebuggerStepThrough]
    private static void CompareAreFiltersOpen(ref int state, ref int result, ref int reserved, ChannelRoutingViewModel viewModel, bool value) => state = (EqualityComparer<bool>.Default.Equals(viewModel._areFiltersOpen, value) ? 1 : 0) * 1 + 488;

    [DebuggerStepThrough]
    private static void SetDragHoveredItem(ref int state, ref int result, ref int reserved, ref IRoutingItem oldValue, ChannelRoutingViewModel viewModel, IRoutingItem newValue)
    {
      // The order is: capture the old value, raise PropertyChanging, assign, call the change hook
      // with old and new values, then raise PropertyChanged. Subscribers to PropertyChanging still
      // see the old value, and the hook's effects are in place before PropertyChanged fires. This
      // step does no equality check of its own.
      oldValue = viewModel._dragHoveredItem;
      viewModel.OnPropertyChanging(__KnownINotifyPropertyChangingArgs.DragHoveredItem);
      viewModel._dragHoveredItem = newValue;
      viewModel.OnDragHoveredItemChanged(oldValue, newValue);
      viewModel.OnPropertyChanged(__KnownINotifyPropertyChangedArgs.DragHoveredItem);
      result = 0;
    }

    [DebuggerStepThrough]
    private static void CompleteDeviceCacheRefresh(
      ref int state,
      ref int result,
      ref int reserved,
      Exception exception,
      ref bool talkersChanged,
      ref bool listenersChanged,
      ref ItemsCacheInfo talkerCacheInfo,
      ref ItemsCacheInfo listenerCacheInfo,
      ref IEnumerator<ObservableDevice> enumerator,
      ref ObservableDevice device,
      ChannelRoutingViewModel viewModel,
      IList<ObservableDevice> devices)
    {
      // This step only writes completion code 2. The exception, the change flags, the cache infos
      // and the enumerator are left untouched.
      result = 2;
    }

    private static IEnumerable<IRoutingItem>? BuildClusterGroupChannels(ref int state, ref int result, ref int reserved, ref ClusterGroupClosure closure, ref IEnumerable<IGrouping<string, MultideviceCluster>> groupedClusters, ref IEnumerable<CollapsableChannel> channels, Func<IReadOnlyList<MultideviceCluster>, int, bool, CollapsableChannel> channelFactory, IEnumerable<MultideviceCluster> clusters)
    {
      // Each key group is split by LambdaCache.Instance.SplitGroup into one or more cluster
      // groups, and the results are flattened into a single sequence of groups.
      closure.groups = groupedClusters;
      closure.groups = closure.groups.SelectMany(new Func<IEnumerable<MultideviceCluster>, IEnumerable<IEnumerable<MultideviceCluster>>>(LambdaCache.Instance.SplitGroup));
      // The Select runs lazily. No CollapsableChannel is created until `channels` is enumerated,
      // and each group is passed to closure.CreateChannel with its position in the flattened
      // sequence.
      channels = closure.groups.Select(new Func<IEnumerable<MultideviceCluster>, int, CollapsableChannel>(closure.CreateChannel));
      // State is 414 when every cluster maps to the same key through GetClusterKey, and 413 when
      // at least two keys differ.
      state = clusters.Select(new Func<MultideviceCluster, string>(GetClusterKey)).AreAllEqual<string>(null) ? 414 : 413;
      return null;
    }

    [DebuggerStepThrough]
    private static void DisposeDeviceEnumerator(ref int state, ref int result, ref int reserved, Exception exception, ref IEnumerator<ObservableDevice> deviceEnumerator, ref IEnumerator<ObservableInputStream> streamEnumerator, ChannelRoutingViewModel viewModel, List<ObservableDevice> addedDevices, List<ObservableDevice> removedDevices)
    {
      // The device enumerator is released here and the step finishes with completion code 1.
      deviceEnumerator.Dispose();
      result = 1;
    }

    /// <summary>
    /// The talker stream cache is looked up by the device's EntityId, and a hit fills `cacheInfo`.
    /// State is 274 on a hit and 275 on a miss.
    /// </summary>
    [DebuggerStepThrough]
    private static void TryGetTalkerStreamsCacheEntry(ref int state, ref int result, ref int reserved, ref ObservableDevice device, ref ItemsCacheInfo cacheInfo, ChannelRoutingViewModel viewModel, CBRNavigationRequestData data) => state = (viewModel._talkerStreamsCache.TryGetValue(device.EntityId, out cacheInfo) ? 0 : 1) * 1 + 274;

    /// <summary>
    /// State is 34 when the requested place is the listeners tab and 33 for any other place.
    /// </summary>
    [DebuggerStepThrough]
    private static void CheckListenersTabPlace(ref int state, ref int result, ref int reserved, ref ApplicationPlace place, ref uint? index, ref bool reloadTeachingTips, NavigationRequestedEventArgs args, ChannelRoutingViewModel viewModel) => state = (place == ApplicationPlace.ChannelBasedRoutingTabListeners ? 1 : 0) * 1 + 33;

    /// <summary>
    /// The multiplier is 4, so a visible view gives state 59 and a hidden view gives state 63.
    /// </summary>
    [DebuggerStepThrough]
    private static void CheckViewVisible(ref int state, ref int result, ref int reserved, ref bool isVisible, ChannelRoutingViewModel viewModel) => state = (viewModel._isViewVisible ? 0 : 1) * 4 + 59;

    [DebuggerStepThrough]
    private static NavigliObservableCollection<IRoutingItem> GetFirstRoutingItems(ref int state, ref int result, ref int reserved, ChannelRoutingViewModel viewModel)
    {
      // This reads the backing field directly, without a getter, and finishes with result 0.
      NavigliObservableCollection<IRoutingItem> navigliObservableCollection = viewModel._firstRoutingItems;
      result = 0;
      return navigliObservableCollection;
    }

    /// <summary>
    /// With the -2 multiplier, a successful MoveNext gives state 239 and an exhausted enumerator
    /// gives state 241.
    /// </summary>
    [DebuggerStepThrough]
    private static void MoveNextDisposable(ref int state, ref int result, ref int reserved, Exception exception, ref List<ObservableDevice> devices, ref IEnumerable<IRoutingItem> talkerItems, ref IEnumerable<IRoutingItem> listenerItems, ref IEnumerator<IDisposable> enumerator, ref IEnumerable<IRoutingItem> items, ChannelRoutingViewModel viewModel) => state = (enumerator.MoveNext() ? 1 : 0) * -2 + 241;

    [DebuggerStepThrough]
    private static ChannelRoutingState GetDefaultRoutingState(ref int state, ref int result, ref int reserved, ChannelRoutingViewModel viewModel)
    {
      // This returns the default value of ChannelRoutingState with result 0.
      result = 0;
      return default;
    }

    [DebuggerStepThrough]
    private static IRoutingItem? FindTalkerChannelForCluster(ref int state, ref int result, ref int reserved, ref ClusterIndexClosure closure, ref CollapsableChannel channel, ref IRoutingItem item, int clusterIndex, ChannelRoutingViewModel viewModel)
    {
      // The cluster index is stored in a new closure so the predicate below can read it.
      // FindClusterInChannel later reuses this same closure to pick the cluster inside the
      // channel.
      closure = new ClusterIndexClosure();
      closure.clusterIndex = clusterIndex;
      // FirstOrDefault yields null when no talker channel matches, and null passes through the
      // cast. A match that is not a CollapsableChannel would throw InvalidCastException.
      channel = (CollapsableChannel)viewModel.TalkerChannels.FirstOrDefault<IRoutingItem>(new Func<IRoutingItem, bool>(closure.IsTalkerChannelOfCluster))!;
      // State is 346 when a channel was found and 349 when none was. The item itself is not
      // produced by this step, which returns null.
      state = channel != null ? 346 : 349;
      return null;
    }

    [DebuggerStepThrough]
    private static void AcceptWelcomeTeachingTip(ref int state, ref int result, ref int reserved, ChannelRoutingViewModel viewModel)
    {
      // The welcome tip is accepted through the teaching tips service with the default analytics
      // behavior.
      viewModel._teachingTipsService.Accept(TeachingTip.CbrStreamsWelcome, TeachingTipAnalyticsBehavior.Default);
      result = 0;
    }

    [DebuggerStepThrough]
    private static object? GetDraggedSourceContext(ref int state, ref int result, ref int reserved, ChannelRoutingViewModel viewModel)
    {
      // This returns the stored drag source context as is, which may be null.
      object? context = viewModel._draggedSourceContext;
      result = 0;
      return context;
    }

    /// <summary>
    /// This only writes result 0, ending navigation handling without touching place, index or the
    /// reload flag.
    /// </summary>
    [DebuggerStepThrough]
    private static void CompleteNavigation(ref int state, ref int result, ref int reserved, ref ApplicationPlace place, ref uint? index, ref bool reloadTeachingTips, NavigationRequestedEventArgs args, ChannelRoutingViewModel viewModel) => result = 0;

    [DebuggerStepThrough]
    private static void UnsubscribeTalkerStream(ref int state, ref int result, ref int reserved, Exception exception, ref IEnumerator<ObservableOutputStream> enumerator, ChannelRoutingViewModel viewModel, ObservableDevice oldDevice, ObservableDevice newDevice)
    {
      // Removing with a new delegate instance works because delegate equality compares target and
      // method. `enumerator` must sit on an element, meaning the last MoveNext returned true, for
      // Current to be meaningful.
      enumerator.Current.PropertyChanged -= new PropertyChangedEventHandler(viewModel.TalkerObservableStreamPropertyChanged);
      // After detaching, the enumerator is advanced. State is 602 while streams remain and 604
      // once they run out.
      state = (enumerator.MoveNext() ? 1 : 0) * -2 + 604;
    }

    /// <summary>
    /// State is 591 when an input stream enumerator exists and 592 when it is null.
    /// </summary>
    [DebuggerStepThrough]
    private static void CheckInputStreamEnumerator(ref int state, ref int result, ref int reserved, Exception exception, ref IEnumerator<ObservableDevice> deviceEnumerator, ref IEnumerator<ObservableInputStream> streamEnumerator, ChannelRoutingViewModel viewModel, List<ObservableDevice> addedDevices, List<ObservableDevice> removedDevices) => state = (streamEnumerator != null ? 0 : 1) * 1 + 591;

    [DebuggerStepThrough]
    private static void NavigateToStreams(ref int state, ref int result, ref int reserved, ref ApplicationPlace place, ref uint? index, ref bool reloadTeachingTips, NavigationRequestedEventArgs args, ChannelRoutingViewModel viewModel)
    {
      // Both view flags are assigned before the request is dispatched, so they already hold their
      // new values when DispatchNavigationRequest runs. The reload flag travels inside the request
      // data.
      viewModel.ShowStreams = true;
      viewModel.AreFiltersOpen = false;
      viewModel.DispatchNavigationRequest(new CBRNavigationRequestData(args, reloadTeachingTips));
      result = 0;
    }

    [DebuggerStepThrough]
    private static void CompleteSelectedItemsUpdate(ref int state, ref int result, ref int reserved, ChannelRoutingViewModel viewModel, List<object> items)
    {
      // This only writes result 0. The items list is not read here.
      result = 0;
    }

    [DebuggerStepThrough]
    private static void DisposeConnectionEnumerator(
      ref int state,
      ref int result,
      ref int reserved,
      Exception exception,
      ref IReadOnlyCollection<ConnectionData> connections,
      ref int count,
      ref List<ConnectionData> connectionList,
      ref Span<ConnectionData> connectionSpan,
      ref int index,
      ref IEnumerator<ConnectionData> enumerator,
      ref ConnectionData connection,
      ref List<ConnectionData> otherConnectionList,
      RedundantConnectionsConnectionsListChangedEventArgs args,
      ChannelRoutingViewModel viewModel)
    {
      // The connection enumerator is released here and the step finishes with completion code 3.
      enumerator.Dispose();
      result = 3;
    }

    /// <summary>
    /// State is 235 when request data is present and 236 when it is null.
    /// </summary>
    [DebuggerStepThrough]
    private static void CheckNavigationRequestData(ref int state, ref int result, ref int reserved, ref CBRNavigationRequestData data, ref bool reloadTeachingTips, CBRUpdateStateData updateState, ChannelRoutingViewModel viewModel) => state = (data != null ? 0 : 1) * 1 + 235;

    [DebuggerStepThrough]
    private static void StartConnectionEnumeration(
      ref int state,
      ref int result,
      ref int reserved,
      Exception exception,
      ref IReadOnlyCollection<MapChannelConnection> connections,
      ref IReadOnlyCollection<MapChannelConnection> otherConnections,
      ref IEnumerator<MapChannelConnection> enumerator,
      ref MultilistenerCollapsableStream listenerStream,
      ref MapChannelConnection connection,
      ref MultilistenerCollapsableStream targetStream,
      ChannelRoutingViewModel viewModel,
      IEnumerable<MapChannelConnection> sourceConnections)
    {
      // The enumerator comes from `connections`, not from `sourceConnections`, so `connections`
      // must be non-null here. GetListenerCollapsableStream reads Current from this enumerator,
      // which is only valid after a MoveNext that returned true.
      enumerator = connections.GetEnumerator();
      state = 336;
    }

    [DebuggerStepThrough]
    private static void CopyRoutingItem(ref int state, ref int result, ref int reserved, Exception exception, ref NavigliObservableCollection<IRoutingItem> targetItems, ref IEnumerator<IRoutingItem> enumerator, ref IRoutingItem item, ref NavigliObservableCollection<IRoutingItem> sourceItems, ChannelRoutingViewModel viewModel, ref HotKeyCommandArgs? hotKeyArgs)
    {
      // The current element is appended to the target collection before advancing. State is 150
      // while elements remain and 152 when the source is exhausted.
      item = enumerator.Current;
      targetItems.Add(item);
      state = (enumerator.MoveNext() ? 1 : 0) * -2 + 152;
    }

    [DebuggerStepThrough]
    private static IRoutingItem FindClusterInChannel(ref int state, ref int result, ref int reserved, ref ClusterIndexClosure closure, ref CollapsableChannel channel, ref IRoutingItem item, int clusterIndex, ChannelRoutingViewModel viewModel)
    {
      // The cluster is searched inside the channel found by FindTalkerChannelForCluster, using the
      // same closure's index. `channel` must be non-null, and the returned item is null when no
      // child matches.
      item = channel.ChildItems.FirstOrDefault<MultideviceCluster>(new Func<MultideviceCluster, bool>(closure.IsClusterAtIndex))!;
      result = 0;
      return item;
    }

    /// <summary>
    /// State is 233 when talkers need updating and 232 otherwise.
    /// </summary>
    [DebuggerStepThrough]
    private static void CheckUpdateTalkers(ref int state, ref int result, ref int reserved, ref CBRNavigationRequestData data, ref bool reloadTeachingTips, CBRUpdateStateData updateState, ChannelRoutingViewModel viewModel) => state = (updateState.UpdateTalkers ? 1 : 0) * 1 + 232;

    /// <summary>
    /// State is 596 when a device enumerator exists and 597 when it is null.
    /// </summary>
    [DebuggerStepThrough]
    private static void CheckDeviceEnumerator(ref int state, ref int result, ref int reserved, Exception exception, ref IEnumerator<ObservableDevice> deviceEnumerator, ref IEnumerator<ObservableInputStream> streamEnumerator, ChannelRoutingViewModel viewModel, List<ObservableDevice> addedDevices, List<ObservableDevice> removedDevices) => state = (deviceEnumerator != null ? 0 : 1) * 1 + 596;

    [DebuggerStepThrough]
    private static IRoutingItem? CheckItemExpanded(ref int state, ref int result, ref int reserved, ref ClusterItemsClosure closure, ref IList<IRoutingItem> items, ref CollapsableItem collapsableItem, bool flag, ObservableCluster cluster, ChannelRoutingViewModel viewModel)
    {
      // State is 438 for an expanded item and 437 for a collapsed one. No item is returned from
      // this step.
      state = (collapsableItem.IsExpanded ? 1 : 0) * 1 + 437;
      return null;
    }

    [DebuggerStepThrough]
    private static void CreateListenerItemsCacheInfo(
      ref int state,
      ref int result,
      ref int reserved,
      Exception exception,
      ref bool talkersChanged,
      ref bool listenersChanged,
      ref ItemsCacheInfo listenerCacheInfo,
      ref ItemsCacheInfo talkerCacheInfo,
      ref IEnumerator<ObservableDevice> enumerator,
      ref ObservableDevice device,
      ChannelRoutingViewModel viewModel,
      IList<ObservableDevice> devices)
    {
      // The listener snapshot is taken under ListenerChannelsColumnTag whether or not listeners
      // changed. The flag only chooses the next state: 377 when changed and 376 when not.
      listenerCacheInfo = viewModel.CreateItemsCacheInfo(viewModel.ListenerChannels, ListenerChannelsColumnTag);
      state = (listenersChanged ? 1 : 0) * 1 + 376;
    }

    [DebuggerStepThrough]
    private static void GetListenerCollapsableStream(
      ref int state,
      ref int result,
      ref int reserved,
      Exception exception,
      ref IReadOnlyCollection<MapChannelConnection> connections,
      ref IReadOnlyCollection<MapChannelConnection> otherConnections,
      ref IEnumerator<MapChannelConnection> enumerator,
      ref MultilistenerCollapsableStream listenerStream,
      ref MapChannelConnection connection,
      ref MultilistenerCollapsableStream targetStream,
      ChannelRoutingViewModel viewModel,
      IEnumerable<MapChannelConnection> sourceConnections)
    {
      // The `as` cast gives null when the listener item is not a MultilistenerCollapsableStream,
      // and the `!` only silences the nullable warning. State is 329 for a stream and 330
      // otherwise.
      listenerStream = (enumerator.Current.ListenerItem as MultilistenerCollapsableStream)!;
      state = (listenerStream != null ? 0 : 1) * 1 + 329;
    }

    [DebuggerStepThrough]
    private static void UpdateDeviceLockState(ref int state, ref int result, ref int reserved, ref object sender, PropertyChangedEventArgs args, ChannelRoutingViewModel viewModel)
    {
      // Any property change on the sender triggers the lock recomputation, because neither the
      // sender nor the event args are inspected.
      viewModel.UpdateIsSelectedDeviceLocked();
      result = 0;
    }

    [DebuggerStepThrough]
    private static void CompleteTextUpdate(
      ref int state,
      ref int result,
      ref int reserved,
      ChannelRoutingViewModel viewModel,
      string text)
    {
      // This only writes result 0 and does not read the text.
      result = 0;
    }

    /// <summary>
    /// List&lt;object&gt; does not override Equals, so the default comparer checks reference
    /// identity. The same instance gives state 517, while a new list with identical contents gives
    /// state 516.
    /// </summary>
    [DebuggerStepThrough]
    private static void CompareSelectedTypedTalkerStreams(ref int state, ref int result, ref int reserved, ChannelRoutingViewModel viewModel, List<object> value) => state = (EqualityComparer<List<object>>.Default.Equals(viewModel._selectedTypedTalkerStreams, value) ? 1 : 0) * 1 + 516;

    [DebuggerStepThrough]
    private static void ApplyDragDropHighlight(
      ref int state,
      ref int result,
      ref int reserved,
      Exception exception,
      ref IRoutingItem source,
      ref ChannelOperationResult operationResult,
      ref bool isValid,
      ref IEnumerator<IRoutingItem> enumerator,
      ref IRoutingItem current,
      ref DragSourceClosure sourceClosure,
      ref DragItemClosure itemClosure,
      ref DragTargetStreamClosure targetStreamClosure,
      ref DragPairClosure pairClosure,
      ref DragResultClosure resultClosure,
      ref HashSet<IRoutingItem> highlightedItems,
      ref IRoutingItem highlightedItem,
      IRoutingItem target,
      ChannelRoutingViewModel viewModel)
    {
      // The set of items collected during the drag pass is handed to the view model in one call,
      // and the step finishes with result 0.
      viewModel.SetDragDropHighlight(highlightedItems);
      result = 0;
    }

    [DebuggerStepThrough]
    private static void MoveNextDevice(
      ref int state,
      ref int result,
      ref int reserved,
      Exception exception,
      ref IEnumerator<ObservableDevice> deviceEnumerator,
      ref IEnumerator<ObservableInputStream> streamEnumerator,
      ChannelRoutingViewModel viewModel,
      List<ObservableDevice> addedDevices,
      List<ObservableDevice> removedDevices)
    {
      // With the -9 multiplier, a successful MoveNext gives state 585 and an exhausted device
      // enumerator gives state 594.
      state = (deviceEnumerator.MoveNext() ? 1 : 0) * -9 + 594;
    }

    [DebuggerStepThrough]
    private static bool ReturnUnhandled(
      ref int state,
      ref int result,
      ref int reserved,
      ref StatusItemClosure closure,
      ref CollapsableChannel channel,
      ref MultideviceCluster cluster,
      ref MultideviceCollapsableStream stream,
      ref MultideviceStreamChannel streamChannel,
      ref MultideviceStreamStatusItem statusItem,
      ref bool handled,
      ref DefaultInterpolatedStringHandler handler,
      string text,
      object value)
    {
      // This path reports the value as not handled and finishes with result 0.
      handled = false;
      result = 0;
      return handled;
    }

    [DebuggerStepThrough]
    private static void RemoveSimpleEventHandler(
      ref int state,
      ref int result,
      ref int reserved,
      ref EventHandler? current,
      ref EventHandler? original,
      ref EventHandler? updated,
      ChannelRoutingViewModel viewModel,
      EventHandler handler)
    {
      // Unlike RemoveScrollToItemRequestedHandler, this step does not read `_simpleEvent` itself.
      // `current` must already hold the field's value when the step is entered.
      original = current;
      updated = (EventHandler?)Delegate.Remove(original, handler);
      // If the exchange fails, CompareExchange stores the newer delegate into `current`, so a
      // repeated pass starts from the latest list.
      current = Interlocked.CompareExchange(ref viewModel._simpleEvent, updated, original);
      // State is 6 when the swap took effect and 5 when the field changed in between.
      state = (object?)current == original ? 6 : 5;
    }

    [DebuggerStepThrough]
    private static void SelectSingleTalkerCluster(ref int state, ref int result, ref int reserved, ref int count, ref Span<object> span, ref Span<object> secondSpan, ref Span<object> thirdSpan, IRoutingItem item, ChannelRoutingViewModel viewModel)
    {
      // SetCount sizes the list to one element without adding anything, and AsSpan exposes its
      // backing array so the item can be written in place. That span is only valid while the list
      // is not resized.
      count = 1;
      List<object> objectList = new List<object>(count);
      CollectionsMarshal.SetCount(objectList, count);
      span = CollectionsMarshal.AsSpan(objectList);
      span[0] = item;
      // A new single-item list is assigned each time, replacing the whole talker cluster selection
      // rather than editing the existing list.
      viewModel.SelectedTypedTalkerClusters = objectList;
      result = 0;
    }

    [DebuggerStepThrough]
    private static bool GetAreFiltersOpen(ref int state, ref int result, ref int reserved, ChannelRoutingViewModel viewModel)
    {
      // This reads the backing field directly, without a getter, and finishes with result 0.
      bool areFiltersOpen = viewModel._areFiltersOpen;
      result = 0;
      return areFiltersOpen;
    }

    [DebuggerStepThrough]
    private static IRelayCommand GetStreamConnectionDismissCommand(ref int state, ref int result, ref int reserved, ref RelayCommand command, ChannelRoutingViewModel viewModel)
    {
      // The command is created on first request, stored in its field and returned on every later
      // request, so all bindings share one instance.
      RelayCommand? dismissCommand = viewModel.teachingTipCbrStreamsStreamConnectionDismissCommand;
      if (dismissCommand == null)
      {
        RelayCommand relayCommand = new RelayCommand(new Action(viewModel.TeachingTipCbrStreamsStreamConnectionDismiss));
        command = relayCommand;
        viewModel.teachingTipCbrStreamsStreamConnectionDismissCommand = relayCommand;
        dismissCommand = command;
      }
      result = 0;
      return dismissCommand;
    }

    [DebuggerStepThrough]
    private static bool CompareConnectionEntityId(
      ref int state,
      ref int result,
      ref int reserved,
      ref ConnectionClosure closure,
      ref EntityId entityId,
      ref EntityId? listenerId,
      ref EntityId? talkerId,
      ConnectionData connection,
      ChannelRoutingViewModel viewModel)
    {
      // GetValueOrDefault substitutes default(EntityId) when talkerId is null. State is 725 on a
      // match and 724 otherwise, and the returned false is not the comparison result.
      state = (entityId == talkerId.GetValueOrDefault() ? 1 : 0) * 1 + 724;
      return false;
    }

    [DebuggerStepThrough]
    private static void AcceptTalkerChannelTeachingTip(ref int state, ref int result, ref int reserved, ChannelRoutingViewModel viewModel)
    {
      // The talker channel tip is accepted through the teaching tips service with the default
      // analytics behavior.
      viewModel._teachingTipsService.Accept(TeachingTip.CbrStreamsTalkerChannel, TeachingTipAnalyticsBehavior.Default);
      result = 0;
    }

    [DebuggerStepThrough]
    private static IRelayCommand GetTalkerChannelAcceptCommand(ref int state, ref int result, ref int reserved, ref RelayCommand command, ChannelRoutingViewModel viewModel)
    {
      // This command is built lazily and cached in the same way as the stream connection dismiss
      // command.
      RelayCommand? acceptCommand = viewModel.teachingTipCbrStreamsTalkerChannelAcceptCommand;
      if (acceptCommand == null)
      {
        RelayCommand relayCommand = new RelayCommand(new Action(viewModel.TeachingTipCbrStreamsTalkerChannelAccept));
        command = relayCommand;
        viewModel.teachingTipCbrStreamsTalkerChannelAcceptCommand = relayCommand;
        acceptCommand = command;
      }
      result = 0;
      return acceptCommand;
    }

    [DebuggerStepThrough]
    private static void AcceptListenerChannelTeachingTip(ref int state, ref int result, ref int reserved, ChannelRoutingViewModel viewModel)
    {
      // The listener channel tip is accepted through the teaching tips service with the default
      // analytics behavior.
      viewModel._teachingTipsService.Accept(TeachingTip.CbrStreamsListenerChannel, TeachingTipAnalyticsBehavior.Default);
      result = 0;
    }

    [DebuggerHidden]
    private static void InvalidateDataStateOnChange(ref int state, ref int result, ref int reserved, ref object sender, ChannelRoutingViewModel viewModel, PropertyChangedEventArgs args)
    {
      // Any property change on the sender invalidates the data state, because neither the sender
      // nor the event args are examined.
      viewModel.InvalidateDataState();
      result = 0;
    }

    /// <summary>
    /// The polarity is the reverse of CheckUpdateTalkers. State is 216 when listeners need updating
    /// and 217 when they do not.
    /// </summary>
    [DebuggerStepThrough]
    private static void CheckUpdateListeners(ref int state, ref int result, ref int reserved, ref CBRNavigationRequestData data, ref bool reloadTeachingTips, CBRUpdateStateData updateState, ChannelRoutingViewModel viewModel) => state = (updateState.UpdateListeners ? 0 : 1) * 1 + 216;

    [DebuggerStepThrough]
    private static NavigliObservableCollection<IRoutingItem> GetSecondRoutingItems(ref int state, ref int result, ref int reserved, ChannelRoutingViewModel viewModel)
    {
      // This reads the backing field directly, without a getter, and finishes with result 0.
      NavigliObservableCollection<IRoutingItem> navigliObservableCollection1 = viewModel._secondRoutingItems;
      result = 0;
      return navigliObservableCollection1;
    }

    [DebuggerHidden]
    private static void GetTargetCollapsableStream(ref int state, ref int result, ref int reserved, Exception exception, ref IRoutingItem source, ref ChannelOperationResult operationResult, ref bool isValid, ref IEnumerator<IRoutingItem> enumerator, ref IRoutingItem current, ref DragSourceClosure sourceClosure, ref DragItemClosure itemClosure, ref DragTargetStreamClosure targetStreamClosure, ref DragPairClosure pairClosure, ref DragResultClosure resultClosure, ref HashSet<IRoutingItem> highlightedItems, ref IRoutingItem highlightedItem, IRoutingItem target, ChannelRoutingViewModel viewModel)
    {
      // A new closure is made for each enumerated item, so any lambda built after this point
      // captures this item's stream rather than a later one.
      targetStreamClosure = new DragTargetStreamClosure();
      targetStreamClosure.collapsableTargetStream = current as MultilistenerCollapsableStream;
      // State is 651 when the current item is a MultilistenerCollapsableStream and 652 otherwise.
      state = (targetStreamClosure.collapsableTargetStream != null ? 0 : 1) * 1 + 651;
    }

    [DebuggerStepThrough]
    private static object? PreviewConnections(ref int state, ref int result, ref int reserved, ref IRoutingItem draggedItem, ref IRoutingItem targetItem, ref ChannelOperationResult operationResult, object sender, object args, ChannelRoutingViewModel viewModel)
    {
      // The selection passed to the preview depends on the dragging type. A default DiscardReason
      // means nothing was discarded and gives state 757, while any other reason gives state 758.
      operationResult = viewModel._channelConnectionsManager.GetConnectionsPreview(viewModel.GetSelectedItemsBasedOnDraggingType(draggedItem), targetItem);
      state = (operationResult.DiscardReason == default ? 0 : 1) * 1 + 757;
      return null;
    }

    [DebuggerStepThrough]
    private static void HideTeachingTips(ref int state, ref int result, ref int reserved, ref bool isVisible, ChannelRoutingViewModel viewModel)
    {
      // Because `isVisible` is false, every `&&` below short-circuits. ShouldShow is never called
      // here, and all four tip flags are set to false.
      bool flag = false;
      isVisible = flag;
      viewModel.TeachingTipCbrStreamsWelcomeIsVisible = isVisible && viewModel._teachingTipsService.ShouldShow(TeachingTip.CbrStreamsWelcome);
      viewModel.TeachingTipCbrStreamsTalkerChannelIsVisible = isVisible && viewModel._teachingTipsService.ShouldShow(TeachingTip.CbrStreamsTalkerChannel);
      viewModel.TeachingTipCbrStreamsStreamConnectionIsVisible = isVisible && viewModel._teachingTipsService.ShouldShow(TeachingTip.CbrStreamsStreamConnection);
      viewModel.TeachingTipCbrStreamsListenerChannelIsVisible = isVisible && viewModel._teachingTipsService.ShouldShow(TeachingTip.CbrStreamsListenerChannel);
      result = 0;
    }

    [DebuggerStepThrough]
    private static void RaiseSimpleEvent(ref int state, ref int result, ref int reserved, ChannelRoutingViewModel viewModel)
    {
      // The delegate is copied to a local first, so an unsubscribe on another thread between the
      // null check and the call cannot leave a null to invoke. Both paths end with result 0.
      EventHandler? handler = viewModel._simpleEvent;
      if (handler == null)
      {
        result = 0;
        return;
      }
      handler(viewModel, EventArgs.Empty);
      result = 0;
    }
}
