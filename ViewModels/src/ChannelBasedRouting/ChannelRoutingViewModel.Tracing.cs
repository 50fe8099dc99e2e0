/*
 * Marks routing items with a highlight state so that the talker and listener sides of a selected
 * mapping or connection can be traced. FindChannelBasedTracingRelationship is the entry point. It
 * first resets every stream, channel and nested child to Untracable. It then resolves the
 * selection to channel mappings and passes each one to GetChannelItemsRelationshipsHighlight,
 * which matches talker and listener channels by their cluster and stream-channel ETS values.
 * SetTracingRelationship marks only listener-side items, and whenever it marks anything it also
 * sets the shared _keepHihlightingState flag to false.
 */
using ViewModels.RawView.Visualization;
using CommunityToolkit.Mvvm.ComponentModel;
using Model;
using Model.DynamicMappings;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using ViewModels.Utils;

namespace ViewModels.ChannelBasedRouting {
    public partial class ChannelRoutingViewModel {
        /// <summary>
        /// Untracable is the reset value, and Talker and Listener are the marks shown on items. No
        /// code in this file stores either Both value on an item;
        /// GetChannelItemsRelationshipsHighlight turns them into Talker on talker channels and
        /// Listener on listener channels.
        /// </summary>
        public enum ChannelBasedRoutingHighlightState {
            Untracable,
            Talker,
            Listener,
            BothClearingOldTraceItems,
            BothClearingOldTraceClusters
        }

        private List<IRoutingItem> _tracingTargets = new List<IRoutingItem>();

        /// <summary>
        /// Returns the stored list itself rather than a copy, so changes the caller makes show up
        /// here.
        /// </summary>
        public List<IRoutingItem> GetTracingTargets() => this._tracingTargets;

        public void SetTracingTargets(IEnumerable<IRoutingItem> items) {
            // ToList copies the sequence, so later changes to the passed collection do not reach
            // the stored targets; a null argument throws ArgumentNullException.
            this._tracingTargets = items.ToList();
        }


