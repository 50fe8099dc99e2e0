/*
 * Works out which routing items and map channel connections to highlight on the channel-based
 * routing diagram when a device is selected. FindForwardElementsToHighlightForDevice is the entry
 * point: it branches on whether the device's container is a talker cluster or a listener cluster,
 * runs a line-based search, and appends a stream-based search when the view model shows streams.
 * The search methods grow a set of items to check until a pass adds nothing more. They call one
 * another, reaching FindForwardsElementsToHighlightFromListenerStreamChannel directly or through
 * FindForwardElementsFromConnection. Each merges its lines into the shared
 * _currentHighlightedLines field, which later passes and calls read back. Results come back as new
 * lists through out parameters, and callers concatenate them.
 */
using ViewModels.RawView.Visualization;
using CommunityToolkit.Mvvm.ComponentModel;
using Model.DynamicMappings;
using ViewModels.CommonObservables;
using ViewModels.Navigation;
using ViewModels.Utils;

namespace ViewModels.ChannelBasedRouting;

/// <summary>
/// ViewModel dynamicznych mapowań opartych na kanałach
/// </summary>
public partial class ChannelRoutingViewModel : ObservableObject, IChannelRoutingViewModel, INavigationAware, IScrollViewerAware<double>
{
    /// <summary>
    /// Powiązanie stanu zaznaczonych elementów na schemacie
    /// </summary>
    private sealed partial class ChannelBasedRoutingHighlightState
    {
        /// <summary>
        /// Odnajduje elementów wykresu do podświetlenia na podstawie reprezentacji urządzenia <paramref name="device"/>
        /// </summary>
        /// <param name="device"></param>
        /// <param name="forwardItems">Elementy do podświetlenia</param>
        /// <param name="forwardConnections">Połączenia do podświetlenia</param>
        private void FindForwardElementsToHighlightForDevice(ObservableDevice device, out List<IRoutingItem> forwardItems,
            out List<MapChannelConnection> forwardConnections)
        {
            // Both outputs start empty, so a device in neither kind of cluster yields empty lists,
            // and the stream phase below can append to them.
            forwardItems = [];
            forwardConnections = [];

            // A non-null talker cluster chooses the talker path, and the listener cluster is then
            // never looked up.
            MultitalkerCluster? talkerCluster = device.Container.ForTalker();
            if (talkerCluster is not null)
            {
                // The collapsable channel is looked up through the selected talker; if it is not
                // found, the line-based phase leaves both lists empty.
                if(TryFindCollapsableChannelItem(this._routingVM.HorizontalItems.SelectedTalker, talkerCluster, 
                       out var collapsableChannelItem))
                    this.FindForwardElementsToHighlightBasedOnLines((MultitalkerCollapsableChannel)collapsableChannelItem!,
                        out forwardItems, out forwardConnections);
            } 
            else
            {
                // The listener check only runs for a device that is not a talker; the device's own
                // vertical routing item is then searched as a collapsable channel.
                MultilistenerCluster? listenerCluster = device.Container.ForListener();
                if (listenerCluster is not null)
                    this.FindForwardElementsToHighlightBasedOnLines((MultilistenerCollapsableChannel)device.VerticalRoutingItem!,
                    out forwardItems, out forwardConnections);
            }

            // Stream highlighting runs only when the view model shows streams; otherwise the
            // line-based result is returned unchanged.
            if (!this._routingVM.ShowStreams)
                return;

            // Separate lists are needed because an out argument replaces the list it receives, so
            // passing forwardItems directly would discard the line-based results.
            List<IRoutingItem> streamItems = [];
            List<MapChannelConnection> streamConnections = [];
            if (talkerCluster is not null) this.FindForwardsElementsToHighlightFromTalkerCluster(talkerCluster, out streamItems, out streamConnections);
            else 
            {
                // The listener cluster is fetched again because the earlier lookup was scoped to
                // its else block.
                MultilistenerCluster? listenerCluster = device.Container.ForListener();
                if (listenerCluster is not null) this.FindForwardsElementsToHighlightFromListenerCluster(listenerCluster, out streamItems, out streamConnections);
            }
            // Stream results go after the line-based ones in both lists.
            forwardItems.AddRange(streamItems);
            forwardConnections.AddRange(streamConnections);
        }

