/*
 * Computes which routing items and map connections to highlight in the channel routing view, split
 * into small static steps that each do one piece of work and then either pick the following step
 * through nextState or finish by setting exitCode. Steps with the same parameter list belong to
 * one computation and share its locals by ref, so enumerators, query objects and partial results
 * made in one step are read, advanced and disposed in later ones. The work is mostly filtering
 * _routingVM.MapConnections and TalkerStreams, walking enumerators over the matches, and appending
 * items and connections to the highlight lists passed in by ref. An enumerator has to be opened
 * before any step that reads Current, calls MoveNext or disposes it.
 */
using ViewModels.RawView.Canvases;
using ViewModels.RawView.Visualization;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Model;
using Model.DynamicMappings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using ViewModels.CommonObservables;
using ViewModels.Navigation;
using ViewModels.Utils;

namespace ViewModels.ChannelBasedRouting
{
    public partial class ChannelRoutingViewModel : ObservableObject, IChannelRoutingViewModel, INavigationAware, IScrollViewerAware<double>
    {
        private sealed partial class ChannelBasedRoutingHighlightState
        {
            /// <summary>
            /// Expands each uint key in elements through mappingClosure.GetDeviceChannels and
            /// flattens every returned MultideviceStreamChannel into listenerElementsToHighlight,
            /// then goes on to step 116. elements is the lazy Where/Select query built in
            /// FindTalkerStreamMappings, so it runs again here against the stream's Mappings as
            /// they are now. An empty query adds nothing. For example, keys 2 and 5 that map to one
            /// and two channels add three items.
            /// </summary>
            private static void AddMappedDeviceChannels(
                ref int nextState,
                ref int exitCode,
                ref int resumeState,
                Exception? exception,
                ref FindForwardsListenerElements listenerElements,
                ref IEnumerator<ObservableOutputStream> streamsEnumerator,
                ref ClosureFindForwardsListenerElements closure,
                ref Func<KeyValuePair<uint, ObservableOutputCluster>, bool> filter,
                ref IEnumerable<uint> elements,
                ref FindForwardsListenerElementsState channelHighlightState,
                ref IEnumerable<MapChannelConnection> connectionsToFilter,
                ref IEnumerator<MultilistenerCollapsableStream> listenerStreamsEnumerator,
                ref TalkerChannelMappingClosure mappingClosure,
                ref IEnumerator<uint> elementsEnumerator,
                ref uint element,
                ref List<IRoutingItem> elementsToHighlight,
                ref List<MapChannelConnection> connectionsToHighlight,
                MultitalkerCluster rootCluster,
                ChannelBasedRoutingHighlightState highlightState,
                ref List<IRoutingItem> listenerElementsToHighlight,
                ref List<MapChannelConnection> listenerConnectionsToHighlight)
            {
                // SelectMany keeps the order of the keys and then the order of each key's
                // channels, so the appended items follow the filtered mapping order.
                listenerElementsToHighlight.AddRange(elements.SelectMany<uint, MultideviceStreamChannel>(mappingClosure.GetDeviceChannels));
                nextState = 116;
            }

            /// <summary>
            /// Does no work and changes no shared state. It only moves on to step 60, so
            /// enumerators and casts made by earlier steps stay in place for the steps that follow.
            /// </summary>
            private static void ContinueWithListenerChannel(
                ref int nextState,
                ref int exitCode,
                ref int resumeState,
                Exception? exception,
                ref MultitalkerCluster cluster,
                ref MultitalkerCollapsableChannel collapsableChannel,
                ref List<MultitalkerStreamChannel>.Enumerator streamChannelEnumerator,
                ref MultitalkerStreamChannel streamChannel,
                ref MultideviceStreamChannel deviceStreamChannel,
                ref MultitalkerCollapsableStream talkerStream,
                ref MultilistenerCollapsableStream listenerStream,
                ref MultilistenerCluster rootListenerCluster,
                ref int count,
                ref Span<MultideviceCluster> span,
                ref MultilistenerCollapsableChannel listenerChannel,
                ref List<MultilistenerStreamChannel>.Enumerator listenerStreamChannelEnumerator,
                ref MultilistenerStreamChannel listenerStreamChannel,
                ref List<IRoutingItem> elementsToHighlight,
                ref List<MapChannelConnection> connectionsToHighlight,
                IRoutingItem item,
                ChannelBasedRoutingHighlightState highlightState)
            {
                nextState = 60;
            }

            /// <summary>
            /// Picks between two paths based only on whether the owning highlight state has a
            /// current hover. A null CurrentHover leads to step 4 and any other value to step 5.
            /// Neither highlight list is touched here.
            /// </summary>
            private static void CheckCurrentHover(
                ref int nextState,
                ref int exitCode,
                ref int resumeState,
                Exception? exception,
                ref List<IRoutingItem> elementsToHighlight,
                ref List<MapChannelConnection> connectionsToHighlight,
                ref IEnumerator<IRoutingItem> elementsEnumerator,
                ref IEnumerator<MapChannelConnection> connectionsEnumerator,
                ChannelBasedRoutingHighlightState highlightState)
            {
                nextState = highlightState.CurrentHover == null ? 4 : 5;
            }

