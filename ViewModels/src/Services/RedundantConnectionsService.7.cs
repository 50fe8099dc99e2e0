/*
 * Keeps a list of talker-to-listener stream pairs in step with device and stream-connection
 * changes from _sharedData, and reports the redundancy changes that follow. Device and connection
 * handlers resolve devices and streams by entity id and stream index, then add or remove pairs
 * through AddConnection and RemoveConnection. Both of these update stream groups under a lock on
 * _dictionary and queue change records in _connectionsToPublish. The per-stream notifications work
 * out added and removed partner devices and raise RedundancyPartnerBundleChanged.
 * PublishCollectedEvents then compares _connections with _publishedConnections and raises
 * RedundancyListChanged, removals first.
 */
using System;
using System.Collections.Concurrent;
using Model.Controller;
using ViewModels.CommonObservables;
using Model;
using System.Collections.Generic;
using ViewModels.Services.Interfaces;
using System.Linq;

namespace ViewModels.Services;

public partial class RedundantConnectionsService : IRedundantConnectionsService, IRedundantConnectionsServiceTestHelper
{
    /// <summary>
    /// Builds a pair only for stored connections whose talker is the added device. The listener and
    /// both streams must already be known, or an exception stops the loop and later connections are
    /// skipped.
    /// </summary>
    private void HandleDeviceAdded(IDevice addedDevice)
    {
        foreach (var connection in _sharedData.StreamConnections)
        {
            if (addedDevice.EntityId == connection.TalkerEntityId)
            {
                if (!_sharedData.TryGetObservableDevice(connection.TalkerEntityId, out var talker))
                {
                    throw new Exception("Talker not found");
                }

                var talkerStreamDevice1 = talker.TalkerStreams.FirstOrDefault(d => d.Index == connection.TalkerStreamIndex);
                if (talkerStreamDevice1 is null)
                {
                    throw new NullReferenceException($"Talker stream not found, index: {connection.TalkerStreamIndex}");
                }

                if (!_sharedData.TryGetObservableDevice(connection.ListenerEntityId, out var listener))
                {
                    throw new Exception("Listener not found");
                }

                var listenerStream = listener.ListenerStreams.FirstOrDefault(i => i.Index == connection.ListenerStreamIndex);
                if (listenerStream is null)
                {
                    throw new NullReferenceException($"Listener stream not found, index: {connection.ListenerStreamIndex}");
                }

                var connectionData = new ConnectionData(talkerStreamDevice1, listenerStream);

                AddConnection(connectionData);
                NotifyConnectionStateChange(connectionData);
            }
        }
    }

    /// <summary>
    /// The pair is added to _connections before the group update, so UpdateGroups and the later
    /// notifications already see it.
    /// </summary>
    private void AddConnection(ConnectionData connectionData)
    {
        _connections.Add(connectionData);
        UpdateGroups(null, connectionData);
    }

    /// <summary>
    /// Notification runs after the removal from _connections, so devices reachable only through
    /// this pair show up as removed partners.
    /// </summary>
    private void RemoveConnection(ConnectionData connectionData)
    {
        _connections.Remove(connectionData);
        NotifyConnectionStateChange(connectionData);
        UpdateGroups(new[] { connectionData }, null);
    }

    /// <summary>
    /// ToArray takes a snapshot, so the loop does not enumerate _connections while RemoveConnection
    /// changes it.
    /// </summary>
    private void HandleDeviceRemoved(IDevice removedDevice)
    {
        foreach (var connectionData in _connections.Where(c =>
                         c.Talker.EntityId == removedDevice.EntityId ||
                         c.Listener.EntityId == removedDevice.EntityId).ToArray())
        {
            RemoveConnection(connectionData);
        }
    }

    /// <summary>
    /// Uses the same lookup as HandleDeviceAdded for one connection. A missing device or stream
    /// throws, and nothing is added.
    /// </summary>
    private void HandleConnectionAdded(StreamConnection connection)
    {
        if (!_sharedData.TryGetObservableDevice(connection.TalkerEntityId, out var talker))
        {
            throw new Exception("Talker not found");
        }

        if (!(talker.TalkerStreams.FirstOrDefault(d => d.Index == connection.TalkerStreamIndex) is { } talkerStream))
        {
            throw new NullReferenceException($"TalkerStream not found, index: {connection.TalkerStreamIndex}");
        }

        if (!_sharedData.TryGetObservableDevice(connection.ListenerEntityId, out var listener))
        {
            throw new Exception("Listener not found");
        }

        if (!(listener.ListenerStreams.FirstOrDefault(i => i.Index == connection.ListenerStreamIndex) is
                { } listenerStream))
        {
            throw new NullReferenceException($"ListenerStream not found, index: {connection.ListenerStreamIndex}");
        }

        var connectionData = new ConnectionData(talkerStream, listenerStream);
        AddConnection(connectionData);
        NotifyConnectionStateChange(connectionData);
    }