        /// <summary>
        /// Odnajduje elementy przekierowań dla zdywersyfikowanego urządzenia-nadajnika <paramref name="talkerCollapsableChannel"/>
        /// </summary>
        /// <param name="talkerCollapsableChannel"></param>
        /// <param name="forwardItems">Elementy do podświetlenia</param>
        /// <param name="forwardConnections">Połączenia do podświetlenia</param>
        private void FindForwardElementsToHighlightBasedOnLines(MultitalkerCollapsableChannel talkerCollapsableChannel,
            out List<IRoutingItem> forwardItems, out List<MapChannelConnection> forwardConnections)
        {
            // Fills both lists in two phases: a per-stream search over every listener output
            // channel, then an expansion from the lines of the selected listeners until a pass
            // stops growing the set of items to check.
            forwardItems = [];
            forwardConnections = [];

            // For each selected listener, the first device of every output assignment list is
            // taken; connections on these devices seed the highlighted lines.
            List<ObservableDevice> highlightedDevices = [.. this._routingVM.SelectedListeners.SelectMany(li => li.Container.OutputAssignments.Values.Select(cl =>
                cl[0]))];
            List<MapChannelConnection> highlightedDeviceLines = [.. this._routingVM.MapConnections.Where(mc => highlightedDevices.Contains(mc.Device))];
            // Every diversifying stream of the talker channel is highlighted and then searched
            // once for each output channel of each selected listener.
            foreach (MultidiversifyingStreamChannel listenerStream in talkerCollapsableChannel.DiversifyingStreamsItems)
            {
                forwardItems.Add(listenerStream);

                // Each channel is an output assignment key shifted by the talker channel index;
                // for example, key 4 with talker index 2 gives channel 6.
                foreach (uint channelMapping in this._routingVM.SelectedListeners.SelectMany<ObservableDevice, uint>(li =>
                             li.Container.OutputAssignments.Select(ou => ou.Key + (uint)talkerCollapsableChannel.Index)))
                {
                    this.FindForwardsElementsToHighlightFromListenerStreamChannel(listenerStream.Index, (int)channelMapping, out List<IRoutingItem> items,
                        out List<MapChannelConnection> connections);
                    forwardItems.AddRange(items);
                    forwardConnections.AddRange(connections);
                }
            }

            // The expansion starts from both endpoints of every seeded line: the device's vertical
            // item and the line's horizontal stream channel.
            List<IRoutingItem> toCheck = [.. highlightedDeviceLines.SelectMany(x => (List<IRoutingItem>)[x.Device.VerticalRoutingItem!, x.HorizontalStreamChannel!])];
            // The loop stops once a pass leaves toCheck with the same count it had before the
            // pass; lastCheckedIndex holds that earlier count.
            int lastCheckedIndex = 0;
            while (lastCheckedIndex != toCheck.Count)
            {
                lastCheckedIndex = toCheck.Count;
                // This pass's lines are connections whose divided channel contains any item still
                // to check.
                List<MapChannelConnection> lines = [.. toCheck.SelectMany(x => this._routingVM.MapConnections.Where(mc => mc.DividedChannelContains(x)))];
                // Union merges the new lines into the highlighted set without adding equal lines
                // twice.
                highlightedDeviceLines = [.. highlightedDeviceLines.Union(lines)];
                // The next pass checks only the endpoints of the lines found in this pass, not the
                // whole history.
                toCheck = [.. lines.SelectMany(x => (List<IRoutingItem>)[x.Device.VerticalRoutingItem!, x.HorizontalStreamChannel!])];

                // Streams assignable from this pass's lines are highlighted, and the connections
                // that divide their index are handed with toCheck and lines to AddRange.
                foreach (MultidiversifyingStreamChannel s in talkerCollapsableChannel.DiversifyingStreamsItems.Where(stream => stream.IsDiversifyingStreamAssignable(lines)))
                {
                    forwardItems.Add(s);
                    IEnumerable<MapChannelConnection> connectedLines = this._routingVM.MapConnections
                        .Where(cn => cn.DivideContains(s.Index));
                    AddRange(connectedLines, toCheck, lines);
                    foreach (MultidiversifyingStreamChannel y in talkerCollapsableChannel.DiversifyingStreamsItems.Where(x => x.IsDiversifyingStreamAssignable(connectedLines)))
                    {
                        // The channel searched is the stream's output channel index plus the
                        // talker channel index; for example, output 1 with index 2 gives channel
                        // 3.
                        this.FindForwardsElementsToHighlightFromListenerStreamChannel(y.Index, (int)y.OutputChannelIndex + talkerCollapsableChannel.Index, out List<IRoutingItem> items, out List<MapChannelConnection> connections);
                        forwardItems.AddRange(items);
                        forwardConnections.AddRange(connections);
                    }
                }
            }

            // The accumulated lines, seeds included, are reported after all found items.
            forwardConnections.AddRange(highlightedDeviceLines);
            CollapsableItem.AddUnknownIfContains(forwardItems);
        }

