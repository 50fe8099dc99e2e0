using ViewModels.RawView.Visualization;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Model.DynamicMappings;
using NLog;
using ViewModels.CommonObservables;
using ViewModels.Navigation;
using ViewModels.Utils;

namespace ViewModels.ChannelBasedRouting
{
    public partial class ChannelRoutingViewModel : ObservableObject, IChannelRoutingViewModel, INavigationAware, IScrollViewerAware<double>
    {
        public ManualReset? ManualReset
        {
            get => GetProperty<ManualReset?>();
            private set => SetProperty(value);
        }

        public TimeSpan? AutoResetAfterThisDuration
        {
            get => GetProperty<TimeSpan?>();
            set => SetProperty(value);
        }

        public IReadOnlyList<ObservableOutputCluster> TalkersCollection
        {
            get => GetProperty<IReadOnlyList<ObservableOutputCluster>>()!;
            private set => SetProperty(value);
        }

        public IReadOnlyList<ObservableDevice> ListenersCollection
        {
            get => GetProperty<IReadOnlyList<ObservableDevice>>()!;
            private set => SetProperty(value);
        }

        public ObservableOutputCluster? SelectedTalker
        {
            get => GetProperty<ObservableOutputCluster?>();
            private set => SetProperty(value);
        }

        public IList<ObservableDevice> SelectedListeners
        {
            get => GetProperty<IList<ObservableDevice>>()!;
            private set => SetProperty(value);
        }

        public Dictionary<uint, uint> SelectedTalkerChannels
        {
            get => GetProperty<Dictionary<uint, uint>>()!;
            private set => SetProperty(value);
        }

        public Dictionary<uint, Dictionary<uint, uint>> SelectedListenerChannels
        {
            get => GetProperty<Dictionary<uint, Dictionary<uint, uint>>>()!;
            private set => SetProperty(value);
        }

        public uint? MaxForwardedBytes
        {
            get => GetProperty<uint?>();
            set => SetProperty(value);
        }

        public List<MapChannelConnection> MapConnections
        {
            get => GetProperty<List<MapChannelConnection>>()!;
            private set => SetProperty(value);
        }

        public bool IsManualResetChecked
        {
            get => GetProperty<bool>();
            set
            {
                ProcessBoolProperty(value);
                
                // Unlike the interval flag, this refreshes the reset command's CanExecute even
                // when the value did not change.
                SendResetCommand.NotifyCanExecuteChanged();
            }
        }
        public bool IsResetAfterIntervalChecked
        {
            get => GetProperty<bool>();
            set
            {
                // The CanExecute refresh runs only when SetProperty reports an actual change.
                if (ProcessBoolProperty(value))
                {
                    SendResetCommand.NotifyCanExecuteChanged();
                }
            }
        }
        

        private IRoutingItem? mouseOverRoutingItem;

        private readonly ILogger logger;

        public ChannelRoutingViewModel()
        {
            this.logger = LogManager.GetCurrentClassLogger();
            
            ConfigDescriptor selectedConfiguration = DiConfiguration.ActiveAppConfig.GetSelectedConfig(MongoConfigRepository.Instance);
            MapChannelConnection connection = DiConfiguration.ActiveAppConfig.GetSelectedMappingConnection();
            
            // First throws InvalidOperationException when the stored configuration holds no
            // mapping connection with the selected Id, so the view model cannot be built without a
            // matching entry. ToList gives this screen its own list, so adding or removing entries
            // here does not change the configuration's list.
            this.MapConnections = selectedConfiguration.SuperValueOrThrow()
                .availableMappingConnections.First(c => c.Id == connection.Id)
                .mapChannelConnections.ToList();

            // These start empty and are replaced rather than cleared when a talker is chosen, so
            // bindings see a new instance.
            this.SelectedTalkerChannels = new Dictionary<uint, uint>();
            this.SelectedListenerChannels = new Dictionary<uint, Dictionary<uint, uint>>();
            this.SelectedListeners = new List<ObservableDevice>();

            this.TalkersCollection = ObservableCollections.Talkers;
            this.ListenersCollection = ObservableCollections.Listeners;

            // Starting value for the byte limit; the setter is public, so the UI can overwrite it.
            this.MaxForwardedBytes = 69u;

            this.ManualReset = ManualReset.Instance;
            // The default interval is two seconds. It only matters for IsManualResetValid while
            // the interval option is checked.
            this.AutoResetAfterThisDuration = TimeSpan.FromSeconds(2);
            
            // Passing a null item takes the reset path in MouseOverRoutingItem, so every cluster,
            // channel and stream starts with normalized colors and every connection line starts
            // unhighlighted.
            this.SendHighlightCommand(mouseOverRoutingItem, IsMouseOver: false);
        }


        