            /// <summary>
            /// Adds every connection that passes the filter to connectionsToHighlight in one call,
            /// then opens a second pass over the same query so that AddListenerOfConnection can add
            /// each connection's listener item one at a time.
            /// </summary>
            private static void AddFilteredConnections(
                ref int nextState,
                ref int exitCode,
                ref int resumeState,
                Exception? exception,
                ref ForwardConnectionsHighlightState highLightState,
                ref IEnumerable<MapChannelConnection> filtered,
                ref IEnumerator<MapChannelConnection> connectionsEnumerator,
                ref MapChannelConnection currentConnection,
                IRoutingItem item,
                ref List<IRoutingItem> elementsToHighlight,
                ChannelBasedRoutingHighlightState highlightState,
                ref List<MapChannelConnection> connectionsToHighlight)
            {
                // filtered is a lazy Where query, so AddRange runs the filter over MapConnections
                // here and the enumerator below runs it again. A connection that stops matching
                // between the two passes would be counted in one pass and not the other.
                connectionsToHighlight.AddRange(filtered);
                var enumerator = filtered.GetEnumerator();
                // The enumerator is kept in the shared ref slot so that later steps can advance it
                // and DisposeFilteredEnumerator can dispose it. Without this assignment those
                // steps would work on a stale or null enumerator.
                connectionsEnumerator = enumerator;
                nextState = 147;
            }

            /// <summary>
            /// Type test on the hovered item. When it is a MultilistenerCollapsableChannel, the
            /// cast result is kept in listenerChannel for the listener-channel steps and control
            /// goes to step 57. Any other item type, null included, goes to step 63.
            /// </summary>
            private static void CheckListenerChannel(
                ref int nextState,
                ref int exitCode,
                ref int resumeState,
                Exception? exception,
                ref MultitalkerCluster cluster,
                ref MultitalkerCollapsableChannel collapsableChannel,
                ref List<MultitalkerStreamChannel>.Enumerator streamChannelEnumerator,
                ref MultitalkerStreamChannel streamChannel,
                ref MultideviceStreamChannel deviceStreamChannel,
                ref MultitalkerCollapsableStream talkerStream,
                ref MultilistenerCollapsableStream listenerStream,
                ref MultilistenerCluster rootListenerCluster,
                ref int count,
                ref Span<MultideviceCluster> span,
                ref MultilistenerCollapsableChannel listenerChannel,
                ref List<MultilistenerStreamChannel>.Enumerator listenerStreamChannelEnumerator,
                ref MultilistenerStreamChannel listenerStreamChannel,
                ref List<IRoutingItem> elementsToHighlight,
                ref List<MapChannelConnection> connectionsToHighlight,
                IRoutingItem item,
                ChannelBasedRoutingHighlightState highlightState)
            {
                listenerChannel = item as MultilistenerCollapsableChannel;
                nextState = listenerChannel != null ? 57 : 63;
            }

            /// <summary>
            /// Ends the talker stream lookup with exit code 0. It leaves the lookup state and both
            /// highlight lists exactly as earlier steps left them.
            /// </summary>
            private static void LeaveTalkerStreamLookup(
                ref int nextState,
                ref int exitCode,
                ref int resumeState,
                ref TalkerStreamLookupState lookupState,
                int streamIndex,
                int channelIndex,
                ChannelBasedRoutingHighlightState highlightState,
                ref List<IRoutingItem> elementsToHighlight,
                ref List<MapChannelConnection> connectionsToHighlight)
            {
                exitCode = 0;
            }

            /// <summary>
            /// The only step shown that writes resumeState. It sets that to 29 together with
            /// exitCode 39 and leaves nextState alone, so the value of nextState from the previous
            /// step stays as it was.
            /// </summary>
            private static void EnterHighlightCleanup(
                ref int nextState,
                ref int exitCode,
                ref int resumeState,
                Exception? exception,
                ref List<IRoutingItem> elementsToHighlight,
                ref List<MapChannelConnection> connectionsToHighlight,
                ref IEnumerator<IRoutingItem> elementsEnumerator,
                ref IEnumerator<MapChannelConnection> connectionsEnumerator,
                ChannelBasedRoutingHighlightState highlightState)
            {
                exitCode = 39;
                resumeState = 29;
            }

            /// <summary>
            /// Starts the pair-wise highlight. It creates a fresh PairWiseHighlightState for this
            /// run, so nothing carries over from an earlier hover. It fills toCheck with the item
            /// and its children, adds the item itself as the first highlighted element, and builds
            /// a lazy filter over MapConnections. No connection is evaluated until a later step
            /// enumerates filtered.
            /// </summary>
            private static void FilterPairWiseConnections(
                ref int nextState,
                ref int exitCode,
                ref int resumeState,
                Exception? exception,
                ref PairWiseHighlightState highLightState,
                ref IEnumerable<MapChannelConnection> filtered,
                ref IEnumerator<MapChannelConnection> connectionsEnumerator,
                ref MapChannelConnection currentConnection,
                IRoutingItem item,
                ref List<IRoutingItem> elementsToHighlight,
                ChannelBasedRoutingHighlightState highlightState,
                ref List<MapChannelConnection> connectionsToHighlight)
            {
                var pairWiseState = new PairWiseHighlightState();
                highLightState = pairWiseState;

                // toCheck is assigned before the query object is built, so the state instance
                // whose ConnectionFilter the query holds already carries the full set of items
                // when the query is enumerated.
                highLightState.toCheck = GetThisAndChildren(item);
                // The hovered item is highlighted whether or not any connection passes the filter,
                // so a hover with no matching connections still marks the item itself.
                elementsToHighlight.Add(item);

                // The Where takes the ConnectionFilter method of this run's state object, so every
                // evaluation of the query is tied to this pair-wise state instance.
                var enumerable = highlightState._routingVM.MapConnections.Where(highLightState.ConnectionFilter);
                filtered = enumerable;
                nextState = 187;
            }