        /// <summary>
        /// Odnajduje elementy przekierowań na podstawie wyboru strumienia odbierającego
        /// o indeksie <paramref name="listenerStreamIndex"/> i wybranego kanału <paramref name="selectedStreamChannel"/>
        /// </summary>
        /// <param name="listenerStreamIndex"></param>
        /// <param name="selectedStreamChannel"></param>
        /// <param name="forwardItems">Elementy do podświetlenia</param>
        /// <param name="forwardConnections">Połączenia do podświetlenia</param>
        private void FindForwardsElementsToHighlightFromListenerStreamChannel(int listenerStreamIndex, int selectedStreamChannel,
            out List<IRoutingItem> forwardItems, out List<MapChannelConnection> forwardConnections)
        {
            // Expands from one stream and channel pair over every map connection whose device item
            // is already being checked, and runs nested searches for each line's converted
            // channels. It repeats until a whole pass adds no line.
            forwardItems = [];
            forwardConnections = [];
            bool lineAdded;
            // Each outer pass starts with an empty local highlightedLines, but it sees the
            // _currentHighlightedLines merged at the end of the previous pass.
            do
            {
                List<MapChannelConnection> highlightedLines = [];
                lineAdded = false;
                // Seeds: the diversifying stream item at the index, and the horizontal item
                // addressed by stream index and channel.
                List<IRoutingItem> toCheck = [this._routingVM.HorizontalItems.DiversifyingStreamItems[listenerStreamIndex], this._routingVM.HorizontalItems[listenerStreamIndex, selectedStreamChannel]];
                // This is a deferred query over the list held in _currentHighlightedLines at this
                // moment, and it is re-evaluated each time Any or Concat enumerates it.
                IEnumerable<MapChannelConnection> connections = this._currentHighlightedLines.Where(connection =>
                    connection.Contains(listenerStreamIndex, selectedStreamChannel));

                // If no highlighted line contains the pair, the whole highlighted set becomes a
                // source of extra items. Otherwise the list is empty, its count stays 0, and the
                // block at the top of the inner loop never runs.
                List<MapChannelConnection> lastHighlightedLines = !connections.Any() ? this._currentHighlightedLines : [];
                int lastHighlightedCount = 0;
                int lastCheckedElementsCount = 0;
                int toCheckCount = toCheck.Count;

                // The inner loop repeats while toCheck grew during the last pass or the highlight
                // source has a count not yet consumed.
                while (lastCheckedElementsCount != toCheckCount || lastHighlightedCount != lastHighlightedLines.Count)
                {
                    if (lastHighlightedCount != lastHighlightedLines.Count)
                    {
                        lastHighlightedCount = lastHighlightedLines.Count;
                        // The vertical items of highlighted lines that carry this converted
                        // channel for the stream join toCheck.
                        toCheck = [.. toCheck.Union(lastHighlightedLines.Where(h => h.IsConvertedChannelIn(listenerStreamIndex, (uint)selectedStreamChannel))
                            .Select(h => h.Device.VerticalRoutingItem!))];
                    }

                    lastCheckedElementsCount = toCheck.Count;
                    
                    // Candidates are all map connections plus the matching highlighted ones, minus
                    // the lines already taken in this outer pass, with duplicates removed.
                    IEnumerator<MapChannelConnection> remainingLinesEnumerator = this._routingVM.MapConnections.Concat(connections)
                        .Except(highlightedLines).Distinct().GetEnumerator();
                    while (remainingLinesEnumerator.MoveNext())
                    {
                        // A line is taken only when its device's vertical item is already in
                        // toCheck, and its two endpoints then join toCheck.
                        if (toCheck.Contains(remainingLinesEnumerator.Current.Device.VerticalRoutingItem!))
                        {
                            if (lineAdded == false)
                                lineAdded = true;
                            toCheck = [.. toCheck.Union([remainingLinesEnumerator.Current.Device.VerticalRoutingItem!, remainingLinesEnumerator.Current.HorizontalStreamChannel!])];
                            IReadOnlyList<uint> dividesConverted = remainingLinesEnumerator.Current.DivideConverted;
                            // Collects toCheck plus the endpoints of every connection carrying one
                            // of this line's converted channels for the stream. It is merged into
                            // toCheck only after the nested searches.
                            IReadOnlyList<IRoutingItem> addedLines =
                            [
                                .. toCheck.Union(this._routingVM.MapConnections
                                    .Where(h => dividesConverted.Any(mchn => h.IsConvertedChannelIn(listenerStreamIndex, mchn)))
                                    .SelectMany(x => (IEnumerable<IRoutingItem>)[x.Device.VerticalRoutingItem!, x.HorizontalStreamChannel!]))
                            ];
                            // Nested searches run for each converted channel of the line on the
                            // stream at this index, with true passed for reversed.
                            FindForwardElementsFromConnection(this._routingVM.DiversifyingStreamItems[listenerStreamIndex],
                                remainingLinesEnumerator.Current.DivideConverted, out List<IRoutingItem> forwardItemsSegment, out List<MapChannelConnection> forwardConnectionsSegment,
                                true);
                            forwardItems.AddRange(forwardItemsSegment);
                            forwardConnections.AddRange(forwardConnectionsSegment);
                            // The same converted channels are then searched on each stream
                            // assignable from the lines taken earlier in this pass; the current
                            // line is added only afterwards.
                            foreach (MultidiversifyingStreamChannel remainingStream in this._routingVM.DiversifyingStreamItems.Where(s => s.IsDiversifyingStreamAssignable(highlightedLines)))
                            {
                                FindForwardElementsFromConnection(remainingStream, remainingLinesEnumerator.Current.DivideConverted,
                                    out forwardItemsSegment, out forwardConnectionsSegment);
                                forwardItems.AddRange(forwardItemsSegment);
                                forwardConnections.AddRange(forwardConnectionsSegment);
                            }

                            highlightedLines.Add(remainingLinesEnumerator.Current);
                            toCheck = [.. toCheck.Union(addedLines)];
                        }
                    }

                    // The new count is compared with lastCheckedElementsCount, taken at the start
                    // of the pass, to decide whether to loop again.
                    toCheckCount = toCheck.Count;
                }

                // Merging into the shared field lets the next outer pass, and any later call, see
                // this pass's lines.
                this._currentHighlightedLines = [.. this._currentHighlightedLines.Union(highlightedLines)];
            } while (lineAdded);
            // After the search settles, the horizontal stream channel of every line in the shared
            // set is added, including lines from earlier calls.
            forwardItems.AddRange([.. this._currentHighlightedLines.Select(hl => hl.HorizontalStreamChannel!)]);

            CollapsableItem.AddUnknownIfContains(forwardItems);
        }