        /// <summary>
        /// Map an item to its colors for being highlighted and send the message.
        /// </summary>
        /// <param name="mouseEnteredCollapsableItem">This will be EXPANDED and only highlighted if there is some overlapping between the expanded TalkerChannel and this StreamChannel.</param>
        /// <param name="IsMouseOver">True if the mouse just entered this item; false if just exited.</param>
        private void SendHighlightCommand(IRoutingItem? mouseEnteredCollapsableItem, bool IsMouseOver)
        {
            // With a null item, MouseOverRoutingItem gets null lists and normalizes everything,
            // whatever the IsMouseOver value is.
            if (mouseEnteredCollapsableItem is null) // Information not shown; everything should be disappeared but this automatically happens in the UI when onMouseOver is false
            {
                MouseOverRoutingItem(mouseEnteredCollapsableItem, null, null, IsMouseOver);
                return;
            }


            List<IRoutingItem> itemsToModify;
            List<MapChannelConnection> connectionsToModify;

            switch (mouseEnteredCollapsableItem)
            {
                case RoutingDevice routingDevice:
                    if (routingDevice.Type == typeof(MultilistenerListCollapsableChannel))
                    {
                        FindElementsToHighlightFromListenerChannel(routingDevice, out itemsToModify, out connectionsToModify);
                    }
                    else // talker
                    {
                        FindElementsToHighlightFromTalkerChannel(routingDevice, out itemsToModify, out connectionsToModify);
                    }

                    break;

                case MultitalkerCluster multitalkerCluster:
                    FindElementsToHighlightFromMultitalkerCluster(multitalkerCluster, out itemsToModify, out connectionsToModify);
                    // Also highlights all listener channels and their streamchannels mapped to any of these
                    break;

                case MultilistenerCluster multilistenerCluster:
                    // Highlight all items related to this. There may not be any so go through the SelectedListeners collection.
                    FindElementsToHighlightFromMultilistenerCluster(multilistenerCluster, out itemsToModify, out connectionsToModify);
                    // Also highlights all talker clusters and channels and streamchannels mapped to any of these
                    break;

                case MultitalkerCollapsableChannel multitalkerCollapsableChannel:
                    // The stream index is the channel's ChannelIndex cast to int. The talker
                    // cluster comes from the item's TalkerClusterParent rather than from the
                    // channel itself.
                    FindElementsToHighlightFromTalkerStreamChannel(mouseEnteredCollapsableItem.TalkerClusterParent.SuperValueOrThrow(), (int)multitalkerCollapsableChannel.ChannelIndex, out itemsToModify, out connectionsToModify);
                    break;

                case MultilistenerCollapsableChannel listenerCollapsableChannel:
                    FindBackwardElementsToHighlightFromListenerStreamChannel(listenerCollapsableChannel, out itemsToModify, out connectionsToModify);
                    break;

                default:
                    // Any IRoutingItem type not listed here throws, so a new item type needs its
                    // own case before it can be hovered.
                    throw new UnreachableException("The item was of a type not handled: " + mouseEnteredCollapsableItem);
            }


            // The item and connection lists computed above are passed on. Connection lines outside
            // the connection list are set to unhighlighted.
            MouseOverRoutingItem(mouseEnteredCollapsableItem, itemsToModify, connectionsToModify, IsMouseOver);
        }