            /// <summary>
            /// Handles a hovered listener channel by passing its root listener cluster to
            /// FindElementsToHighlightFromListenerClusters, which takes a list of clusters. It
            /// wraps the single cluster in a one-element List&lt;MultideviceCluster&gt; and then
            /// ends with exit code 0. That the assignment compiles shows a MultilistenerCluster can
            /// be stored as a MultideviceCluster.
            /// </summary>
            private static void FindElementsFromListenerCluster(
                ref int nextState,
                ref int exitCode,
                ref int resumeState,
                Exception? exception,
                ref MultitalkerCluster cluster,
                ref MultitalkerCollapsableChannel collapsableChannel,
                ref List<MultitalkerStreamChannel>.Enumerator streamChannelEnumerator,
                ref MultitalkerStreamChannel streamChannel,
                ref MultideviceStreamChannel deviceStreamChannel,
                ref MultitalkerCollapsableStream talkerStream,
                ref MultilistenerCollapsableStream listenerStream,
                ref MultilistenerCluster rootListenerCluster,
                ref int count,
                ref Span<MultideviceCluster> span,
                ref MultilistenerCollapsableChannel listenerChannel,
                ref List<MultilistenerStreamChannel>.Enumerator listenerStreamChannelEnumerator,
                ref MultilistenerStreamChannel listenerStreamChannel,
                ref List<IRoutingItem> elementsToHighlight,
                ref List<MapChannelConnection> connectionsToHighlight,
                IRoutingItem item,
                ChannelBasedRoutingHighlightState highlightState)
            {
                var state = highlightState;
                var num = 1;
                count = num;
                // The capacity is set to exactly count, which is 1 here, so SetCount below needs
                // no reallocation.
                var list = new List<MultideviceCluster>(count);
                // SetCount makes the list's Count 1 without adding an element. Without it AsSpan
                // would return an empty span and the write to span[0] would throw
                // IndexOutOfRangeException.
                CollectionsMarshal.SetCount(list, count);
                // AsSpan exposes the list's backing array, so writing into span[0] stores the
                // cluster in the list itself rather than in a copy.
                var clusterSpan = CollectionsMarshal.AsSpan(list);
                span = clusterSpan;
                span[0] = rootListenerCluster;

                // Results are appended to the shared elementsToHighlight and
                // connectionsToHighlight lists, which are passed by ref, so the caller sees them
                // after this step ends.
                state.FindElementsToHighlightFromListenerClusters(list, ref elementsToHighlight, ref connectionsToHighlight);
                exitCode = 0;
            }

            /// <summary>
            /// Ends the forward listener-elements search with exit code 3. Whatever was gathered
            /// into the listener lists up to this point is left as it is.
            /// </summary>
            private static void LeaveListenerElementsSearch(
                ref int nextState,
                ref int exitCode,
                ref int resumeState,
                Exception? exception,
                ref FindForwardsListenerElements listenerElements,
                ref IEnumerator<ObservableOutputStream> streamsEnumerator,
                ref ClosureFindForwardsListenerElements closure,
                ref Func<KeyValuePair<uint, ObservableOutputCluster>, bool> filter,
                ref IEnumerable<uint> elements,
                ref FindForwardsListenerElementsState channelHighlightState,
                ref IEnumerable<MapChannelConnection> connectionsToFilter,
                ref IEnumerator<MultilistenerCollapsableStream> listenerStreamsEnumerator,
                ref TalkerChannelMappingClosure mappingClosure,
                ref IEnumerator<uint> elementsEnumerator,
                ref uint element,
                ref List<IRoutingItem> elementsToHighlight,
                ref List<MapChannelConnection> connectionsToHighlight,
                MultitalkerCluster rootCluster,
                ChannelBasedRoutingHighlightState highlightState,
                ref List<IRoutingItem> listenerElementsToHighlight,
                ref List<MapChannelConnection> listenerConnectionsToHighlight)
            {
                exitCode = 3;
            }