        /// <summary>
        /// Odnajduje elementy przekierowań dla zdywersyfikowanego urządzenia-nadajnika <paramref name="talkerCluster"/>
        /// </summary>
        /// <param name="talkerCluster"></param>
        /// <param name="forwardItems">Elementy do podświetlenia</param>
        /// <param name="forwardConnections">Połączenia do podświetlenia</param>
        private void FindForwardsElementsToHighlightFromTalkerCluster(MultitalkerCluster talkerCluster,
            out List<IRoutingItem> forwardItems, out List<MapChannelConnection> forwardConnections)
        {
            forwardItems = [];
            forwardConnections = [];
            // The two enumerators advance in step, so the n-th selected diversifying stream is
            // paired with the n-th stream of the cluster.
            IEnumerator<MultitalkerStreamChannel> selectedMultdevicesEnumerator = this._routingVM.DiversifyingStreamItems.GetEnumerator();
            IEnumerator<MultitalkerStreamChannel> multideviceStreamsEnumerator = talkerCluster.StreamItems.GetEnumerator();
            // The cast throws InvalidCastException if the selected talker is not a
            // MultitalkerCollapsableChannel.
            MultitalkerCollapsableChannel selectedTalkerCollapsable = (MultitalkerCollapsableChannel)this._routingVM.SelectedTalker;
            MultilistenerCluster[] selectedListenerClusters = this._routingVM.SelectedListeners.Select(li => li.Container.ForListener()!).ToArray();

            int channelMappingOffset = selectedTalkerCollapsable.Index;

            while (selectedMultdevicesEnumerator.MoveNext())
            {
                MultitalkerCollapsableStream selectedDiversitfier = (MultitalkerCollapsableStream)selectedMultdevicesEnumerator.Current;
                // The paired enumerator advances before any continue below, which keeps the
                // pairing aligned when a stream is skipped.
                multideviceStreamsEnumerator.MoveNext();
                MultitalkerCollapsableStream multideviceStream = (MultitalkerCollapsableStream)multideviceStreamsEnumerator.Current;

                // Real output channels of the converted mappings of the selected stream; a stream
                // with none is skipped.
                List<uint> usedOutputChannels = [.. selectedDiversitfier.Container.ChannelMappings.Values.Where(cm => cm.IsConverted)
                    .Select(cm => cm.RealOutput)];

                if (usedOutputChannels.Count == 0)
                    continue;

                MultideviceStreamChannel? selectedDiversitfierStreamChannel =
                    selectedDiversitfier.SelectedChannel as MultideviceStreamChannel;

                if (selectedDiversitfierStreamChannel is not null)
                    this.FindForwardsElementsToHighlightFromListenerStreamChannelWithSelectedCollapsableChannel(selectedDiversitfier.Index, 
                        (int)selectedDiversitfierStreamChannel.Container.OutputChannelIndex, 
                        [selectedTalkerCollapsable], out List<IRoutingItem> items, out List<MapChannelConnection> connections);

                // The paired stream's channel mappings are read by its index; null entries are
                // unmapped channels and are skipped.
                IEnumerator<uint?> streamChannelMappingEnumerator = talkerCluster.StreamsConstructor.StreamsMappings[multideviceStream.Index].Values.GetEnumerator();

                while (streamChannelMappingEnumerator.MoveNext())
                {
                    uint? streamChannelMapping = streamChannelMappingEnumerator.Current;

                    if (streamChannelMapping is null)
                        continue;

                    // For example, mapping 3 with collapsable channel index 8 gives real index 11.
                    uint channelRealIndex = streamChannelMapping.Value +
                        talkerCluster.CollapsableChannel.Index;

                    for (int i = 0; i < selectedListenerClusters.Length; i++)
                    {
                        // The result is offset by the listener cluster's lowest output assignment
                        // key; for example, 11 plus a minimum key of 16 gives 27. Min throws on a
                        // cluster with no assignments.
                        uint mapChannel = channelRealIndex + selectedListenerClusters[i].OutputAssignments.Keys.Min();
                        // On the first listener cluster that uses the channel, the stream is
                        // highlighted, and the loop breaks. The nested search runs only when the
                        // selected stream has a stream channel selected.
                        if (usedOutputChannels.Any(ch => ch == mapChannel))
                        {
                            forwardItems.Add(multideviceStream);
                            if (selectedDiversitfierStreamChannel is null)
                                break;
                            // Collapsables passed: the selected talker, plus vertical items whose
                            // index equals the channel and lies among this listener cluster's
                            // assignment keys.
                            this.FindForwardsElementsToHighlightFromListenerStreamChannelWithSelectedCollapsableChannel(selectedDiversitfier.Index, 
                                (int)selectedDiversitfierStreamChannel!.Container.OutputChannelIndex,
                                [selectedTalkerCollapsable, ..this._routingVM.VerticalItems.Where(vi => vi.Index == mapChannel && selectedListenerClusters[i].OutputAssignments.Keys.Contains(mapChannel)).OrderBy(vi => vi.Index)],
                                out List<IRoutingItem> items, out List<MapChannelConnection> connections);
                            forwardItems.AddRange(items);
                            forwardConnections.AddRange(connections);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Highlights each stream of a listener cluster once for every non-null channel mapping, so
        /// a stream appears in forwardItems once per mapped channel. It then searches from the
        /// stream's output channel, using the horizontal diversifying item at the stream's index
        /// and the item at that index and mapping key as the selected collapsables.
        /// </summary>
        private void FindForwardsElementsToHighlightFromListenerCluster(MultilistenerCluster listenerCluster,
            out List<IRoutingItem> forwardItems, out List<MapChannelConnection> forwardConnections)
        {
            forwardItems = [];
            forwardConnections = [];
            foreach (MultilistenerStreamChannel streamChanne in listenerCluster.StreamItems)
            {
                foreach (KeyValuePair<int, uint?> mapChannel in listenerCluster.ChannelAssignationsMapping.ChannelMappings)
                {
                    if (mapChannel.Value is null)
                        continue;

                    forwardItems.Add(streamChanne);
                    // The casts throw if the horizontal items at these positions are not of the
                    // talker types.
                    this.FindForwardsElementsToHighlightFromListenerStreamChannelWithSelectedCollapsableChannel(streamChanne.Index,
                        (int)((MultilistenerStreamChannel)streamChanne).Container.OutputChannelIndex, [(MultitalkerCollapsableChannel)this._routingVM.HorizontalItems.DiversifyingStreamItems[streamChanne.Index],
                        (MultitalkerStreamChannel)this._routingVM.HorizontalItems[streamChanne.Index, mapChannel.Key]], out List<IRoutingItem> multitalkerItems, out List<MapChannelConnection> multitalkerConnections);
                    forwardItems.AddRange(multitalkerItems);
                    forwardConnections.AddRange(multitalkerConnections);
                }
            }
        }

        /// <summary>
        /// Odnajduje elementy przekierowań na podstawie wyboru strumienia odbierającego
        /// o indeksie <paramref name="diversifyingStreamIndex"/> i wybranego kanału <paramref name="streamChannel"/>
        /// </summary>
        /// <param name="diversifyingStreamIndex"></param>
        /// <param name="streamChannel"></param>
        /// <param name="forwardItems">Elementy do podświetlenia</param>
        /// <param name="forwardConnections">Połączenia do podświetlenia</param>
        private void FindForwardsElementsToHighlightFromListenerStreamChannelWithSelectedCollapsableChannel(
            int diversifyingStreamIndex, int streamChannel, MultitalkerCollapsableChannel[] selectedCollapsables,
            out List<IRoutingItem> forwardItems, out List<MapChannelConnection> forwardConnections)
        {
            forwardItems = [];
            forwardConnections = [];

            bool lineAdded;

            do
            {
                List<MapChannelConnection> highlightedLines = [];
                lineAdded = false;
                // The set of items to check starts with the diversifying stream item and every
                // selected collapsable.
                List<IRoutingItem> toCheck = [this._routingVM.HorizontalItems.DiversifyingStreamItems[diversifyingStreamIndex], .. selectedCollapsables];
                // Connections that contain the pair and intersect a selected collapsable form a
                // queue, taken first-in first-out from index 0.
                List<MapChannelConnection> checkedLines = this._routingVM.MapConnections.Where(connection =>
                    connection.Contains(diversifyingStreamIndex, streamChannel)
                    && selectedCollapsables.Any(cl => connection.IntersectsWith(cl))).ToList();
                while (checkedLines.Count > 0)
                {
                    MapChannelConnection connection = checkedLines[0];
                    checkedLines.RemoveAt(0);
                    // A connection that touches any item already checked is skipped; this is what
                    // keeps it from being processed again.
                    if (toCheck.Any(connection.Contains))
                        continue;

                    // Each map channel assigned to the stream channel on the connection's device
                    // gets its own nested search.
                    foreach (var mc in connection.Device.EachChannelOutputAssignations.Where(a => (uint)streamChannel == a.Key).SelectMany(a => a.Value))
                    {
                        this.FindForwardsElementsToHighlightFromListenerStreamChannel(diversifyingStreamIndex, mc.MapChannel, out List<IRoutingItem> collection,
                            out List<MapChannelConnection> lines);
                        forwardItems.AddRange(collection);
                        forwardConnections.AddRange(lines);
                    }

                    highlightedLines.Add(connection);
                    List<IRoutingItem> addedItems = [connection.Device.VerticalRoutingItem!, connection.HorizontalStreamChannel!];
                    toCheck = [.. toCheck.Union(addedItems)];
                    // Related connections are those whose device index lies in this connection's
                    // division, those ending at one of the new endpoints, or those whose device
                    // item sits on the same stream and channel.
                    List<MapChannelConnection> mapConnections = this._routingVM.MapConnections.Where(channel => connection.DivideContains(channel.DeviceIndex) ||
                        addedItems.Contains(channel.HorizontalStreamChannel!) ||
                        (channel.Device.VerticalRoutingItem!.DiversifyingStreamIndex == diversifyingStreamIndex && channel.Device.VerticalRoutingItem!.StreamChannel == streamChannel))
                        .ToList();
                    foreach (MapChannelConnection channel in mapConnections)
                    {
                        // A converted connection with an unseen stream channel adds that channel.
                        // It also searches the channel's streams whose talker index matches a
                        // selected collapsable and whose output channel this connection converts.
                        if(channel.IsConverted && !toCheck.Contains(channel.HorizontalStreamChannel!))
                        {
                            toCheck = [.. toCheck.Union([channel.HorizontalStreamChannel!])];
                            foreach (MultidiversifyingStreamChannel diversifyingStream in channel.HorizontalStreamChannel!.DiversifyingStreamItems.Where(stream => selectedCollapsables.Any(stream.TalkerStream.Index.Contains) &&
                                connection.IsConvertedChannelIn(diversifyingStreamIndex, stream.OutputChannelIndex)))
                            {
                                toCheck = [.. toCheck.Union([diversifyingStream])];
                                this.FindForwardsElementsToHighlightFromListenerStreamChannel(diversifyingStream.Index, (int)diversifyingStream.OutputChannelIndex,
                                    out List<IRoutingItem> streamItems, out List<MapChannelConnection> streamConnections);
                                forwardItems.AddRange(streamItems);
                                forwardConnections.AddRange(streamConnections);
                            }
                        }
                    }
                    // Starting at -1 forces at least one pass; passes repeat while
                    // highlightedLines keeps growing.
                    int lastCheckedCount = -1;
                    int lastLinesCount = highlightedLines.Count;
                    while(lastCheckedCount != lastLinesCount)
                    {
                        lastCheckedCount = lastLinesCount;
                        // The lines to check are the highlighted lines plus queued and related
                        // connections whose device item is in toCheck. The loop walks this copied
                        // list, so highlightedLines can grow inside it.
                        List<MapChannelConnection> lines = highlightedLines.Concat(checkedLines.Concat(mapConnections).Where(c => toCheck.Contains(c.Device.VerticalRoutingItem!))).Distinct().ToList();
                        foreach (var line in lines)
                        {
                            MapChannelConnection connectionToCheck = line;
                            if (connectionToCheck.IsConverted)
                            {
                                IReadOnlyList<uint> conversions = connectionToCheck.DivideConverted;
                                this.FindForwardElementsFromConnection(this._routingVM.DiversifyingStreamItems[diversifyingStreamIndex],
                                    conversions, out List<IRoutingItem> forwardItemsSegment, out List<MapChannelConnection> forwardConnectionsSegment);
                                forwardItems.AddRange(forwardItemsSegment);
                                forwardConnections.AddRange(forwardConnectionsSegment);
                                // SingleOrDefault throws if more than one highlighted line matches
                                // AreSame.
                                MapChannelConnection? conectionToAdd = highlightedLines.SingleOrDefault(hl => hl.AreSame(connectionToCheck));
                                // An equivalent line already present is written back at this
                                // line's position and used from here on. A new line is appended
                                // and forces another outer pass.
                                if (conectionToAdd != null)
                                {
                                    int index = highlightedLines.IndexOf(connectionToCheck);
                                    highlightedLines[index] = conectionToAdd;
                                    connectionToCheck = conectionToAdd;
                                }
                                else
                                {
                                    highlightedLines.Add(connectionToCheck);
                                    if (!lineAdded)
                                        lineAdded = true;
                                }

                                foreach (MultidiversifyingStreamChannel diversifyingStream in connectionToCheck.HorizontalStreamChannel!.DiversifyingStreamItems
                                    .Where(dv => connectionToCheck.IsConvertedChannelIn(dv.Index, dv.OutputChannelIndex) && selectedCollapsables.Contains(dv.TalkerStream.Index.Cluster.CollapsableChannel)))
                                {
                                    // A stream already in forwardItems is added again, and
                                    // highlighted lines are reported. A stream not yet present
                                    // only forces another outer pass.
                                    if (forwardItems.Contains(diversifyingStream))
                                    {
                                        forwardItems.Add(diversifyingStream);
                                        foreach (MapChannelConnection highlightedLine in highlightedLines)
                                        {
                                            // The sum counts, over every converted connection and
                                            // each of its converted channels, whether this line
                                            // converts that channel at that connection's device
                                            // index; two matches give 2, which is over 1, so the
                                            // line is reported.
                                            if (this._routingVM.MapConnections.Where(cn => cn.IsConverted).Sum(cn => cn.DivideConverted.Count(dv => highlightedLine.IsConvertedChannelIn(cn.DeviceIndex, dv))) > 1)
                                                forwardConnections.Add(highlightedLine);
                                        }
                                    }
                                    else
                                    {
                                        if (!lineAdded)
                                            lineAdded = true;
                                    }
                                }
                            }
                        }

                        lastLinesCount = highlightedLines.Count;
                    }
                }

                // Pass results join the shared set before the outer loop decides whether to
                // repeat.
                this._currentHighlightedLines = [.. this._currentHighlightedLines.Union(highlightedLines)];
            } while (lineAdded);
            
            // Both endpoints of every line in the shared set are added, not only lines found in
            // this call.
            forwardItems.AddRange([.. this._currentHighlightedLines
                .SelectMany(cn => (List<IRoutingItem>)[cn.Device.VerticalRoutingItem!, cn.HorizontalStreamChannel!])]);
            
            CollapsableItem.AddUnknownIfContains(forwardItems);
        }

        /// <summary>
        /// Odnajduje elementy przekierowań z połączenia <paramref name="connection"/> dla zdywersyfikowaniego
        /// urządzenia-strumienia <paramref name="multidiversifyingStreamChannel"/>
        /// </summary>
        /// <param name="multidiversifyingStreamChannel"></param>
        /// <param name="conversions"></param>
        /// <param name="forwardItems">Elementy do podświetlenia</param>
        /// <param name="forwardConnections">Połączenia do podświetlenia</param>
        /// <param name="reversed">Określa, czy wyszukiwanie połączeń ma iść "w tył"</param>
        private void FindForwardElementsFromConnection(MultidiversifyingStreamChannel multidiversifyingStreamChannel,
            IReadOnlyList<uint> conversions, out List<IRoutingItem> forwardItems, out List<MapChannelConnection> forwardConnections,
            bool reversed = false)
        {
            // Runs one listener-stream-channel search per conversion on the given stream's index
            // and concatenates the results; an empty conversion list yields empty lists.
            forwardItems = [];
            forwardConnections = [];

            foreach (uint divideConversion in conversions)
            {
                this.FindForwardsElementsToHighlightFromListenerStreamChannel(multidiversifyingStreamChannel.Index, (int)divideConversion,
                    out List<IRoutingItem> items, out List<MapChannelConnection> connections);
                forwardItems.AddRange(items);
                forwardConnections.AddRange(connections);
            }
        }
    }
}