        /// <summary>
        /// Searches from a talkerstreamchannel ahead to its multilistenerstreamchannel mappings and their backtrace (streamchannels and multilistenerchannels)
        /// </summary>
        /// <param name="chosenTalkerCluster"></param>
        /// <param name="streamIndex"></param>
        /// <param name="itemsToModify"></param>
        /// <param name="connectionsToModify"></param>
        private void FindElementsToHighlightFromTalkerStreamChannel(MultitalkerCluster chosenTalkerCluster, int streamIndex, out List<IRoutingItem> itemsToModify, out List<MapChannelConnection> connectionsToModify)
        {
            itemsToModify = new List<IRoutingItem>();
            connectionsToModify = new List<MapChannelConnection>();

            // The search only runs while no talker is selected. Otherwise both out lists stay
            // empty and nothing is highlighted.
            if (SelectedTalker is null) //SelectedTalker is what is shown (if there is no mouseover) or currently needs to be asserted (if there is mouseover)
            {
                foreach (MultitalkerCollapsableChannel talkerChannel in chosenTalkerCluster.ChildItems)
                {
                    foreach (MultitalkerStreamChannel streamChannel in talkerChannel.ChildItems)
                    {
                        // If correct stream channel
                        if (streamChannel.StreamIndex == streamIndex)
                        {
                            // Go through all multilisteners
                            foreach (MultilistenerCollapsableStream listenerStream in this.ListenersTalkingMatrix.ListenerStreams)
                            {
                                // If valid stream connection is there
                                MapChannelConnection? streamMapping = this.MapConnections.FirstOrDefault(c =>
                                    c.TalkerDeviceIp == chosenTalkerCluster.Ip
                                    && (int)c.TalkerStreamChannel == streamIndex
                                    && c.ListenerDeviceIp == listenerStream.DeviceIp
                                    && c.ListenerDeviceStreamIndex == listenerStream.Index);

                                if (streamMapping != null)
                                {
                                    connectionsToModify.Add(streamMapping);

                                    itemsToModify.Add(listenerStream);

                                    // Only show one single channel in the UI and highlight that, not all channels.
                                    if (listenerStream.IsExpanded)
                                    {
                                        // Find and add the single multilistenerstreamchannel relevant
                                        itemsToModify.Add(listenerStream.ChildItems[(int)streamMapping.ListenerChannel]);

                                        // Also, backtrace the listener channel from the multilistenerstreamchannel and highlight the multilistenerchannel backwards to this one's talker
                                        FindBackwardElementsToHighlightFromListenerStreamChannel(listenerStream, (int)streamMapping.ListenerChannel, out List<IRoutingItem> furtherBackItems, out List<MapChannelConnection> furtherBackConnections);
                                        
                                        itemsToModify.AddRange(furtherBackItems);
                                        connectionsToModify.AddRange(furtherBackConnections);
                                    }
                                    else
                                    {
                                        // A collapsed stream has all of its channels highlighted,
                                        // because the single mapped channel is not shown on its
                                        // own.
                                        itemsToModify.AddRange(listenerStream.ChildItems);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        private void FindElementsToHighlightFromTalkerChannel(RoutingDevice mouseEnteredItem, out List<IRoutingItem> itemsToModify, out List<MapChannelConnection> connectionsToModify)
        {
            itemsToModify = new List<IRoutingItem>();
            connectionsToModify = new List<MapChannelConnection>();

            // As in the other talker searches, an existing talker selection turns this into a
            // no-op.
            if (SelectedTalker is null) //SelectedTalker is what is shown (if there is no mouseover) or currently needs to be asserted (if there is mouseover)
            {
                foreach (var multitakerCluster in TalkersMatrix.TalkingItems)
                {
                    foreach (var talkerChannel in multitakerCluster.ChildItems)
                    {
                        // The cast assumes every child of a talker cluster is a
                        // MultitalkerCollapsableChannel; any other child throws
                        // InvalidCastException.
                        if (((MultitalkerCollapsableChannel)talkerChannel).ChannelIndex == mouseEnteredItem.DeviceLocationInMultidevice)
                        {
                            // Do a backtrace on this multitalkercollapsablechannel and add any multilistenerstreamchannel and multilistenercollapsablechannel that are connected to these, but only if they are expanded.
                            FindHighlightlingElementsFromConnectedListenerStreamsToTalkerChannel(talkerChannel, out List<IRoutingItem> connectedItems, out List<MapChannelConnection> connectedConnections);

                            itemsToModify.AddRange(connectedItems);
                            connectionsToModify.AddRange(connectedConnections);
                        }

                        // in all cases: here the expansions don't have any impact and we highlight the whole talker cluster
                        itemsToModify.Add(multitakerCluster);
                    }
                }
            }
        }

        private void FindElementsToHighlightFromMultitalkerCluster(MultitalkerCluster multitalkerCluster, out List<IRoutingItem> itemsToModify, out List<MapChannelConnection> connectionsToModify)
        {
            itemsToModify = new List<IRoutingItem>();
            connectionsToModify = new List<MapChannelConnection>();

            if (SelectedTalker is null) //SelectedTalker is what is shown (if there is no mouseover) or currently needs to be asserted (if there is mouseover)
            {
                foreach (var multitalkerCollapsableChannel in multitalkerCluster.ChildItems)
                {
                    // Do a backtrace on this multitalkercollapsablechannel and add any multilistenerstreamchannel and multilistenercollapsablechannel that are connected to these, but only if they are expanded.
                    FindHighlightlingElementsFromConnectedListenerStreamsToTalkerChannel(multitalkerCollapsableChannel, out List<IRoutingItem> connectedItems, out List<MapChannelConnection> connectedConnections);

                    itemsToModify.AddRange(connectedItems);
                    connectionsToModify.AddRange(connectedConnections);

                    // in all cases: here the expansions don't have any impact and we highlight the (whole) talker cluster itself
                    itemsToModify.Add(multitalkerCluster);
                }
            }
        }

        /// <summary>
        /// Take a collapsable talker channel and collects all items that are somehow connected to its streams, in both directions (both ahead and backwards in the configuration, through mappings).
        /// </summary>
        /// <param name="talkerChannel"></param>
        /// <param name="itemsToModify"></param>
        /// <param name="connectionsToModify"></param>
        private void FindHighlightlingElementsFromConnectedListenerStreamsToTalkerChannel(IRoutingItem talkerChannel, out List<IRoutingItem> itemsToModify, out List<MapChannelConnection> connectionsToModify)
        {
            itemsToModify = new List<IRoutingItem>();
            connectionsToModify = new List<MapChannelConnection>();

            // Extra backtrace where we go in between the channel listening matrix. Get all connected multilistenerstreamchannel items (the ones that are mapped to the same as the one this talkerchannel has).
            // We backtrace specifically these streamchannel items, because those are expanded. But the listeners should not be highlighted if the streamchannel is not expanded (and a multilistenerchannel is not available).
            // But we also always highlight the MultilistenerCluster itself nevertheless even if there is no streamitem expanded (and we therefore don't do the second backtrace).
            if (talkerChannel is MultitalkerCollapsableChannel multilistenerCollapsableChannel)
            {
                foreach (var talkerStreamChannel in multilistenerCollapsableChannel.ChildItems)
                {
                    // Find all streams that match the underlying streamchannels
                    foreach (var mapping in this.MapConnections)
                    {
                        // The match uses the parent cluster's IP and the hovered channel's own
                        // ChannelIndex, not the stream child being iterated. The same mappings are
                        // therefore found again for every child stream, and their items repeat in
                        // the output.
                        if (mapping.TalkerDeviceIp == ((MultitalkerCluster)talkerChannel.TalkerClusterParent!).Ip && mapping.TalkerStreamChannel == (int)((MultitalkerCollapsableChannel)talkerChannel).ChannelIndex)
                        {
                            foreach (var listenerStream in this.ListenersTalkingMatrix.ListenerStreams)
                            {
                                if (mapping.ListenerDeviceIp == listenerStream.DeviceIp && mapping.ListenerDeviceStreamIndex == listenerStream.Index)
                                {
                                    connectionsToModify.Add(mapping);

                                    itemsToModify.Add(listenerStream);

                                    // Only show one single channel in the UI and highlight that, not all channels.
                                    if (listenerStream.IsExpanded)
                                    {
                                        // Find and add the single multilistenerstreamchannel relevant
                                        itemsToModify.Add(listenerStream.ChildItems[(int)mapping.ListenerChannel]);

                                        // Also, backtrace the listener channel from the multilistenerstreamchannel and highlight the multilistenerchannel backwards to this one's talker
                                        FindBackwardElementsToHighlightFromListenerStreamChannel(listenerStream, (int)mapping.ListenerChannel, out List<IRoutingItem> furtherBackItems, out List<MapChannelConnection> furtherBackConnections);
                                        
                                        itemsToModify.AddRange(furtherBackItems);
                                        connectionsToModify.AddRange(furtherBackConnections);
                                    }
                                    else
                                    {
                                        itemsToModify.AddRange(listenerStream.ChildItems);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        private void FindElementsToHighlightFromListenerChannel(RoutingDevice mouseEnteredItem, out List<IRoutingItem> itemsToModify, out List<MapChannelConnection> connectionsToModify)
        {
            itemsToModify = new List<IRoutingItem>();
            connectionsToModify = new List<MapChannelConnection>();

            // The mapping set and the item lists come from the selected listeners, not from the
            // cluster. With several clusters, the same items and connections are added once per
            // cluster.
            foreach (var multilistenerCluster in this.ListenersTalkingMatrix.ListenerClusters)
            {
                // ToHashSet drops duplicate mappings that several selected listeners share, so
                // each mapping is traced back once per pass.
                ISet<ChannelMapping> channelMappings = this.SelectedListeners.SelectMany(observableDevice => observableDevice.ChannelMappings).ToHashSet();

                // Add all mappings, then go add all listenerstreams, listenerchannels and talkerchannels to these
                var listenerStreams = channelMappings.Select(chM => MapRoutingItem(chM.ListenerDevice)).OfType<MultilistenerCollapsableStream>();
                List<IRoutingItem> listenerStreamItems = channelMappings.Select(chM => (IRoutingItem)chM.ListenerItem).ToList();

                itemsToModify.AddRange(multilistenerCluster.ChildItems);
                itemsToModify.AddRange(listenerStreamItems);

                // Connections are picked by the hovered device's IP, not by the channel mappings
                // above.
                connectionsToModify.AddRange(this.MapConnections.Where(c => c.ListenerDeviceIp == mouseEnteredItem.DeviceIp));
                
                foreach (var mapping in channelMappings)
                {
                    // First throws InvalidOperationException when no mapped stream has the
                    // mapping's listener IP and stream index.
                    FindBackwardElementsToHighlightFromListenerStreamChannel(listenerStreams.First(listenerStream => listenerStream.DeviceIp == mapping.ListenerDeviceIp && listenerStream.Index == mapping.ListenerDeviceStreamIndex), (int)mapping.StreamChannel, out List<IRoutingItem> furtherBackItems, out List<MapChannelConnection> furtherBackConnections);
                    
                    itemsToModify.AddRange(furtherBackItems);
                    connectionsToModify.AddRange(furtherBackConnections);
                }
            }
        }

        private void FindElementsToHighlightFromMultilistenerCluster(MultilistenerCluster multilistenerCluster, out List<IRoutingItem> itemsToModify, out List<MapChannelConnection> connectionsToModify)
        {
            itemsToModify = new List<IRoutingItem>();
            connectionsToModify = new List<MapChannelConnection>();
            
            if (SelectedTalker is null) //SelectedTalker is what is shown (if there is no mouseover) or currently needs to be asserted (if there is mouseover)
            {
                // With no listeners selected, the mapping set is empty and only the cluster's
                // connections by IP are collected.
                itemsToModify.AddRange(this.SelectedListeners);

                ISet<ChannelMapping> channelMappings = this.SelectedListeners.SelectMany(observableDevice => observableDevice.ChannelMappings).ToHashSet();

                // Add all mappings, then go add all listenerstreams, listenerchannels and talkerchannels to these
                var listenerStreams = channelMappings.Select(chM => MapRoutingItem(chM.ListenerDevice)).OfType<MultilistenerCollapsableStream>();
                List<IRoutingItem> listenerStreamItems = channelMappings.Select(chM => (IRoutingItem)chM.ListenerItem).ToList();

                itemsToModify.AddRange(listenerStreamItems);

                // foreach listenerstream, backwards-highlight its mapping until reach talker channel
                connectionsToModify.AddRange(this.MapConnections.Where(c => c.ListenerDeviceIp == multilistenerCluster.Ip));

                foreach (var mapping in channelMappings)
                {
                    FindBackwardElementsToHighlightFromListenerStreamChannel(listenerStreams.First(listenerStream => listenerStream.DeviceIp == mapping.ListenerDeviceIp && listenerStream.Index == mapping.ListenerDeviceStreamIndex), (int)mapping.StreamChannel, out List<IRoutingItem> furtherBackItems, out List<MapChannelConnection> furtherBackConnections);
                    
                    itemsToModify.AddRange(furtherBackItems);
                    connectionsToModify.AddRange(furtherBackConnections);
                }
            }
        }

        private IRoutingItem? MapRoutingItem(RoutingDevice routingDevice)
        {
            if (routingDevice.Type == typeof(MultilistenerListCollapsableChannel))
            {
                // Inside Select, First throws if any listener cluster lacks a child at the
                // requested location. FirstOrDefault returns null only when there are no clusters
                // at all.
                return this.ListenersTalkingMatrix.ListenerClusters
                    .Select(listenerCluster => listenerCluster.ChildItems.First(listenerStream => listenerStream.DeviceLocationInMultidevice == routingDevice.DeviceLocationInMultidevice))
                    .FirstOrDefault();
                
            }else if (routingDevice.Type == typeof(MultitalkerListCollapsableChannel))
            {
                // The same rule applies to talkers: every talker cluster needs a child at that
                // location, and the result is the first cluster's match.
                return this.TalkersMatrix.TalkingItems
                    .Select(talkerCluster => talkerCluster.ChildItems.First(talkerChannel => talkerChannel.DeviceLocationInMultidevice == routingDevice.DeviceLocationInMultidevice))
                    .FirstOrDefault();
            }
            else
            {
                // Only the two list channel types can be mapped; anything else is treated as a
                // programming error.
                throw new UnreachableException("The provided channel was of an unrecognized type: " + routingDevice.Type +
                    " and could not be mapped to a RoutingItem when FindifyingChannel/Stream. Mouseenternedid: '" + routingDevice.ToString() + "'.");
            }
        }

        /// <summary>
        /// Search back from a multilistenerstreamchannel to its talker, taking the backtrace through the map but only adding the multilistenerstreamchannel, multilistenerchannel (and all its streams), and multitalkerchannel.
        /// </summary>
        /// <param name="listenerStream"></param>
        /// <param name="listenerChannel"></param>
        /// <param name="itemsToModify"></param>
        /// <param name="connectionsToModify"></param>
        private void FindBackwardElementsToHighlightFromListenerStreamChannel(MultilistenerCollapsableStream listenerStream, int listenerChannel, out List<IRoutingItem> itemsToModify, out List<MapChannelConnection> connectionsToModify)
        {
            itemsToModify = new List<IRoutingItem>();
            connectionsToModify = new List<MapChannelConnection>();
            
            // Find multitalkerstreamchannel
            foreach (MultilistenerStreamChannel listenerStreamChannel in listenerStream.ChildItems)
            {
                // Only the child whose Index equals the requested channel is traced. If no child
                // matches, both lists stay empty.
                if (listenerStreamChannel.Index == listenerChannel)
                {
                    // The first mapping to this listener IP, stream and channel is taken. If there
                    // is none, nothing is added for the channel.
                    var mapToTalker = this.MapConnections.FirstOrDefault(c => c.ListenerDeviceIp == listenerStream.DeviceIp && (int)c.ListenerDeviceStreamIndex == listenerStream.Index && (int)c.ListenerChannel == listenerStreamChannel.Index);

                    // Listener and talker channel highlights below are added only when a mapping
                    // exists.
                    if (mapToTalker != null)
                    {
                        // Only show one single channel in the UI and highlight that, not all channels.
                        if (listenerStream.IsExpanded)
                        {
                            // Find and add the single multitalkerstreamchannel relevant (and highlight)
                            itemsToModify.Add(((MultitalkerCollapsableStream)((IRoutingItem)((MultilistenerCollapsableChannel)listenerStream.DeviceLocationParent!)
                                .LocationParentCluster!.SuperValueOrThrow()).DeviceLocationParent!.SuperValueOrThrow().DeviceLocationParent!).ChildItems[mapToTalker.TalkerDevice.SuperValueOrThrow().MonitoringIndices.SuperValueOrThrow().ChannelIndex].ChildItems[(int)mapToTalker.TalkerStreamChannel].SuperValueOrThrow());
                        }
                        else
                        {
                            // For this stream, add the talker channel and all its items
                            foreach(MultitalkerCollapsableStream talkerStream in ((MultitalkerCollapsableChannel)((IRoutingItem)((MultilistenerCollapsableChannel)listenerStream.DeviceLocationParent!)
                                .LocationParentCluster!.SuperValueOrThrow()).DeviceLocationParent!.SuperValueOrThrow().DeviceLocationParent!).ChildItems)
                            {
                                foreach (MultitalkerStreamChannel talkerStreamChannel in talkerStream.ChildItems)
                                {
                                    itemsToModify.Add(talkerStreamChannel);
                                }
                            }
                        }

                        // All streams of listener and talker are then added and highlighted
                        foreach (MultilistenerCollapsableStream listenerStreamChannelToHighlight in mapToTalker.ListenerItem.DeviceLocationParent!.LocationParentCluster.SuperValueOrThrow().ChildItems)
                        {
                            foreach (MultilistenerStreamChannel childItem in listenerStreamChannelToHighlight.ChildItems)
                            {
                                if (childItem.DeviceLocationInMultidevice == listenerStreamChannel.DeviceLocationInMultidevice)
                                {
                                    itemsToModify.Add(childItem);
                                }
                            }
                        }

                        // On the talker side, the channel is selected with the mapped talker's
                        // ChannelIndex, and only stream channels at the mapped item's location are
                        // kept.
                        foreach (MultitalkerStreamChannel talkerStreamChannelToHighlight in mapToTalker.TalkerItem.DeviceLocationParent!.SuperValueOrThrow().DeviceLocationParent!.LocationParentCluster.SuperValueOrThrow().ChildItems[mapToTalker.TalkerDevice.MonitoringIndices.ChannelIndex].ChildItems)
                        {
                            if (talkerStreamChannelToHighlight.DeviceLocationInMultidevice == ((MultitalkerStreamChannel)mapToTalker.TalkerItem).DeviceLocationInMultidevice)
                            {
                                itemsToModify.Add(talkerStreamChannelToHighlight);
                            }
                        }

                        // The mapping is added once per matching listener channel, after its
                        // items.
                        connectionsToModify.Add(mapToTalker);
                    }
                }
            }
        }

        private void MouseOverRoutingItem(IRoutingItem? relevantCollapsableItem, List<IRoutingItem>? relevantItemsToModify, List<MapChannelConnection>? connectionsToModify, bool isMouseOver)
        {
            // The hovered item is stored even when it is null, which records that nothing is
            // hovered.
            this.mouseOverRoutingItem = relevantCollapsableItem;
            
            // Both lists must be non-null to highlight. A null in either one selects the full
            // reset below.
            if(relevantItemsToModify != null && connectionsToModify != null)
            {
                foreach (var relevantItemToModify in relevantItemsToModify)
                {
                    // Items can appear more than once in the list, so the same background change
                    // may be applied repeatedly.
                    relevantItemToModify.ModifyItemBackground(isMouseOver);
                }

                foreach (var connectionToModify in ConnectionLines)
                {
                    // Each line is switched on or off by whether its connection is in the list, so
                    // lines outside the list are always turned off here.
                    connectionToModify.ModifyItemBackground(connectionsToModify.Contains(connectionToModify.MapConnectionable));
                }
            }
            else
            {
                // The reset walks every level of both trees: talker cluster, channel and stream
                // channel, then listener cluster, channel, stream and stream channel. Each one
                // gets fresh normalized colors.
                foreach (var talkerCluster in this.TalkersMatrix.TalkingItems)
                {
                    new DeviceColors(talkerCluster).Normalize();
                    foreach (var talkerChannel in talkerCluster.ChildItems)
                    {
                        new DeviceColors(talkerChannel).Normalize();
                        foreach (var talkerStreamChannel in talkerChannel.ChildItems)
                        {
                            new DeviceColors(talkerStreamChannel).Normalize();
                        }
                    }
                }

                foreach (var listenerCluster in this.ListenersTalkingMatrix.ListenerClusters)
                {
                    new DeviceColors(listenerCluster).Normalize();
                    foreach (var listenerChannel in listenerCluster.ChildItems)
                    {
                        new DeviceColors(listenerChannel).Normalize();
                        foreach (var listenerStream in listenerChannel.ChildItems)
                        {
                            new DeviceColors(listenerStream).Normalize();
                            foreach (var listenerStreamChannel in listenerStream.ChildItems)
                            {
                                new DeviceColors(listenerStreamChannel).Normalize();
                            }
                        }
                    }
                }

                foreach (var connectionLine in this.ConnectionLines)
                {
                    connectionLine.ModifyItemBackground(false);
                }
            }
        }



        [RelayCommand(CanExecute = nameof(IsManualResetValid))]
        private void SendReset()
        {
            // With no ManualReset instance the send is skipped, but the selection below is still
            // cleared.
            this.ManualReset?.SendReset();

            // If reset is manual and manual reset is selected, nothing more needs to be done. The UI still needs to be refreshed to represent the reset.
            SelectedTalker = null;
            // The list is cleared in place, so the same instance stays bound and no property
            // change is raised for SelectedListeners. SelectedListenerChannels is replaced empty.
            foreach (var listener in SelectedListeners.ToList())
            {
                this.ListenersTalkingMatrix.ModifyListeners(listener, false);
            }
            SelectedListeners.Clear();
            this.SelectedListenerChannels = new Dictionary<uint, Dictionary<uint, uint>>();
        }

        /// <summary>
        /// Returns true if a reset can be sent with the current reset settings, otherwise returns false.
        /// </summary>
        internal bool IsManualResetValid()
        {
            // && binds tighter than ||, so this reads as manual OR (interval AND duration set).
            // For example, interval checked with a null duration and manual unchecked gives false.
            return IsManualResetChecked || IsResetAfterIntervalChecked && AutoResetAfterThisDuration != null;
        }

        [RelayCommand]
        private void Highlight(object? parameter)
        {
            // The positional pattern matches any two-element tuple whose items are an IRoutingItem
            // and a bool. Any other parameter shape is ignored without logging.
            if (parameter is (IRoutingItem item, bool isMouseOver))
            {
                // Find items related to this. Only expanded streams are counted!
                // If for example a listener stream has no expanded streams as children, then only the cluster and the streamchannel are to be highlighted (see image and readme text)
                // If however one single stream is expanded, only that stream's items should be displayed (see image and readme text)
                // Even though the ChildItems are of type RoutingDevice,
                // they will be highligheted (by according to the type in the if-switch-case) as their children are the subclasses.

                if (item is RoutingDevice device && device.Type == typeof(MultilistenerListCollapsableChannel) && item is not ChannelConnectionLine)
                {
                    SendHighlightCommand(item, isMouseOver);
                }
                else if (item is RoutingDevice rDevice && rDevice.Type == typeof(MultitalkerListCollapsableChannel) && item is not ChannelConnectionLine)
                {
                    SendHighlightCommand(item, isMouseOver);
                }
                else if (item is MultitalkerCluster talkerCluster)
                {
                    SendHighlightCommand(item, isMouseOver);
                }
                else if (item is MultilistenerCluster listenerCluster)
                {
                    SendHighlightCommand(item, isMouseOver);
                }
                else if (item is MultitalkerCollapsableChannel talkerChannel)
                {
                    SendHighlightCommand(item, isMouseOver);
                }
                else if (item is MultilistenerCollapsableChannel listenerChannel)
                {
                    SendHighlightCommand(item, isMouseOver);
                }
                else
                {
                    // Items of any other type are only traced. No colors change for them.
                    logger.Trace("Item to highlight was {}", item);
                }
            }
        }

        [RelayCommand]
        private void SelectTalkerTalkerPorts(ObservableOutputCluster? selectedTalker)
        {
            this.SelectedTalker = selectedTalker;

            // Selecting a talker always starts with a fresh, empty channel selection, even when
            // the same talker is chosen again.
            this.SelectedTalkerChannels = new Dictionary<uint, uint>();
        }

        [RelayCommand]
        private void SelectTransportChannelsTalkerPort(uint key)
        {
            logger.Debug("SelectTransportChannelsTalkerPort. What key is given (is it not selected now)?; " + key);
        }

        [RelayCommand]
        private void SelectStreamSelectCommand()
        {
            logger.Debug("SelectStreamSelectCommand. What key is given (is it not selected now)?");
        }

        [RelayCommand]
        private void SelectListenersListenersPorts(ObservableDevice selectedListener)
        {
            logger.Trace("SelectListenersListenersPorts: " + selectedListener?.ToString());
            
            // A null parameter from the view is ignored without changing the selection.
            if (selectedListener is null)
            {
                return;
            }
            
            // Clicking toggles the listener. Its channel entry is keyed by
            // DeviceLocationInMultidevice, so two listeners at the same location share one entry,
            // and removing either one drops it.
            if (SelectedListeners.Contains(selectedListener))
            {
                SelectedListeners.Remove(selectedListener);
                this.SelectedListenerChannels.Remove(selectedListener.DeviceLocationInMultidevice);

                // The matrix is told which listener was removed so its rows follow the selection.
                this.ListenersTalkingMatrix.ModifyListeners(selectedListener, false);
                
            }
            else
            {
                SelectedListeners.Add(selectedListener);
                // Re-adding a listener always starts its channel map empty, so earlier channel
                // picks are discarded.
                this.SelectedListenerChannels[selectedListener.DeviceLocationInMultidevice] = new Dictionary<uint, uint>();

                this.ListenersTalkingMatrix.ModifyListeners(selectedListener, true);
            }
        }

        [RelayCommand]
        private void SelectTransportChannelsListenerPort((uint listener, uint streamPortIndex) key)
        {
            logger.Trace("SelectTransportChannelsListenerPort. What key is given (is it not selected now)?; " + key);
        }

        /// <summary>
        /// When a bool property is set, always notify the UI.
        /// The final command check regarding UI validity is done in the delegates.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="propertyName"></param>
        /// <returns>True if property was set, false if it returns early without setting.</returns>
        private bool ProcessBoolProperty(bool value, [CallerMemberName] string? propertyName = null)
        {
            // SetProperty returns false when the new value equals the stored one; nothing is
            // raised in that case.
            if (!this.SetProperty(value, propertyName))
            {
                return false;
            }
            return true;
        }

        public void OnNavigatedTo()
        {

        }

        private sealed partial class ChannelBasedRoutingHighlightState
        {
        }
    }
}