            /// <summary>
            /// Opens an enumerator over the filtered mapping keys and stores it in
            /// elementsEnumerator, so that later steps can read each element. Because elements is
            /// lazy, this runs the Where/Select over the stream's Mappings once more, after the
            /// Any() call in FindTalkerStreamMappings. Control then goes to step 117.
            /// </summary>
            private static void StartMappingEnumeration(
                ref int nextState,
                ref int exitCode,
                ref int resumeState,
                Exception? exception,
                ref FindForwardsListenerElements listenerElements,
                ref IEnumerator<ObservableOutputStream> streamsEnumerator,
                ref ClosureFindForwardsListenerElements closure,
                ref Func<KeyValuePair<uint, ObservableOutputCluster>, bool> filter,
                ref IEnumerable<uint> elements,
                ref FindForwardsListenerElementsState channelHighlightState,
                ref IEnumerable<MapChannelConnection> connectionsToFilter,
                ref IEnumerator<MultilistenerCollapsableStream> listenerStreamsEnumerator,
                ref TalkerChannelMappingClosure mappingClosure,
                ref IEnumerator<uint> elementsEnumerator,
                ref uint element,
                ref List<IRoutingItem> elementsToHighlight,
                ref List<MapChannelConnection> connectionsToHighlight,
                MultitalkerCluster rootCluster,
                ChannelBasedRoutingHighlightState highlightState,
                ref List<IRoutingItem> listenerElementsToHighlight,
                ref List<MapChannelConnection> listenerConnectionsToHighlight)
            {
                var enumerator = elements.GetEnumerator();
                elementsEnumerator = enumerator;
                nextState = 117;
            }

            /// <summary>
            /// Finds the talker side of connections for one device stream channel. It creates a
            /// fresh FindForwardDeviceElementsHighlightState, puts the channel into it, and then
            /// opens an enumerator over MapConnections filtered by that state's FindFilter. The
            /// enumerator is stored for AddTalkerOfConnection to walk, and control goes to step 98.
            /// </summary>
            private static void StartDeviceConnectionEnumeration(
                ref int nextState,
                ref int exitCode,
                ref int resumeState,
                Exception? exception,
                ref FindForwardDeviceElementsHighlightState channelHighlightState,
                ref IEnumerator<MapChannelConnection> enumerator,
                ref MapChannelConnection connection,
                MultideviceStreamChannel deviceStreamChannel,
                ChannelBasedRoutingHighlightState highlightState,
                ref List<IRoutingItem> elementsToHighlight,
                ref List<MapChannelConnection> connectionsToHighlight)
            {
                var deviceState = new FindForwardDeviceElementsHighlightState();
                channelHighlightState = deviceState;
                // The channel is assigned before the query and its enumerator are created, so the
                // state object whose FindFilter the query holds already carries it for every
                // connection the enumerator tests.
                channelHighlightState.deviceStreamChannel = deviceStreamChannel;
                var connectionsEnumerator = highlightState._routingVM.MapConnections.Where(channelHighlightState.FindFilter).GetEnumerator();
                enumerator = connectionsEnumerator;
                nextState = 98;
            }

            /// <summary>
            /// For the listener stream of the current connection, asks
            /// FindForwardsElementsToHighlightFromListenerStreamChannel for forward elements, keyed
            /// by the listener stream's Index and the device channel's Index. It merges the two
            /// result lists into the forward accumulators and then advances connectionsEnumerator.
            /// More connections lead to step 85 and an exhausted enumerator leads to step 92.
            /// </summary>
            private static void AddForwardListenerElements(
                ref int nextState,
                ref int exitCode,
                ref int resumeState,
                Exception? exception,
                ref FindForwardListenerElementsToHighlightState channelHighlightState,
                ref IEnumerable<MapChannelConnection> matching,
                ref IEnumerator<MapChannelConnection> connectionsEnumerator,
                ref MultilistenerCollapsableStream listenerStream,
                ref List<IRoutingItem> stateToHighlight,
                ref List<MapChannelConnection> connectionsToHighlight,
                MultitalkerCollapsableStream talkerStream,
                ChannelBasedRoutingHighlightState highlightState,
                ref List<MapChannelConnection> forwardConnectionsInHighlight,
                MultideviceStreamChannel deviceStreamChannel,
                ref List<IRoutingItem> forwardListenerStateToHighlight)
            {
                // Both results are out parameters, so each call replaces stateToHighlight and
                // connectionsToHighlight with new lists rather than adding to them. That is why
                // they are copied into the forward lists right away; skipping the copy would lose
                // every result but the last.
                highlightState.FindForwardsElementsToHighlightFromListenerStreamChannel(listenerStream.Index, deviceStreamChannel.Index, out stateToHighlight, out connectionsToHighlight);
                forwardListenerStateToHighlight.AddRange(stateToHighlight);
                forwardConnectionsInHighlight.AddRange(connectionsToHighlight);
                // The advance happens after the current connection is fully processed, so a
                // connection is never skipped. The last connection is handled before MoveNext
                // returns false.
                nextState = connectionsEnumerator.MoveNext() ? 85 : 92;
            }

            /// <summary>
            /// Reads the current connection and keeps it, then tests whether its talker side is a
            /// MultitalkerCollapsableStream. When it is, the cast stream is kept in talkerStream
            /// and control goes to step 160. A talker of any other type, or null, leads to step
            /// 165, so that connection takes the other path.
            /// </summary>
            private static void ReadTalkerStreamConnection(
                ref int nextState,
                ref int exitCode,
                ref int resumeState,
                Exception? exception,
                ref TalkerStreamConnectionsState connectionsState,
                ref IEnumerator<MapChannelConnection> connectionsEnumerator,
                ref MapChannelConnection currentConnection,
                ref MultitalkerCollapsableStream talkerStream,
                ref List<IRoutingItem> elementsToHighlight,
                ref List<MapChannelConnection> connectionsToHighlight,
                MultilistenerCollapsableStream listenerStream,
                ChannelBasedRoutingHighlightState highlightState,
                ref List<MapChannelConnection> connectionsToHighlight2,
                int i,
                ref List<IRoutingItem> elementsToHighlight2)
            {
                currentConnection = connectionsEnumerator.Current;
                talkerStream = currentConnection.TalkerItem as MultitalkerCollapsableStream;
                nextState = talkerStream != null ? 160 : 165;
            }