        /// <summary>
        /// Resets both stream trees three levels deep: each stream, its channels, and every nested
        /// child of each channel. A value is written only when it differs from Untracable. The
        /// typed foreach loops cast each element and throw InvalidCastException on an element of
        /// another type.
        /// </summary>
        private void ClearRoutingItemsTracings() {
            foreach (MultilistenerCollapsableStream stream in ListenerStreams) {
                if (stream.TracingStatus != ChannelBasedRoutingHighlightState.Untracable) {
                    stream.TracingStatus = ChannelBasedRoutingHighlightState.Untracable;
                }

                foreach (MultideviceStreamChannel channel in stream.Children) {
                    if (channel.TracingStatus != ChannelBasedRoutingHighlightState.Untracable) {
                        channel.TracingStatus = ChannelBasedRoutingHighlightState.Untracable;
                    }

                    foreach (var child in ((CollapsableChannel)channel).GetChildItemsRecursively()) {
                        if (child.TracingStatus != ChannelBasedRoutingHighlightState.Untracable) {
                            child.TracingStatus = ChannelBasedRoutingHighlightState.Untracable;
                        }
                    }
                }
            }

            // Same reset, applied to the talker side.
            foreach (MultitalkerCollapsableStream stream in TalkerStreams) {
                if (stream.TracingStatus != ChannelBasedRoutingHighlightState.Untracable) {
                    stream.TracingStatus = ChannelBasedRoutingHighlightState.Untracable;
                }

                foreach (MultideviceStreamChannel channel in stream.Children) {
                    if (channel.TracingStatus != ChannelBasedRoutingHighlightState.Untracable) {
                        channel.TracingStatus = ChannelBasedRoutingHighlightState.Untracable;
                    }

                    foreach (var child in ((CollapsableChannel)channel).GetChildItemsRecursively()) {
                        if (child.TracingStatus != ChannelBasedRoutingHighlightState.Untracable) {
                            child.TracingStatus = ChannelBasedRoutingHighlightState.Untracable;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sources other than ChannelMapping and MapChannelConnection only clear the old trace.
        /// </summary>
        public void FindChannelBasedTracingRelationship(IRoutingItem source) {
            // Clearing first leaves only the new selection's trace visible.
            ClearRoutingItemsTracings();
            switch (source) {
                case ChannelMapping model:
                    // BothClearingOldTraceClusters marks matches in the talker list as Talker and
                    // matches in the listener list as Listener.
                    GetChannelItemsRelationshipsHighlight(model, ChannelBasedRoutingHighlightState.BothClearingOldTraceClusters);
                    break;
                case MapChannelConnection connection:
                    // Finds the talker mapping by four coordinates of the connection's talker
                    // channel: cluster index, channel index within the cluster, stream index, and
                    // channel index within the stream. First throws InvalidOperationException when
                    // nothing matches.
                    var talkerStreamChannelMapping = (ChannelMapping)_routingVM.TalkerChannels.First(item =>
                        item.ClusterIndex == connection.TalkerChannel.ClusterChild.Parent.Index &&
                        item.Index == connection.TalkerChannel.ClusterChild.Index &&
                        item.StreamIndex == connection.TalkerChannel.StreamChannel.Parent.Index &&
                        item.StreamChannel == connection.TalkerChannel.StreamChannel.Index);

                    // Same four-coordinate lookup, on the listener side.
                    var listenStreamChannelMapping = (ChannelMapping)_routingVM.ListenerChannels.First(item =>
                        item.ClusterIndex == connection.ListenerChannel.ClusterChild.Parent.Index &&
                        item.Index == connection.ListenerChannel.ClusterChild.Index &&
                        item.StreamIndex == connection.ListenerChannel.StreamChannel.Parent.Index &&
                        item.StreamChannel == connection.ListenerChannel.StreamChannel.Index);

                    // The connection's own endpoints are marked directly, before their related
                    // channels.
                    connection.TalkerItem.TracingStatus = ChannelBasedRoutingHighlightState.Talker;
                    connection.ListenerItem.TracingStatus = ChannelBasedRoutingHighlightState.Listener;

                    // Talker is applied as-is to matches in both lists, and the returned item is
                    // not needed.
                    _ = GetChannelItemsRelationshipsHighlight(talkerStreamChannelMapping, ChannelBasedRoutingHighlightState.Talker);

                    // Runs after the talker pass, so an item matched by both passes ends up marked
                    // Listener.
                    _ = GetChannelItemsRelationshipsHighlight(listenStreamChannelMapping, ChannelBasedRoutingHighlightState.Listener);

                    break;
            }
        }

        /// <summary>
        /// Sources of any type not listed below change nothing.
        /// </summary>
        private void SetTracingRelationship(IRoutingItem source) {
            List<IRoutingItem> toCheck = new List<IRoutingItem> { source };
            MultilistenerCollapsableStream listenerStream;
            MultilistenerCluster listenerCluster;

            switch (source) {
                case MultilistenerCollapsableStream s:
                    listenerStream = s;
                    // Children are marked only if at least one map connection has this stream as
                    // its listener; each further connection marks the same children again with the
                    // same value.
                    foreach (MapChannelConnection connection in _routingVM.MapConnections.Where(connection => connection.ListenerItem == source)) {
                        _keepHihlightingState = false;
                        foreach (MultideviceStreamChannel streamChannel in s.Children) {
                            streamChannel.TracingStatus = ChannelBasedRoutingHighlightState.Listener;
                        }
                    }
                    break;
                case MultilistenerCluster cluster:
                    listenerCluster = cluster;
                    // Same rule as for streams, but every nested item of the cluster is marked.
                    foreach (MapChannelConnection connection in _routingVM.MapConnections.Where(connection => connection.ListenerItem == source)) {
                        _keepHihlightingState = false;

                        foreach (var item in listenerCluster.GetChildItemsRecursively()) {
                            item.TracingStatus = ChannelBasedRoutingHighlightState.Listener;
                        }
                    }
                    break;
                // Cases are tested in order, so stream channels match here before the general
                // CollapsableChannel case. Both cases mark the item and all of its nested children
                // without checking any connection.
                case MultideviceStreamChannel childChannel:
                        ((CollapsableChannel)childChannel).TracingStatus = ChannelBasedRoutingHighlightState.Listener;
                        _keepHihlightingState = false;

                        foreach (var item in childChannel.GetChildItemsRecursively()) {
                            item.TracingStatus = ChannelBasedRoutingHighlightState.Listener;
                        }
                    break;
                case CollapsableChannel channel2:
                    ((CollapsableChannel)channel2).TracingStatus = ChannelBasedRoutingHighlightState.Listener;
                    _keepHihlightingState = false;

                    foreach (var item in channel2.GetChildItemsRecursively()) {
                        item.TracingStatus = ChannelBasedRoutingHighlightState.Listener;
                    }
                    break;
                case ChannelMapping m:
                    // Finds the listener-list mapping whose TalkerChannel equals this mapping's
                    // ListenerChannel. First throws InvalidOperationException when there is none.
                    var target = _routingVM.ListenerChannels.First(item => ((ChannelMapping)item).TalkerChannel == m.ListenerChannel);

                    target.TracingStatus = ChannelBasedRoutingHighlightState.Listener;

                    _keepHihlightingState = false;
                    toCheck.Add(target);

                    break;
            }
        }


        /// <summary>
        /// Marks every talker and listener channel whose ClusterIndex equals source.ClusterETS and
        /// whose StreamChannelETS equals the source's. Example: for a source with ClusterETS 2 and
        /// StreamChannelETS 5, an item with ClusterIndex 2 and StreamChannelETS 5 is marked, while
        /// one with StreamChannelETS 4 is not. Untracable has no case, so it marks nothing. Both
        /// passes read this view model's lists, while the return value is looked up in _routingVM.
        /// </summary>
        private IRoutingItem GetChannelItemsRelationshipsHighlight(ChannelMapping source, ChannelBasedRoutingHighlightState state) {
            foreach (var item in TalkerChannels) {
                var stateENS = ((ChannelMapping)item).StreamChannelETS == source.StreamChannelETS;
                var cluster = (ChannelMapping)item;
                if (cluster.ClusterIndex == source.ClusterETS) {
                    switch (state) {
                        case ChannelBasedRoutingHighlightState.Talker:
                            if (stateENS) {
                                item.TracingStatus = state;
                            }
                            break;
                        case ChannelBasedRoutingHighlightState.Listener:
                            if (stateENS) {
                                item.TracingStatus = state;
                            }
                            break;
                        case ChannelBasedRoutingHighlightState.BothClearingOldTraceItems:
                            if (stateENS) {
                                item.TracingStatus = ChannelBasedRoutingHighlightState.Talker;
                            }
                            break;
                        case ChannelBasedRoutingHighlightState.BothClearingOldTraceClusters:
                            if (stateENS) {
                                item.TracingStatus = ChannelBasedRoutingHighlightState.Talker;
                            }
                            break;
                    }
                }
            }


            // With state Talker a match here is also marked Talker; only the two Both states give
            // Listener on this side.
            foreach (var item in ListenerChannels) {
                var stateENS = ((ChannelMapping)item).StreamChannelETS == source.StreamChannelETS;
                var cluster = (ChannelMapping)item;

                if (cluster.ClusterIndex == source.ClusterETS) {
                    switch (state) {
                        case ChannelBasedRoutingHighlightState.Talker:
                            if (stateENS) {
                                item.TracingStatus = state;
                            }
                            break;
                        case ChannelBasedRoutingHighlightState.Listener:
                            if (stateENS) {
                                item.TracingStatus = state;
                            }
                            break;
                        case ChannelBasedRoutingHighlightState.BothClearingOldTraceItems:
                            if (stateENS) {
                                item.TracingStatus = ChannelBasedRoutingHighlightState.Listener;
                            }
                            break;
                        case ChannelBasedRoutingHighlightState.BothClearingOldTraceClusters:
                            if (stateENS) {
                                item.TracingStatus = ChannelBasedRoutingHighlightState.Listener;
                            }
                            break;
                    }
                }
            }

            // The cast with as gives null when the match is not a RoutingItem. FirstOrDefault gives
            // null when nothing matches.
            return (_routingVM.ListenerChannels.FirstOrDefault(item => ((ChannelMapping)item).TalkerChannel == source.ListenerChannel) as RoutingItem);
        }
    }
}