    /// <summary>
    /// All four keys must match: talker id, talker stream index, listener id and listener stream
    /// index. Every stored pair that matches is removed, and the snapshot guards the removals.
    /// </summary>
    private void HandeConnectionRemoved(StreamConnection connection)
    {
        foreach (var connectionData in _connections.Where(c =>
                         c.Talker.EntityId == connection.TalkerEntityId &&
                         c.TalkerStream.Index == connection.TalkerStreamIndex &&
                         c.Listener.EntityId == connection.ListenerEntityId &&
                         c.ListenerStream.Index == connection.ListenerStreamIndex).ToArray())
        {
            RemoveConnection(connectionData);
        }
    }

    private void NotifyConnectionStateChange(ConnectionData connectionData)
    {
        // Only input streams of the listener device whose index equals the listener stream
        // index are notified.
        foreach (var inStream in connectionData.Listener.InputStreams)
        {
            if (inStream.Index == connectionData.ListenerStream.Index)
            {
                NotifyListenerStreamRedundancyChange(inStream);
            }
        }

        // The talker side is always notified, even when no input stream matched above.
        NotifyTalkerStreamRedundancyChange(connectionData.TalkerStream);
    }

    /// <summary>
    /// Collects the distinct listener devices paired with this output stream and compares them with
    /// the stream's current RedundancyPartners. For example, partners {A} and pairs giving {A, B}
    /// lead to removed [] and new [B], and the event is raised with false as its last argument.
    /// RedundancyPartners is not changed here.
    /// </summary>
    private void NotifyTalkerStreamRedundancyChange(ObservableOutputStream outStream)
    {
        var listenerStreamIndex = outStream.RedundantIndex;

        var addedListenerDevices = new List<ObservableDevice>();

        foreach (var talkerStreamRedundancy in _connections)
        {
            if (talkerStreamRedundancy.TalkerStream != outStream)
                continue;

            if (listenerStreamIndex != null &&
                talkerStreamRedundancy.ListenerStream.Index ==
                listenerStreamIndex) // skip duplicate (redundant) listener stream
            {
                continue;
            }

            if (!addedListenerDevices.Contains(talkerStreamRedundancy.Listener))
            {
                addedListenerDevices.Add(talkerStreamRedundancy.Listener);
            }
        }

        // Except is a set difference, so it also drops duplicates on each side.
        var removedListenerDevices = outStream.RedundancyPartners.Except(addedListenerDevices).ToArray();
        var newListenerDevices = addedListenerDevices.Except(outStream.RedundancyPartners).ToArray();

        if (removedListenerDevices.Length > 0 || newListenerDevices.Length > 0)
        {
            RedundancyPartnerBundleChanged?.Invoke(this,
                new RedundancyPartnerBundleChangedEventArgs(removedListenerDevices, newListenerDevices, false));
        }
    }

    /// <summary>
    /// Mirror of NotifyTalkerStreamRedundancyChange for one input stream: it collects distinct
    /// talker devices, skips the talker stream at RedundantIndex, and raises the event with true as
    /// its last argument.
    /// </summary>
    private void NotifyListenerStreamRedundancyChange(ObservableInputStream inStream)
    {
        var talkerStreamIndex = inStream.RedundantIndex;

        var addedTalkerDevices = new List<ObservableDevice>();

        foreach (var listenerStreamRedundancy in _connections)
        {
            if (listenerStreamRedundancy.ListenerStream != inStream)
                continue;

            if (talkerStreamIndex != null &&
                listenerStreamRedundancy.TalkerStream.Index ==
                talkerStreamIndex) // skip duplicate (redundant) talker stream
            {
                continue;
            }

            if (!addedTalkerDevices.Contains(listenerStreamRedundancy.Talker))
            {
                addedTalkerDevices.Add(listenerStreamRedundancy.Talker);
            }
        }

        var removedTalkerDevices = inStream.RedundancyPartners.Except(addedTalkerDevices).ToArray();
        var newTalkerDevices = addedTalkerDevices.Except(inStream.RedundancyPartners).ToArray();

        if (removedTalkerDevices.Length > 0 || newTalkerDevices.Length > 0)
        {
            RedundancyPartnerBundleChanged?.Invoke(this,
                new RedundancyPartnerBundleChangedEventArgs(removedTalkerDevices, newTalkerDevices, true));
        }
    }