            /// <summary>
            /// Null check on the pair-wise connections enumerator. Step 184 is taken when an
            /// enumerator has been stored and step 185 when the slot is still null, which separates
            /// a run that opened the enumeration from one that never reached it.
            /// </summary>
            private static void CheckPairWiseEnumerator(
                ref int nextState,
                ref int exitCode,
                ref int resumeState,
                Exception? exception,
                ref PairWiseHighlightState highLightState,
                ref IEnumerable<MapChannelConnection> filtered,
                ref IEnumerator<MapChannelConnection> connectionsEnumerator,
                ref MapChannelConnection currentConnection,
                IRoutingItem item,
                ref List<IRoutingItem> elementsToHighlight,
                ChannelBasedRoutingHighlightState highlightState,
                ref List<MapChannelConnection> connectionsToHighlight)
            {
                nextState = connectionsEnumerator != null ? 184 : 185;
            }

            /// <summary>
            /// Advances the listener stream-channel enumerator. More channels lead to step 59 and
            /// the end of the list leads to step 61. List&lt;T&gt;.Enumerator is a struct, so it is
            /// passed by ref to make MoveNext move the caller's copy. Advancing a copy would leave
            /// the shared enumerator where it was and the loop would never finish.
            /// </summary>
            private static void MoveToNextListenerStreamChannel(
                ref int nextState,
                ref int exitCode,
                ref int resumeState,
                Exception? exception,
                ref MultitalkerCluster cluster,
                ref MultitalkerCollapsableChannel collapsableChannel,
                ref List<MultitalkerStreamChannel>.Enumerator streamChannelEnumerator,
                ref MultitalkerStreamChannel streamChannel,
                ref MultideviceStreamChannel deviceStreamChannel,
                ref MultitalkerCollapsableStream talkerStream,
                ref MultilistenerCollapsableStream listenerStream,
                ref MultilistenerCluster rootListenerCluster,
                ref int count,
                ref Span<MultideviceCluster> span,
                ref MultilistenerCollapsableChannel listenerChannel,
                ref List<MultilistenerStreamChannel>.Enumerator listenerStreamChannelEnumerator,
                ref MultilistenerStreamChannel listenerStreamChannel,
                ref List<IRoutingItem> elementsToHighlight,
                ref List<MapChannelConnection> connectionsToHighlight,
                IRoutingItem item,
                ChannelBasedRoutingHighlightState highlightState)
            {
                nextState = listenerStreamChannelEnumerator.MoveNext() ? 59 : 61;
            }

            /// <summary>
            /// Disposes the connections enumerator and ends with exit code 2. Dispose is called on
            /// it directly, so this step must only run on a path where the enumerator has been
            /// assigned.
            /// </summary>
            private static void DisposeConnectionsEnumerator(
                ref int nextState,
                ref int exitCode,
                ref int resumeState,
                Exception? exception,
                ref List<IRoutingItem> elementsToHighlight,
                ref List<MapChannelConnection> connectionsToHighlight,
                ref IEnumerator<IRoutingItem> elementsEnumerator,
                ref IEnumerator<MapChannelConnection> connectionsEnumerator,
                ChannelBasedRoutingHighlightState highlightState)
            {
                connectionsEnumerator.Dispose();
                exitCode = 2;
            }

            /// <summary>
            /// Handles one root cluster per visit. It reads the cluster the enumerator is
            /// positioned on, adds that cluster's backward elements and connections based on the
            /// map lines, and then advances. More clusters lead back to step 75 and the end leads
            /// to step 77. Current is read before MoveNext, so the step expects an earlier MoveNext
            /// that returned true.
            /// </summary>
            private static void FindBackwardElementsOfRootCluster(
                ref int nextState,
                ref int exitCode,
                ref int resumeState,
                Exception? exception,
                ref FindBackwardsDeviceElementsToHighlightState findBackwardsDeviceElementsToHighlightState,
                ref FindBackwardElementsToHighlightState findBackwardElementsToHighlightState,
                ref ISet<ChannelMapping> checkedMapping,
                ref IEnumerable<MultilistenerCollapsableStream> channels,
                ref IEnumerator<ChannelMapping> enumerator,
                ref FindBackwardStreamChannelsState backwardStreamChannelState,
                ref IEnumerator<MultideviceCluster> rootClustersEnumerator,
                ref MultideviceCluster rootCluster,
                ChannelBasedRoutingHighlightState highlightState,
                IList<MultideviceCluster> rootClusters,
                ref List<IRoutingItem> itemsToHighlight,
                ref List<MapChannelConnection> connectionsToHighlight)
            {
                rootCluster = rootClustersEnumerator.Current;
                // Items and connections are appended by ref into the same two lists for every root
                // cluster, so the results of all clusters pile up in one pair of lists.
                highlightState.FindBackwardElementsToHighlightBasedOnLines(rootCluster, ref itemsToHighlight, ref connectionsToHighlight);
                nextState = rootClustersEnumerator.MoveNext() ? 75 : 77;
            }

