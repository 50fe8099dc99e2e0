/*
 * Keeps a connection-status indicator for a set of input clusters in step with a channel-based
 * routing service. The work is split into static step methods that share local state through ref
 * parameters and choose what runs next by writing state, exitState or innerState. Construction
 * subscribes to ChannelConnectionsChanged and recomputes the status, and disposal unsubscribes. On
 * each change event, the added and then the removed connections are copied into one array, and
 * their listener clusters are matched against _clusters; a match triggers a recompute. Recomputing
 * needs the clusters to belong to exactly one device, gathers that device's listened connections,
 * and then either shows primary and secondary status or hides both indicators.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ViewModels.CommonObservables;
using ViewModels.Services.Interfaces;

namespace ViewModels.Controls
{
    public partial class ChannelsConnectionStatusViewModel : ConnectionsStatusViewModelBase, IDisposable
    {
        /// <summary>
        /// The input clusters this indicator covers. Change events are filtered against them, and
        /// recomputing derives the device from them.
        /// </summary>
        private readonly List<ObservableInputCluster> _clusters;
        /// <summary>
        /// Source of connection data and of the ChannelConnectionsChanged event. The handler is
        /// attached in ConstructorStepSubscribe and detached in DisposeStepUnsubscribe, because
        /// while attached the event keeps this view model reachable from the service.
        /// </summary>
        private readonly IChannelBasedRoutingService _channelBasedRoutingService;
        private readonly IReadOnlyList<ObservableDevice> _devices;

        /// <summary>
        /// Ends change handling by setting exitState to 22 and touches no other shared local;
        /// ChangedStepLeave2 does the same.
        /// </summary>
        private static void ChangedStepLeave(ref int state, ref int exitState, ref int innerState, Exception exception, ref IReadOnlyList<ChannelConnection> removed, ref int index, ref ChannelConnection[] changed, ref IEnumerator<ChannelConnection> enumerator, ref ChannelConnection current, ref List<ObservableInputCluster> changedClusters, ChannelConnectionsChangedEventArgs e, ChannelsConnectionStatusViewModel viewModel)
        {
            exitState = 22;
        }

        private static void ChangedStepCollectClusters(ref int state, ref int exitState, ref int innerState, Exception exception, ref IReadOnlyList<ChannelConnection> removed, ref int index, ref ChannelConnection[] changed, ref IEnumerator<ChannelConnection> enumerator, ref ChannelConnection current, ref List<ObservableInputCluster> changedClusters, ChannelConnectionsChangedEventArgs e, ChannelsConnectionStatusViewModel viewModel)
        {
            // Listener clusters of every collected connection, in added-then-removed order.
            // Duplicates are kept here and only collapse in the Intersect below.
            var inputClusters = new List<ChannelConnection>(changed)
                .Select(connection =>
                    connection.ListenerCluster)
                .ToList();
            changedClusters = inputClusters;

            // Intersect uses the default equality of ObservableInputCluster. An empty change
            // array, as when both Added and Removed are empty, gives no intersection and takes the
            // no-match branch, so no recompute runs.
            state = viewModel._clusters.Intersect(changedClusters).Any() ? 20 : 21;
        }

        private static void ChangedStepDisposeEnumerator1(ref int state, ref int exitState, ref int innerState, Exception exception, ref IReadOnlyList<ChannelConnection> removed, ref int index, ref ChannelConnection[] changed, ref IEnumerator<ChannelConnection> enumerator, ref ChannelConnection current, ref List<ObservableInputCluster> changedClusters, ChannelConnectionsChangedEventArgs e, ChannelsConnectionStatusViewModel viewModel)
        {
            // Releases the enumerator once its loop ends; ChangedStepCheckEnumerator1 has already
            // checked it for null.
            enumerator.Dispose();
            exitState = 22;
        }

        private static void ChangedStepMoveNextRemoved(ref int state, ref int exitState, ref int innerState, Exception exception, ref IReadOnlyList<ChannelConnection> removed, ref int index, ref ChannelConnection[] changed, ref IEnumerator<ChannelConnection> enumerator, ref ChannelConnection current, ref List<ObservableInputCluster> changedClusters, ChannelConnectionsChangedEventArgs e, ChannelsConnectionStatusViewModel viewModel)
        {
            // Advances the enumerator over removed connections, and the copy step reads Current
            // only after this returned true.
            state = enumerator.MoveNext() ? 13 : 15;
        }

        private static void ChangedStepReturn(ref int state, ref int exitState, ref int innerState, Exception exception, ref IReadOnlyList<ChannelConnection> removed, ref int index, ref ChannelConnection[] changed, ref IEnumerator<ChannelConnection> enumerator, ref ChannelConnection current, ref List<ObservableInputCluster> changedClusters, ChannelConnectionsChangedEventArgs e, ChannelsConnectionStatusViewModel viewModel)
        {
            // exitState 0 ends the handler with nothing further to do.
            exitState = 0;
        }

        private static void ConstructorStepInvalidate(ref int state, ref int exitState, ref int innerState, ChannelsConnectionStatusViewModel viewModel,
            ILocalizationService localizationService, IEnumerable<ObservableInputCluster> clusters, IChannelBasedRoutingService channelBasedRoutingService)
        {
            // Recomputes the indicator without subscribing to change events, unlike
            // ConstructorStepSubscribe.
            viewModel.InvalidateState();
            exitState = 4;
        }

        private static void InvalidateStepShowStatus(ref int state, ref int exitState, ref int innerState, ref IEnumerable<ObservableDevice> devices, ref IEnumerable<ChannelConnection> connections, ChannelsConnectionStatusViewModel viewModel)
        {
            viewModel.IsPrimaryVisible = true;
            // Count(...) > 0 is true when at least one connection reports a secondary state other
            // than Unavailable. With every secondary Unavailable, the secondary indicator is
            // hidden while the primary one stays visible.
            viewModel.IsSecondaryVisible = connections.Count(connection => connection.Connection.State.Secondary is not ConnectionState.Unavailable) > 0;
            // This step runs only after InvalidateStepCollectListeners found at least one
            // connection, so All never gets its vacuous true on an empty sequence here. Example:
            // primaries Connected and Disconnected give false.
            viewModel.IsPrimaryConnected = connections.All(connection =>
                connection.Connection.State.Primary is ConnectionState.Connected);
            viewModel.IsSecondaryConnected = connections.All(connection =>
                connection.Connection.State.Secondary is ConnectionState.Connected);
            // The status texts are resolved from the full State of each connection, not from the
            // primary or secondary value alone.
            viewModel.PrimaryTextStatus = viewModel.ResolvePrimaryStatusText(connections.Select(connection =>
                connection.Connection.State));
            viewModel.SecondaryTextStatus = viewModel.ResolveSecondaryStatusText(connections.Select(connection =>
                connection.Connection.State));
            exitState = 0;
        }

        private static void ConstructorStepSubscribe(ref int state, ref int exitState, ref int innerState, ChannelsConnectionStatusViewModel viewModel,
            ILocalizationService localizationService, IEnumerable<ObservableInputCluster> clusters, IChannelBasedRoutingService channelBasedRoutingService)
        {
            // Attaching the handler before the first InvalidateState means a change raised after
            // this line triggers another recompute instead of being missed.
            viewModel._channelBasedRoutingService.ChannelConnectionsChanged += viewModel.ChannelConnectionsChanged;
            viewModel.InvalidateState();
            exitState = 4;
        }

        /// <summary>
        /// Reports whether the connection's listener cluster is one of this indicator's clusters,
        /// using List.Contains with the cluster type's equality, and ends with exitState 0.
        /// </summary>
        private static bool ContainsListenerClusterStep(ref int state, ref int exitState, ref int innerState, ChannelsConnectionStatusViewModel viewModel, ChannelConnection channel)
        {
            var containsListenerCluster = viewModel._clusters.Contains(channel.ListenerCluster);

            exitState = 0;
            return containsListenerCluster;
        }

        private static void ChangedStepSetStates1(ref int state, ref int exitState, ref int innerState, Exception exception, ref IReadOnlyList<ChannelConnection> removed, ref int index, ref ChannelConnection[] changed, ref IEnumerator<ChannelConnection> enumerator, ref ChannelConnection current, ref List<ObservableInputCluster> changedClusters, ChannelConnectionsChangedEventArgs e, ChannelsConnectionStatusViewModel viewModel)
        {
            // Sets exitState to 23 and innerState to 11. ChangedStepSetStates2 writes the same
            // exitState with innerState 19, so innerState alone tells the two exits apart.
            exitState = 23;
            innerState = 11;
        }

        private static void ChangedStepCheckEnumerator1(ref int state, ref int exitState, ref int innerState, Exception exception, ref IReadOnlyList<ChannelConnection> removed, ref int index, ref ChannelConnection[] changed, ref IEnumerator<ChannelConnection> enumerator, ref ChannelConnection current, ref List<ObservableInputCluster> changedClusters, ChannelConnectionsChangedEventArgs e, ChannelsConnectionStatusViewModel viewModel)
        {
            // Null check that guards the Dispose in ChangedStepDisposeEnumerator1; the enumerator
            // comes from GetEnumerator on Added or Removed.
            state = enumerator != null ? 9 : 10;
        }

        private static void InvalidateStepCollectListeners(ref int state, ref int exitState, ref int innerState, ref IEnumerable<ObservableDevice> devices, ref IEnumerable<ChannelConnection> connections, ChannelsConnectionStatusViewModel viewModel)
        {
            var listeners = new List<ChannelConnection>();
            // Connections for the single device's EntityId are filtered by IsListenedConnection
            // and copied into a list. The copy lets the later Any, Count, All and Select passes
            // read one fixed snapshot instead of querying the service again.
            listeners.AddRange(
                viewModel._channelBasedRoutingService
                    .GetConnectionsForListener(devices.Single()
                        .EntityId)
                    .Where(viewModel.IsListenedConnection));

            connections = listeners.AsReadOnly();

            // Having no listened connections takes the hiding branch.
            state = connections.Any() ? 25 : 26;
        }

        /// <summary>
        /// Same as ChangedStepLeave: it only sets exitState to 22.
        /// </summary>
        private static void ChangedStepLeave2(ref int state, ref int exitState, ref int innerState, Exception exception, ref IReadOnlyList<ChannelConnection> removed, ref int index, ref ChannelConnection[] changed, ref IEnumerator<ChannelConnection> enumerator, ref ChannelConnection current, ref List<ObservableInputCluster> changedClusters, ChannelConnectionsChangedEventArgs e, ChannelsConnectionStatusViewModel viewModel)
        {
            exitState = 22;
        }

        private static void InvalidateStepHide1(ref int state, ref int exitState, ref int innerState, ref IEnumerable<ObservableDevice> devices, ref IEnumerable<ChannelConnection> connections, ChannelsConnectionStatusViewModel viewModel)
        {
            // Hides both indicators. InvalidateStepHide2 does exactly the same, so either hiding
            // branch leaves the view in the same state.
            viewModel.IsPrimaryVisible = false;
            viewModel.IsSecondaryVisible = false;
            exitState = 0;
        }

        private static void InvalidateStepHide2(ref int state, ref int exitState, ref int innerState, ref IEnumerable<ObservableDevice> devices, ref IEnumerable<ChannelConnection> connections, ChannelsConnectionStatusViewModel viewModel)
        {
            viewModel.IsPrimaryVisible = false;
            viewModel.IsSecondaryVisible = false;
            exitState = 0;
        }

        private static void DisposeStepUnsubscribe(ref int state, ref int exitState, ref int innerState, ChannelsConnectionStatusViewModel viewModel)
        {
            // Removes the handler attached in ConstructorStepSubscribe, so later connection
            // changes no longer invoke this view model.
            viewModel._channelBasedRoutingService.ChannelConnectionsChanged -= viewModel.ChannelConnectionsChanged;
            exitState = 0;
        }

        private static void InvalidateStepCollectDevices(ref int state, ref int exitState, ref int innerState, ref IEnumerable<ObservableDevice> devices, ref IEnumerable<ChannelConnection> connections, ChannelsConnectionStatusViewModel viewModel)
        {
            // Distinct collapses clusters that share a device. Example: three clusters on device A
            // give one device and the showing path; clusters on A and B give two devices, and zero
            // clusters give zero, both taking the other branch.
            var distinctDevices = viewModel._clusters.Select(cluster =>
                cluster.Device).Distinct();
            devices = distinctDevices;
            // Count enumerates the deferred Distinct query completely.
            state = devices.Count() == 1 ? 24 : 23;
        }

        /// <summary>
        /// Continues after the loop over added connections; ChangedStepAfterRemoved plays the same
        /// role after the removed loop.
        /// </summary>
        private static void ChangedStepAfterAdded(ref int state, ref int exitState, ref int innerState, Exception exception, ref IReadOnlyList<ChannelConnection> removed, ref int index, ref ChannelConnection[] changed, ref IEnumerator<ChannelConnection> enumerator, ref ChannelConnection current, ref List<ObservableInputCluster> changedClusters, ChannelConnectionsChangedEventArgs e, ChannelsConnectionStatusViewModel viewModel)
        {
            state = 6;
        }

        private static void ChangedStepBegin(ref int state, ref int exitState, ref int innerState, Exception exception, ref IReadOnlyList<ChannelConnection> removed, ref int index, ref ChannelConnection[] changed, ref IEnumerator<ChannelConnection> enumerator, ref ChannelConnection current, ref List<ObservableInputCluster> changedClusters, ChannelConnectionsChangedEventArgs e, ChannelsConnectionStatusViewModel viewModel)
        {
            IReadOnlyList<ChannelConnection> added = e.Added;
            removed = e.Removed;

            index = 0;
            // Example: 2 added and 1 removed give an array of length 3. Added fill slots 0 and 1,
            // and the removed one fills slot 2, because index is shared and never reset.
            changed = new ChannelConnection[added.Count + removed.Count];
            // Enumeration starts over Added, while Removed is kept in the ref local for
            // ChangedStepEnumerateRemoved.
            enumerator = added.GetEnumerator();
            state = 4;
        }

        private static void ChangedStepCheckEnumerator2(ref int state, ref int exitState, ref int innerState, Exception exception, ref IReadOnlyList<ChannelConnection> removed, ref int index, ref ChannelConnection[] changed, ref IEnumerator<ChannelConnection> enumerator, ref ChannelConnection current, ref List<ObservableInputCluster> changedClusters, ChannelConnectionsChangedEventArgs e, ChannelsConnectionStatusViewModel viewModel)
        {
            // Same null guard as ChangedStepCheckEnumerator1, applied to the second loop's
            // enumerator.
            state = enumerator != null ? 17 : 18;
        }

        private static void ChangedStepSetStates2(ref int state, ref int exitState, ref int innerState, Exception exception, ref IReadOnlyList<ChannelConnection> removed, ref int index, ref ChannelConnection[] changed, ref IEnumerator<ChannelConnection> enumerator, ref ChannelConnection current, ref List<ObservableInputCluster> changedClusters, ChannelConnectionsChangedEventArgs e, ChannelsConnectionStatusViewModel viewModel)
        {
            exitState = 23;
            innerState = 19;
        }

        private static void ChangedStepEnumerateRemoved(ref int state, ref int exitState, ref int innerState, Exception exception, ref IReadOnlyList<ChannelConnection> removed, ref int index, ref ChannelConnection[] changed, ref IEnumerator<ChannelConnection> enumerator, ref ChannelConnection current, ref List<ObservableInputCluster> changedClusters, ChannelConnectionsChangedEventArgs e, ChannelsConnectionStatusViewModel viewModel)
        {
            // Replaces the enumerator with one over Removed. Index continues from where the added
            // loop stopped.
            enumerator = removed.GetEnumerator();
            state = 12;
        }

        private static void ChangedStepInvalidate(ref int state, ref int exitState, ref int innerState, Exception exception, ref IReadOnlyList<ChannelConnection> removed, ref int index, ref ChannelConnection[] changed, ref IEnumerator<ChannelConnection> enumerator, ref ChannelConnection current, ref List<ObservableInputCluster> changedClusters, ChannelConnectionsChangedEventArgs e, ChannelsConnectionStatusViewModel viewModel)
        {
            // Reached only after a changed connection's listener cluster matched one of _clusters.
            viewModel.InvalidateState();
            exitState = 0;
        }

        private static void ChangedStepMoveNextAdded(ref int state, ref int exitState, ref int innerState, Exception exception, ref IReadOnlyList<ChannelConnection> removed, ref int index, ref ChannelConnection[] changed, ref IEnumerator<ChannelConnection> enumerator, ref ChannelConnection current, ref List<ObservableInputCluster> changedClusters, ChannelConnectionsChangedEventArgs e, ChannelsConnectionStatusViewModel viewModel)
        {
            // First advance over Added; an empty Added list takes the false branch and copies
            // nothing.
            state = enumerator.MoveNext() ? 5 : 7;
        }

        private static void ChangedStepDisposeEnumerator2(ref int state, ref int exitState, ref int innerState, Exception exception, ref IReadOnlyList<ChannelConnection> removed, ref int index, ref ChannelConnection[] changed, ref IEnumerator<ChannelConnection> enumerator, ref ChannelConnection current, ref List<ObservableInputCluster> changedClusters, ChannelConnectionsChangedEventArgs e, ChannelsConnectionStatusViewModel viewModel)
        {
            // Disposes the enumerator and leaves with exitState 22, like
            // ChangedStepDisposeEnumerator1.
            enumerator.Dispose();
            exitState = 22;
        }

        private static void ChangedStepCopyRemoved(ref int state, ref int exitState, ref int innerState, Exception exception, ref IReadOnlyList<ChannelConnection> removed, ref int index, ref ChannelConnection[] changed, ref IEnumerator<ChannelConnection> enumerator, ref ChannelConnection current, ref List<ObservableInputCluster> changedClusters, ChannelConnectionsChangedEventArgs e, ChannelsConnectionStatusViewModel viewModel)
        {
            // Current is read before MoveNext is called, so this step may only be entered after a
            // successful MoveNext. The slot index stays below the array length computed from the
            // two counts.
            current = enumerator.Current;
            changed[index] = current;
            index++;
            state = enumerator.MoveNext() ? 13 : 15;
        }

        private static void ChangedStepCopyAdded(ref int state, ref int exitState, ref int innerState, Exception exception, ref IReadOnlyList<ChannelConnection> removed, ref int index, ref ChannelConnection[] changed, ref IEnumerator<ChannelConnection> enumerator, ref ChannelConnection current, ref List<ObservableInputCluster> changedClusters, ChannelConnectionsChangedEventArgs e, ChannelsConnectionStatusViewModel viewModel)
        {
            // Same copy-and-advance pattern as ChangedStepCopyRemoved, but it writes added
            // connections to the front of the array.
            current = enumerator.Current;
            changed[index] = current;
            index++;
            state = enumerator.MoveNext() ? 5 : 7;
        }

        private static void ChangedStepAfterRemoved(ref int state, ref int exitState, ref int innerState, Exception exception, ref IReadOnlyList<ChannelConnection> removed, ref int index, ref ChannelConnection[] changed, ref IEnumerator<ChannelConnection> enumerator, ref ChannelConnection current, ref List<ObservableInputCluster> changedClusters, ChannelConnectionsChangedEventArgs e, ChannelsConnectionStatusViewModel viewModel)
        {
            state = 14;
        }
    }
}