    /// <summary>
    /// Runs under the same lock as PublishCollectedEvents, so a group change and the queued record
    /// that describes it are never seen half done.
    /// </summary>
    private void UpdateGroups(ConnectionData[]? connectionToRemove, ConnectionData? newConnection)
    {
        lock (_dictionary)
        {
            var addedLinks = new List<ConnectionData>();
            var removedLinks = new List<ConnectionData>();

            if (connectionToRemove != null)
            {
                // A pair is taken out of the groups of both of its streams. It is recorded once,
                // even when both removals succeed.
                foreach (var b in connectionToRemove)
                {
                    if (TryRemoveConnectionToGroup(b.ListenerStream, b))
                    {
                        if(!removedLinks.Contains(b)) 
                            removedLinks.Add(b);
                    }

                    if (TryRemoveConnectionToGroup(b.TalkerStream, b))
                    {
                        if(!removedLinks.Contains(b)) 
                            removedLinks.Add(b);
                    }
                }
            }

            if (newConnection != null)
            {
                // For each stored connection, the new pair's two streams are linked in both
                // directions when that connection's stream index equals the pair's own. The index
                // comes from the new pair's RedundantIndex on the corresponding side. Only indices
                // are compared, not entity ids.
                foreach (var sharedConnection in _sharedData.StreamConnections)
                {
                    var talker1 = newConnection.TalkerStream;
                    // Null if the listener lacks a stream with the shared connection's
                    // listener index.
                    var talker2 = newConnection.Listener.ListenerStreams.FirstOrDefault(l => l.Index == sharedConnection.ListenerStreamIndex);
                    if (talker2 is not null && newConnection.ListenerStream == talker2)
                    {
                        TryAddConnectionToGroup(talker1, talker2, talker1.RedundantIndex);
                        TryAddConnectionToGroup(talker2, talker1, talker1.RedundantIndex);
                        addedLinks.Add(new ConnectionData(talker1, talker2));
                    }

                    var listener1 = newConnection.ListenerStream;
                    // Null if the talker lacks a stream with the shared connection's
                    // talker index.
                    var listener2 =
                        newConnection.Talker.TalkerStreams.FirstOrDefault(l => l.Index == sharedConnection.TalkerStreamIndex);
                    // listener2 is a talker stream of the new pair's talker. It is linked only
                    // when it is the very stream used by the new pair.
                    if (listener2 is not null && newConnection.TalkerStream == listener2)
                    {
                        TryAddConnectionToGroup(listener1, listener2, listener1.RedundantIndex);
                        TryAddConnectionToGroup(listener2, listener1, listener1.RedundantIndex);
                        addedLinks.Add(new ConnectionData(listener1, listener2));
                    }
                }
            }

            // A record is queued only when some link changed. PublishCollectedEvents takes queued
            // records only as a signal to run another comparison.
            if (addedLinks.Count > 0 || removedLinks.Count > 0)
            {
                _connectionsToPublish.Add(new RedundancyListChangedEventArgs(removedLinks.ToArray(),
                    addedLinks.ToArray()));
            }
        }
    }

    /// <summary>
    /// Each pair on this input stream is rebuilt from the stream objects the devices now hold at
    /// the same indices. First throws when an index no longer exists. The exception is written to
    /// the console and ends the loop, so a pair removed just before the failure stays removed.
    /// </summary>
    private void HandleListenerStreamInfoChanged(ObservableInputStream inStream)
    {
        try
        {
            foreach (var connectionData in _connections.Where(c => c.ListenerStream == inStream).ToArray())
            {
                RemoveConnection(connectionData);
                var talker = connectionData.Talker;
                var listenerStream2 = inStream.Owner.ListenerStreams.First(l => l.Index == connectionData.ListenerStream.Index);
                var talkerStream2 = talker.TalkerStreams.First(t => t.Index == connectionData.TalkerStream.Index);
                AddConnection(new ConnectionData(talkerStream2, listenerStream2));
                // The notification uses the fresh listener stream, so its partners are compared
                // against the rebuilt pair.
                NotifyListenerStreamRedundancyChange(listenerStream2);
            }
        }
        catch (Exception e)
        {
            Console.WriteLine(e);
        }
    }