            /// <summary>
            /// Builds, for the current output stream, the query of mapping keys that pass the
            /// listener-elements filter. It then branches on whether that query yields anything:
            /// step 111 when it does and step 129 when it does not. For example, Mappings {3: a, 7:
            /// b} where the filter accepts only the pair with key 7 give elements = [7], so Any()
            /// is true and control goes to step 111.
            /// </summary>
            private static void FindTalkerStreamMappings(
                ref int nextState,
                ref int exitCode,
                ref int resumeState,
                Exception? exception,
                ref FindForwardsListenerElements listenerElements,
                ref IEnumerator<ObservableOutputStream> streamsEnumerator,
                ref ClosureFindForwardsListenerElements closure,
                ref Func<KeyValuePair<uint, ObservableOutputCluster>, bool> filter,
                ref IEnumerable<uint> elements,
                ref FindForwardsListenerElementsState channelHighlightState,
                ref IEnumerable<MapChannelConnection> connectionsToFilter,
                ref IEnumerator<MultilistenerCollapsableStream> listenerStreamsEnumerator,
                ref TalkerChannelMappingClosure mappingClosure,
                ref IEnumerator<uint> elementsEnumerator,
                ref uint element,
                ref List<IRoutingItem> elementsToHighlight,
                ref List<MapChannelConnection> connectionsToHighlight,
                MultitalkerCluster rootCluster,
                ChannelBasedRoutingHighlightState highlightState,
                ref List<IRoutingItem> listenerElementsToHighlight,
                ref List<MapChannelConnection> listenerConnectionsToHighlight)
            {
                // A new ClosureFindForwardsListenerElements is made for each stream, so each one
                // holds its own current stream together with the shared search state.
                var newClosure = new ClosureFindForwardsListenerElements();
                closure = newClosure;
                closure.state = listenerElements;
                closure.stream = streamsEnumerator.Current;

                var mappings = closure.stream.Mappings;
                var mappingFilter = closure.state.FindMapping;
                // The filter delegate is built once and cached on the shared search state in
                // FindMapping. The first stream creates it from InvokeFilter and stores it, and
                // every later stream reuses the same delegate instead of allocating a new one.
                if (mappingFilter is null)
                {
                    var elementsState = closure.state;
                    var newFilter = new Func<KeyValuePair<uint, ObservableOutputCluster>, bool>(closure.state.InvokeFilter);
                    filter = newFilter;
                    elementsState.FindMapping = newFilter;
                    mappingFilter = filter;
                }

                // The key selector is cached the same way in the static
                // KeySelectors.SelectKeyFunc, which is filled on first use and reused afterwards.
                // The Select maps each kept pair to its uint key.
                var enumerable = mappings.Where(mappingFilter).Select(KeySelectors.SelectKeyFunc ?? (KeySelectors.SelectKeyFunc = KeySelectors.Instance.SelectKey));
                elements = enumerable;
                // Any() runs the lazy query only until it finds the first match. Later steps
                // enumerate it again from the start rather than reusing this result.
                nextState = elements.Any() ? 111 : 129;
            }

            /// <summary>
            /// Looks up the first item in TalkerStreams that passes lookupState.Matches and keeps
            /// it in lookupState.target. FirstOrDefault returns null when nothing matches,
            /// including when TalkerStreams is empty, so a found stream leads to step 175 and a
            /// missing one to step 176.
            /// </summary>
            private static void FindTargetTalkerStream(
                ref int nextState,
                ref int exitCode,
                ref int resumeState,
                ref TalkerStreamLookupState lookupState,
                int streamIndex,
                int channelIndex,
                ChannelBasedRoutingHighlightState highlightState,
                ref List<IRoutingItem> elementsToHighlight,
                ref List<MapChannelConnection> connectionsToHighlight)
            {
                lookupState.target = highlightState._routingVM.TalkerStreams.FirstOrDefault<IRoutingItem>(lookupState.Matches);
                nextState = lookupState.target != null ? 175 : 176;
            }

            /// <summary>
            /// Null check on the descendants enumerator, leading to step 196 when one exists and
            /// 197 when it does not. The step only chooses a path, so it returns default, which is
            /// null, instead of a result list.
            /// </summary>
            private static List<IRoutingItem> CheckDescendantsEnumerator(
                ref int nextState,
                ref int exitCode,
                ref int resumeState,
                Exception? exception,
                ref CollapsableItem collapsable,
                ref IRoutingItem child,
                ref IReadOnlyList<IRoutingItem> children,
                ref int childIndex,
                ref List<IRoutingItem> result,
                ref Span<IRoutingItem> resultSpan,
                ref int resultCount,
                ref IEnumerator<IRoutingItem> descendantsEnumerator,
                ref IRoutingItem descendant,
                ref List<IRoutingItem> singleResult,
                ref Span<IRoutingItem> singleSpan,
                IRoutingItem item)
            {
                nextState = descendantsEnumerator != null ? 196 : 197;
                return default;
            }

            /// <summary>
            /// For a hovered talker stream channel, first adds the forward highlights and then the
            /// backward ones into the same two lists, and ends with exit code 0. Both calls append
            /// by ref into shared lists, so forward results come before backward results in list
            /// order and both reach the caller.
            /// </summary>
            private static void FindElementsFromTalkerStreamChannel(
                ref int nextState,
                ref int exitCode,
                ref int resumeState,
                ChannelBasedRoutingHighlightState highlightState,
                MultideviceStreamChannel deviceStreamChannel,
                MultitalkerCollapsableStream talkerStream,
                ref List<IRoutingItem> elementsToHighlight,
                ref List<MapChannelConnection> connections)
            {
                highlightState.FindForwardElementsToHighlightFromTalkerStreamChannel(deviceStreamChannel, talkerStream, ref elementsToHighlight, ref connections);
                highlightState.FindBackwardElementsToHighlightFromTalkerStreamChannel(deviceStreamChannel, talkerStream, ref elementsToHighlight, ref connections);
                exitCode = 0;
            }

            /// <summary>
            /// Passes the hovered listener stream channel and its stream to
            /// FindElementsToHighlightFromListenerStreamChannel, which appends into the shared
            /// highlight lists by ref. It then ends with exit code 0.
            /// </summary>
            private static void FindElementsFromListenerStreamChannel(
                ref int nextState,
                ref int exitCode,
                ref int resumeState,
                Exception? exception,
                ref MultitalkerCluster cluster,
                ref MultitalkerCollapsableChannel collapsableChannel,
                ref List<MultitalkerStreamChannel>.Enumerator streamChannelEnumerator,
                ref MultitalkerStreamChannel streamChannel,
                ref MultideviceStreamChannel deviceStreamChannel,
                ref MultitalkerCollapsableStream talkerStream,
                ref MultilistenerCollapsableStream listenerStream,
                ref MultilistenerCluster rootListenerCluster,
                ref int count,
                ref Span<MultideviceCluster> span,
                ref MultilistenerCollapsableChannel listenerChannel,
                ref List<MultilistenerStreamChannel>.Enumerator listenerStreamChannelEnumerator,
                ref MultilistenerStreamChannel listenerStreamChannel,
                ref List<IRoutingItem> elementsToHighlight,
                ref List<MapChannelConnection> connections,
                IRoutingItem item,
                ChannelBasedRoutingHighlightState highlightState)
            {
                highlightState.FindElementsToHighlightFromListenerStreamChannel(deviceStreamChannel, listenerStream, ref elementsToHighlight, ref connections);
                exitCode = 0;
            }

            /// <summary>
            /// Null check on the output-streams enumerator, leading to step 132 when one was opened
            /// and 133 when the slot is null. This lets later steps tell whether there is an
            /// enumerator to walk or dispose.
            /// </summary>
            private static void CheckStreamsEnumerator(
                ref int nextState,
                ref int exitCode,
                ref int resumeState,
                Exception? exception,
                ref FindForwardsListenerElements listenerElements,
                ref IEnumerator<ObservableOutputStream> streamsEnumerator,
                ref ClosureFindForwardsListenerElements closure,
                ref Func<KeyValuePair<uint, ObservableOutputCluster>, bool> filter,
                ref IEnumerable<uint> elements,
                ref FindForwardsListenerElementsState channelHighlightState,
                ref IEnumerable<MapChannelConnection> connectionsToFilter,
                ref IEnumerator<MultilistenerCollapsableStream> listenerStreamsEnumerator,
                ref TalkerChannelMappingClosure mappingClosure,
                ref IEnumerator<uint> elementsEnumerator,
                ref uint element,
                ref List<IRoutingItem> elementsToHighlight,
                ref List<MapChannelConnection> connectionsToHighlight,
                MultitalkerCluster rootCluster,
                ChannelBasedRoutingHighlightState highlightState,
                ref List<IRoutingItem> listenerElementsToHighlight,
                ref List<MapChannelConnection> listenerConnectionsToHighlight)
            {
                nextState = streamsEnumerator != null ? 132 : 133;
            }

            /// <summary>
            /// Ends with exit code 2, the same code DisposeConnectionsEnumerator sets, but without
            /// disposing anything. It leaves the enumerators and both lists as they are.
            /// </summary>
            private static void LeaveHighlightCleanup(
                ref int nextState,
                ref int exitCode,
                ref int resumeState,
                Exception? exception,
                ref List<IRoutingItem> elementsToHighlight,
                ref List<MapChannelConnection> connectionsToHighlight,
                ref IEnumerator<IRoutingItem> elementsEnumerator,
                ref IEnumerator<MapChannelConnection> connectionsEnumerator,
                ChannelBasedRoutingHighlightState highlightState)
            {
                exitCode = 2;
            }

            /// <summary>
            /// Walks the enumerator opened in AddFilteredConnections and adds each connection's
            /// listener side to the highlighted elements. The connection itself is not added here
            /// because the AddRange in AddFilteredConnections already did that. More connections
            /// lead to step 148 and the end leads to step 150.
            /// </summary>
            private static void AddListenerOfConnection(
                ref int nextState,
                ref int exitCode,
                ref int resumeState,
                Exception? exception,
                ref ForwardConnectionsHighlightState highLightState,
                ref IEnumerable<MapChannelConnection> filtered,
                ref IEnumerator<MapChannelConnection> connectionsEnumerator,
                ref MapChannelConnection currentConnection,
                IRoutingItem item,
                ref List<IRoutingItem> elementsToHighlight,
                ChannelBasedRoutingHighlightState highlightState,
                ref List<MapChannelConnection> connectionsToHighlight)
            {
                // Current is read before MoveNext, so this step expects the enumerator to be on a
                // valid element already, placed there by an earlier MoveNext that returned true.
                var connection = connectionsEnumerator.Current;
                currentConnection = connection;
                elementsToHighlight.Add(currentConnection.ListenerItem);
                nextState = connectionsEnumerator.MoveNext() ? 148 : 150;
            }