    /// <summary>
    /// Mirror of HandleListenerStreamInfoChanged for output streams. Pairs must match both the
    /// owning device and the stream.
    /// </summary>
    private void HandleTalkerStreamInfoChanged(ObservableOutputStream outStream)
    {
        try
        {
            foreach (var connectionData in _connections.Where(c =>
                         c.Talker == outStream.Owner && c.TalkerStream == outStream).ToArray())
            {
                RemoveConnection(connectionData);
                var talker = outStream.Owner;
                var listener = connectionData.Listener;
                var talkerStream2 = outStream.Owner.TalkerStreams.First(t => t.Index == connectionData.TalkerStream.Index);
                var listenerStream2 = listener.ListenerStreams.First(l => l.Index == connectionData.ListenerStream.Index);
                AddConnection(new ConnectionData(talkerStream2, listenerStream2));
                NotifyTalkerStreamRedundancyChange(talkerStream2);
            }
        }
        catch (Exception e)
        {
            Console.WriteLine(e);
        }
    }

    /// <summary>
    /// Clears redundancy on each output stream whose RedundantIndex names no input stream index on
    /// the same device. For example, RedundantIndex 2 with input indices {0, 1} clears the index
    /// and the partners. Streams with no RedundantIndex are skipped.
    /// </summary>
    private void StreamsCountChanged(object? sender, EventArgs e)
    {
        foreach (var talker in _sharedData.Devices)
        {
            foreach (var stream in talker.StreamsOutput)
            {
                if (stream.RedundantIndex is null)
                {
                    continue;
                }

                var noConnection = true;

                foreach (var observableInputStream in talker.InputStreams)
                {
                    if (observableInputStream.Index == stream.RedundantIndex)
                    {
                        noConnection = false;
                        break;
                    }
                }

                if (noConnection)
                {
                    stream.RedundantIndex = null;
                    stream.RedundancyPartners.Clear();
                }
            }
        }
    }

    /// <summary>
    /// _publishing stays true while events are raised. The finally block resets it even when a
    /// handler throws.
    /// </summary>
    private void PublishCollectedEvents()
    {
        try
        {
            _publishing = true;
            do
            {
                ConnectionData[] deltaAdded;
                ConnectionData[] deltaRemoved;
                lock (_dictionary)
                {
                    // Example: with published {A, B} and current {B, C}, the removed list is [A]
                    // and the added list is [C]. The published set is then replaced by the current
                    // one.
                    deltaAdded = _connections.Except(_publishedConnections).ToArray();
                    deltaRemoved = _publishedConnections.Except(_connections).ToArray();
                    _publishedConnections.Clear();
                    foreach (var streamConnectionRedundancy in _connections)
                    {
                        _publishedConnections.Add(streamConnectionRedundancy);
                    }
                }

                // Events are raised outside the lock, so handlers do not run while holding
                // _dictionary.
                if (deltaRemoved.Length > 0) RedundancyListChanged?.Invoke(this, new RedundancyListChangedEventArgs(deltaRemoved, new ConnectionData[] {}));

                if (deltaAdded.Length > 0) RedundancyListChanged?.Invoke(this, new RedundancyListChangedEventArgs(new ConnectionData[] {}, deltaAdded));
            } while (_connectionsToPublish.TryTake(out var connectionsToRemove, 0));
        }
        finally
        {
            _publishing = false;
        }
    }

    /// <summary>
    /// Raises the device list event first, then handles additions before removals, and publishes
    /// once for the whole batch.
    /// </summary>
    private void DevicesOnCollectionChanged(object? sender, DeviceCollectionChangedEventArgs e)
    {
        RedundantConnectionsDeviceListChanged?.Invoke(this, new RedundantConnectionsDeviceListChangedEventArgs(e.AddedDevices.ToArray(), e.RemovedDevices.ToArray()));
        foreach (var device in e.AddedDevices)
        {
            HandleDeviceAdded(device);
        }

        foreach (var device in e.RemovedDevices)
        {
            HandleDeviceRemoved(device);
        }

        PublishCollectedEvents();
    }
}