            /// <summary>
            /// Bounds check before reading a child of the talker stream at index i. For example,
            /// with ChildItems.Count == 2, i == 1 leads to step 162, while i == 2 leads to step 164
            /// and no read takes place. Skipping this check would let an index equal to Count reach
            /// the indexer and throw.
            /// </summary>
            private static void CheckChildIndex(
                ref int nextState,
                ref int exitCode,
                ref int resumeState,
                Exception? exception,
                ref TalkerStreamConnectionsState connectionsState,
                ref IEnumerator<MapChannelConnection> connectionsEnumerator,
                ref MapChannelConnection currentConnection,
                ref MultitalkerCollapsableStream talkerStream,
                ref List<IRoutingItem> elementsToHighlight,
                ref List<MapChannelConnection> connectionsToHighlight,
                MultilistenerCollapsableStream listenerStream,
                ChannelBasedRoutingHighlightState highlightState,
                ref List<MapChannelConnection> connectionsToHighlight2,
                int i,
                ref List<IRoutingItem> elementsToHighlight2)
            {
                nextState = talkerStream.ChildItems.Count > i ? 162 : 164;
            }

            /// <summary>
            /// Does no work except move on to step 193 in the descendants collection. Like the
            /// other branching step of this computation, it returns default, which is null.
            /// </summary>
            private static List<IRoutingItem> ContinueDescendantsCollection(
                ref int nextState,
                ref int exitCode,
                ref int resumeState,
                Exception? exception,
                ref CollapsableItem collapsable,
                ref IRoutingItem child,
                ref IReadOnlyList<IRoutingItem> children,
                ref int childIndex,
                ref List<IRoutingItem> result,
                ref Span<IRoutingItem> resultSpan,
                ref int resultCount,
                ref IEnumerator<IRoutingItem> descendantsEnumerator,
                ref IRoutingItem descendant,
                ref List<IRoutingItem> singleResult,
                ref Span<IRoutingItem> singleSpan,
                IRoutingItem item)
            {
                nextState = 193;
                return default;
            }

            /// <summary>
            /// Moves to step 181 and changes none of the pair-wise state, the filtered query or the
            /// lists.
            /// </summary>
            private static void GoToPairWiseEnumeration(
                ref int nextState,
                ref int exitCode,
                ref int resumeState,
                Exception? exception,
                ref PairWiseHighlightState highLightState,
                ref IEnumerable<MapChannelConnection> filtered,
                ref IEnumerator<MapChannelConnection> connectionsEnumerator,
                ref MapChannelConnection currentConnection,
                IRoutingItem item,
                ref List<IRoutingItem> elementsToHighlight,
                ChannelBasedRoutingHighlightState highlightState,
                ref List<MapChannelConnection> connectionsToHighlight)
            {
                nextState = 181;
            }

            /// <summary>
            /// Adds the talker side and the connection itself for each connection that passes
            /// FindFilter, one at a time as the enumerator advances. More connections lead to step
            /// 99 and the end leads to step 101. Current is read before MoveNext, so an earlier
            /// MoveNext must already have placed the enumerator on the first match.
            /// </summary>
            private static void AddTalkerOfConnection(
                ref int nextState,
                ref int exitCode,
                ref int resumeState,
                Exception? exception,
                ref FindForwardDeviceElementsHighlightState channelHighlightState,
                ref IEnumerator<MapChannelConnection> enumerator,
                ref MapChannelConnection connection,
                MultideviceStreamChannel deviceStreamChannel,
                ChannelBasedRoutingHighlightState highlightState,
                ref List<IRoutingItem> elementsToHighlight,
                ref List<MapChannelConnection> connectionsToHighlight)
            {
                var connection2 = enumerator.Current;
                connection = connection2;
                elementsToHighlight.Add(connection.TalkerItem);
                connectionsToHighlight.Add(connection);
                nextState = enumerator.MoveNext() ? 99 : 101;
            }

            private static void DisposeFilteredEnumerator(
                ref int nextState,
                ref int exitCode,
                ref int resumeState,
                Exception? exception,
                ref ForwardConnectionsHighlightState highLightState,
                ref IEnumerable<MapChannelConnection> filtered,
                ref IEnumerator<MapChannelConnection> connectionsEnumerator,
                ref MapChannelConnection currentConnection,
                IRoutingItem item,
                ref List<IRoutingItem> elementsToHighlight,
                ChannelBasedRoutingHighlightState highlightState,
                ref List<MapChannelConnection> connectionsToHighlight)
            {
                // Disposes the enumerator opened in AddFilteredConnections and ends with exit code
                // 1. It calls Dispose on it directly, so it belongs only on paths where that
                // enumerator has been assigned.
                connectionsEnumerator.Dispose();
                exitCode = 1;
            }
        }
    }
}
