/*
 * Builds the summary state of a DiagramEntity from its devices and neighbour links.
 * InitializeNetworkDiagram maps neighbour ports, picks the internal switch clock, resets and sums
 * talker and listener counts, then hands each remaining device to InitializePeerDevice.
 * InitializePeerDevice folds one peer's AVB interfaces into the entity's totals, maxima and
 * stream-id priority values, and turns sync, neighbour and MRP counters into messages stored
 * through AddPath. Many entity totals are nullable: null means no peer has contributed yet, so the
 * first peer seeds the value and later peers add to it or take the maximum. Steps run in a fixed
 * order because later ones read InternalSwitchClockId and the non-DA device set chosen earlier.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Model;
using Model.Controller;
using Model.Counters;
using System.Collections.Concurrent;
using ViewModels.Network.Diagram;
using ViewModels.Services.Interfaces;

namespace ViewModels.Services;

public partial class NetworkDiagramService : ObservableObject, INetworkDiagramService
{
    /// <summary>
    /// Runs once per entity, before any peer is processed, and mutates the entity in place through
    /// every step below.
    /// </summary>
    private async Task InitializeNetworkDiagram(DiagramEntity entity)
    {
        #region Neighbours
        foreach (var port in entity.Neighbours)
        {
            // A link is used only from the side matching this entity; a link naming this entity on
            // neither side is ignored.
            if (port.Value.FirstEntityId == entity.EntityId)
            {
                // FirstOrDefault on the dictionary yields a pair with a null Value when no device
                // has that clock id, and the `is { }` pattern then skips the link.
                if (entity.Devices.FirstOrDefault(x => x.Key == port.Value.FirstClockId).Value is { } device && port.Value.SecondEntityId.HasValue && port.Value.SecondPortId.HasValue)
                {
                    // Keys by the physical address of this entity's own port and stores the far
                    // side's port id; the guard checks only the far side, so FirstPortId must be
                    // set for such a link.
                    entity.NeighbourPorts[device.AllPorts[port.Value.FirstPortId!.Value].PhysicalAddress] = port.Value.SecondPortId!.Value;
                    entity.Ports.Add(device.AllPorts[port.Value.FirstPortId.Value]);
                }
            }
            else if (port.Value.SecondEntityId == entity.EntityId)
            {
                // Mirror of the branch above, for links where this entity is the second endpoint.
                if (entity.Devices.FirstOrDefault(x => x.Key == port.Value.SecondClockId).Value is { } device && port.Value.FirstEntityId.HasValue && port.Value.FirstPortId.HasValue)
                {
                    entity.NeighbourPorts[device.AllPorts[port.Value.SecondPortId!.Value].PhysicalAddress] = port.Value.FirstPortId.Value;
                    entity.Ports.Add(device.AllPorts[port.Value.SecondPortId.Value]);
                }
            }
        }
        #endregion

        // Uses FirstClockIdentity when it is a device key, otherwise SecondClockIdentity, or the
        // default key if that is null.
        entity.InternalSwitchClockId = entity.Devices.ContainsKey(entity.FirstClockIdentity) ? entity.FirstClockIdentity : entity.SecondClockIdentity.GetValueOrDefault();

        // The resulting set is read in InitializePeerDevice to decide which talkers count as
        // non-DA, so it has to be in place before the peer loop.
        entity.NonDAUsingDevicesWithAvb = await GetNonDaUsingDevicesWithAvb(entity.InternalSwitchClockId, entity.Devices.Values);
        entity.UpdateMaxPeersDelay(entity.InternalSwitchClockId, entity.PropagationDelays);

        var classC = _networkClassService.GetAdpClassSize();

        // Picks the first device key whose upper three bytes are not DC-A6-32. If none qualifies,
        // the result is the default key.
        entity.OriginalBridgeId = entity.Devices.Keys.FirstOrDefault(x => (x.I & 0xFFFFFF0000000000) != 0xDCA6320000000000);

        // Reads the AVB talker totals as they stand before the peer loop below adds to them; the
        // difference is cast to ushort.
        entity.MaxSingleTalkers = (ushort)(entity.AvbConnectableTalkers - entity.AvbNonDaConnectableTalkers);
        // Only a class size of exactly 1000000 selects Class1000000; any other value selects
        // Class100000.
        entity.MaxNonSaClass = classC == 1000000 ? MaxNonSrClass.Class1000000 : MaxNonSrClass.Class100000;

        // Reset here because the peer loop below accumulates into these fields.
        entity.Talkers = 0;
        entity.Listeners = 0;
        // Runs after InternalSwitchClockId was chosen from the old values; SecondClockIdentity
        // then holds whichever identity was not taken, e.g. if FirstClockIdentity is not a device
        // key it moves into SecondClockIdentity.
        entity.SecondClockIdentity = entity.Devices.ContainsKey(entity.FirstClockIdentity)
            ? entity.SecondClockIdentity
            : entity.FirstClockIdentity;

        // The indexer throws KeyNotFoundException if neither identity, nor the default key, is a
        // device key.
        entity.InternalSwitchEntityId = entity.Devices[entity.InternalSwitchClockId].EntityId;

        // Lazy query; it is enumerated again by the lookup inside the loop for each peer.
        var peers = entity.Devices.Where(d => d.Key != entity.InternalSwitchClockId);


        foreach (var (peerId, peer) in peers)
        {
            // Counts are summed for every peer, including those skipped just below.
            entity.Talkers += peer.Talkers;
            entity.Listeners += peer.Listeners;
            // A peer is skipped when another peer is a DiagramEntity whose SecondClockIdentity
            // equals this peer's key, so that device is not initialized as a separate peer.
            var peerEntity = peers.FirstOrDefault(d => d.Value is DiagramEntity peerDiagramEntity && peerDiagramEntity.SecondClockIdentity == peerId);
            if (peerEntity.Value != null)
            {
                continue;
            }
            // Passes false, so the AVB connectable totals and the stream-id estimate below are
            // updated for this peer.
            await InitializePeerDevice(entity, peer, false);
        }
    }

    /// <summary>
    /// Called once per peer; it both accumulates into shared entity fields and overwrites some of
    /// them, so results depend on the order of peers.
    /// </summary>
    private async Task InitializePeerDevice(DiagramEntity entity, DiagramDevice peer, bool isInterconnected)
    {
        int MaxStreamIds = 0;
        int MaxListenerStreamIds = 0;
        int MaxTalkerStreamIds = 0;
        int MaxFrameSize = 0;

        int VlanCount = 0;
        // Null means no peer has set a VLAN maximum yet; otherwise this peer's maximum is added to
        // the running sum.
        entity.MaxVlanIds = entity.MaxVlanIds is null ? peer.MaximumVlanIds : entity.MaxVlanIds + peer.MaximumVlanIds;

        foreach (var avbInterface in peer.AvbInterfaces.Values)
        {
            entity.ConnectableTalkers += (ushort)avbInterface.Talkers;
            entity.ConnectableListeners += (ushort)avbInterface.Listeners;
            // Counts ports whose role is disabled, manual fault or either slave role.
            entity.PortStateIssues += (uint)avbInterface.PortStates.Count(x => x.Value is PortRoleType.PortRoleDisabled or PortRoleType.PortRoleManualFault or PortRoleType.PortRoleSlave_GrandMaserCapable or PortRoleType.PortRoleSlave_NotGrandMasterCapable);

            if (!isInterconnected)
            {
                entity.AvbConnectableTalkers += (ushort)avbInterface.Talkers;
                entity.AvbConnectableListeners += (ushort)avbInterface.Listeners;
                // Talkers of devices in the non-DA set computed by InitializeNetworkDiagram are
                // excluded from this total.
                if (!entity.NonDAUsingDevicesWithAvb.Contains(peer.ClockIdentity))
                {
                    entity.AvbNonDaConnectableTalkers += (ushort)avbInterface.Talkers;
                }

                var b = avbInterface.Talkers;
                // Drops the lowest bit of the talker count after padding to four binary digits,
                // then times eight; e.g. 5 gives "0101", "010" = 2, so 16.
                var maxStreams = 8 * Convert.ToUInt16(Convert.ToString(b, 2).PadLeft(4, '0')[..^1], 2);

                var c = avbInterface.Listeners;
                // Takes the top two of three padded binary digits of the listener count, times
                // eight, adds and divides by three; e.g. listeners 6 gives "11" = 3, so (16 + 24)
                // / 3 = 13.
                maxStreams = (ushort)((maxStreams + (ushort)(8 * Convert.ToUInt16(Convert.ToString(c, 2).PadLeft(3, '0')[0..2], 2))) / 3);

                // Overwritten per interface, so the last interface of the peer sets the value.
                MaxStreamIds = (int)maxStreams;
            }

            foreach (var atcResource in avbInterface.AtcResources)
            {
                // The burst length is shifted left by three (times eight) and summed over all
                // resources of all peers.
                entity.BurstLength = entity.BurstLength is null ? atcResource.TBurstLength << 3 : entity.BurstLength + (atcResource.TBurstLength << 3);

                // Range size is upper minus lower bound plus one, e.g. 10..19 gives 10; a null
                // range makes the comparison false and the block is skipped.
                if (atcResource.ListenerStreamIds?.Value - atcResource.ListenerStreamIds?.Key + 1 > entity.MaxListenerStreamIds)
                {
                    entity.MaxDefinedListenerStreamIds = atcResource.ListenerStreamIds!.Value.Value;
                    MaxListenerStreamIds = (atcResource.ListenerStreamIds?.Value - atcResource.ListenerStreamIds?.Key + 1 ?? 1);
                }

                if (atcResource.TalkerStreamIds?.Value - atcResource.TalkerStreamIds?.Key + 1 > entity.MaxTalkerStreamIds)
                {
                    entity.MaxDefinedTalkerStreamIds = atcResource.TalkerStreamIds!.Value.Value;
                    MaxTalkerStreamIds = (atcResource.TalkerStreamIds?.Value - atcResource.TalkerStreamIds?.Key + 1 ?? 1);
                }

                // Class A and B periods keep the largest length seen on any resource.
                if (atcResource.ClassBLength > entity.ClassBPeriod)
                {
                    entity.ClassBPeriod = atcResource.ClassBLength;
                }

                if (atcResource.ClassALength > entity.ClassAPeriod)
                {
                    entity.ClassAPeriod = atcResource.ClassALength;
                }

                // The local keeps the frame size of the last resource exceeding the entity's
                // stored maximum, not necessarily the largest one.
                if (atcResource.MaxFrameSize > entity.MaxFrameSize)
                {
                    entity.MaxFrameIndex = atcResource.MaxFrameSize;
                    MaxFrameSize = atcResource.MaxFrameSize;
                }
            }

            // Counts only this peer's VLAN ids; it sizes entity.VlanIds below.
            VlanCount += avbInterface.VlanIds?.Length ?? 0;

            // Clock values are summed across interfaces and peers, seeded from the first one
            // found.
            entity.ClockAccuracy = entity.ClockAccuracy is null ? avbInterface.ClockAccuracy : entity.ClockAccuracy + avbInterface.ClockAccuracy;
            entity.ClockSyncLoss = (ushort?)(entity.ClockSyncLoss is null ? avbInterface.ClockSyncLoss : entity.ClockSyncLoss + avbInterface.ClockSyncLoss);
            entity.ClockTraceable = (ushort?)(entity.ClockTraceable is null ? avbInterface.ClockTraceable : entity.ClockTraceable + avbInterface.ClockTraceable);
        }

        // Gathered from every device of the entity, not just this peer, and used as message
        // sources below.
        var applicableSources = entity.Devices.Values
            .SelectMany(x => x.AvbInterfaces)
            .SelectMany(x => x.Value.Counters.Where(y => y.Key.Type == CounterIdentifierType.AvbListenerTimeSyncOver_AvbSyncRx_Inc
                                                         || y.Key.Type == CounterIdentifierType.AvbListenerTimeSyncUnder_AvbSyncRx_Inc))
            .ToList();

        // Only neighbour links that are not themselves DiagramEntity instances contribute sources.
        var applicableSources2 = entity.Neighbours
            .Where(y => y.Value is not DiagramEntity)
            .SelectMany(x => x.Value.Counters.Where(y => y.Key.Type == CounterIdentifierType.AvbListenerTimeSyncOver_AvbSyncRx_Inc
                                                         || y.Key.Type == CounterIdentifierType.AvbListenerTimeSyncUnder_AvbSyncRx_Inc))
            .ToList();

        #region SyncRxIncorrect
        // Walks all devices of the entity on each call, so the same messages recur per peer;
        // AddPath ignores a message already present, so each text is stored once.
        foreach (var counterItem in entity.Devices.Values.SelectMany(x => x.AvbInterfaces).ToArray())
        {
            var overs = counterItem.Value.Counters.Where(y => y.Key.Type == CounterIdentifierType.AvbListenerTimeSyncOver_AvbSyncRx_Inc);
            var unders = counterItem.Value.Counters.Where(y => y.Key.Type == CounterIdentifierType.AvbListenerTimeSyncUnder_AvbSyncRx_Inc);

            foreach (var ((groupIndex, _), value) in overs)
            {
                uint unders2;
                // When unders exist, the group is only reported if overs reach 0.1% of unders.
                // Without unders, it is only reported if there are 10 overs or more.
                if ((unders2 = unders.FirstOrDefault(x => x.Key.GroupIndex == groupIndex).Value ?? 0) > 0)
                {
                    if (MathHelpers.CalculatePercentage(value ?? 0, unders2, 4) < 0.1)
                    {
                        continue;
                    }
                }
                else if ((value ?? 0) < 10)
                {
                    continue;
                }

                entity.ErrorContextAdded = true;
                var sources = applicableSources
                    .Where(x => x.Key.GroupIndex == groupIndex && x.Key.Type == CounterIdentifierType.AvbListenerTimeSyncOver_AvbSyncRx_Inc)
                    .ToList();

                sources.AddRange(applicableSources2.Where(x => x.Key.GroupIndex == groupIndex && x.Key.Type == CounterIdentifierType.AvbListenerTimeSyncOver_AvbSyncRx_Inc));

                // Removes this group's entry from the lazy under-counter sequence, so later
                // lookups no longer see it.
                unders = unders.Where(x => x.Key.GroupIndex != groupIndex);

                // The first message is the counter text; the rest are source descriptions from
                // GetSources, each stored as its own key.
                AddPath(entity.ErrorContext, [$"There are {value} times that a frame received on a grandmaster-capable port did not pass the requirement that it should be received within two syntonisation timer tics (1.44s) after a frame was received during the previous clock evaluation interval (12s) (SyncRxIncorrect)", ..DiagramEntity.GetSources(sources)]);
                // The fallback is Disabled, so only an interface with a master-role port sets
                // MasterPresent.
                switch (counterItem.Value.PortStates.Values.FirstOrDefault(x => x is PortRoleType.PortRoleMaster_PreferredMaster or PortRoleType.PortRoleMaster_NotPreferredMaster, PortRoleType.PortRoleDisabled))
                {
                    case PortRoleType.PortRoleMaster_PreferredMaster:
                    case PortRoleType.PortRoleMaster_NotPreferredMaster:
                        entity.MasterPresent = true;
                        break;
                }
            }
        }

        // Only this peer's neighbours and the entity's links on this peer are walked, so each
        // neighbour is counted once, not once per peer.
        foreach (var deviceNeighbours in new[] { peer.Neighbors }.Concat(entity.Neighbours
                     .Where(x => x.Value.FirstClockId == peer.ClockIdentity || x.Value.SecondClockId == peer.ClockIdentity)
                     .Select(x => x.Value.Neighbors)))
        {
            foreach (var deviceNeighbour in deviceNeighbours)
            {
                // Only merged neighbours go on; an unmerged one counts as an interconnect error,
                // and a null merge state is skipped.
                switch (deviceNeighbour.Value.IsMerged)
                {
                    case false:
                        entity.InterconnectedErrors++;
                        continue;
                    case not true:
                        continue;
                }

                if (deviceNeighbour.Value.AvbIsGrandMaster is null)
                {
                    continue;
                }

                // A merged neighbour reporting true sets MasterPresent and false sets
                // MasterNotPresent; both flags can end up true.
                switch (deviceNeighbour.Value.AvbIsGrandMaster)
                {
                    case true:
                        entity.MasterPresent = true;
                        break;
                    case false:
                        entity.MasterNotPresent = true;
                        break;
                }
            }
        }
        #endregion

        #region MapAndStreamRegistrationFailures
        foreach (var avbInterface in peer.AvbInterfaces)
        {
            // A missing counter leaves the value null, so that kind is neither summed nor reported
            // for this interface.
            avbInterface.Value.Counters.TryGetValue((Groups.Vlan, CounterIdentifierType.AvbMrpMapFailed), out uint? mrpMapFailures);
            if (mrpMapFailures.HasValue)
            {
                // Each of the three MRP totals is null-seeded and summed; a message is added only
                // when this interface's count is above zero.
                entity.MrpMapFailures = entity.MrpMapFailures is null ? mrpMapFailures : entity.MrpMapFailures + mrpMapFailures;
                if (mrpMapFailures > 0)
                {
                    entity.ErrorContextAdded = true;
                    AddPath(entity.ErrorContext, [$"MAP Declaration has been issued {mrpMapFailures} times and failed requirements (MAP_Defeated)"]);
                }
            }

            avbInterface.Value.Counters.TryGetValue((Groups.Vlan, CounterIdentifierType.AvbMrpJoinRequestFailed), out uint? mrpJoinInRequestFailures);
            if (mrpJoinInRequestFailures.HasValue)
            {
                entity.MrpJoinInRequestFailures = entity.MrpJoinInRequestFailures is null ? mrpJoinInRequestFailures : entity.MrpJoinInRequestFailures + mrpJoinInRequestFailures;
                if (mrpJoinInRequestFailures > 0)
                {
                    entity.ErrorContextAdded = true;
                    AddPath(entity.ErrorContext, [$"A JoinIn message was received failing requirements {mrpJoinInRequestFailures} times (JoinIn_Defeated)"]);
                }
            }

            avbInterface.Value.Counters.TryGetValue((Groups.Vlan, CounterIdentifierType.AvbMrpDomainModificationFailed), out uint? mrpDomainModificationFailures);
            if (mrpDomainModificationFailures.HasValue)
            {
                entity.MrpDomainModificationFailures = entity.MrpDomainModificationFailures is null ? mrpDomainModificationFailures : entity.MrpDomainModificationFailures + mrpDomainModificationFailures;
                if (mrpDomainModificationFailures > 0)
                {
                    entity.ErrorContextAdded = true;
                    AddPath(entity.ErrorContext, [$"VLAN ID was changed with current VLAN and MMRP resources in use; attempting to remove previous VLAN ID failed {mrpDomainModificationFailures} times (MSTR_Domain_Change_Failure)"]);
                }
            }
        }
        #endregion

        // The first peer sums the interval frames over all TSpec items. Later peers only keep the
        // maximum of the largest item's frames; a later peer with no TSpec items leaves it as it is.
        entity.TSpecMaxIntervalsPerFrame = entity.TSpecMaxIntervalsPerFrame is null ? peer.TSpecItems.Sum(MathHelpers.CalculateIntervalFrames) :
            !peer.TSpecItems.Any() ? entity.TSpecMaxIntervalsPerFrame :
            uint.Max(entity.TSpecMaxIntervalsPerFrame ?? 0, (uint)MathHelpers.CalculateIntervalFrames(peer.TSpecItems.Max()));

        // Null-seeded sum of all TSpec items across peers.
        entity.TSpecSum = entity.TSpecSum is null ? peer.TSpecItems.Sum() : entity.TSpecSum + peer.TSpecItems.Sum();

        // A new talker or listener maximum replaces the stream-id estimate from the interface loop
        // with the sum of PriorityValues after the first 160 entries.
        if (peer.Talkers > entity.MaxTalkers)
        {
            entity.MaxTalkers = peer.Talkers;

            MaxStreamIds = entity.PriorityValues.Skip(160).Sum(x => x.Value);
        }

        if (peer.Listeners > entity.MaxListeners)
        {
            entity.MaxListeners = peer.Listeners;
            MaxStreamIds = entity.PriorityValues.Skip(160).Sum(x => x.Value);
        }

        // Both ranges must have exceeded the entity's stored maxima on some resource; a negative
        // DefinedStreamIds means the two range sizes are summed, otherwise it is used as is.
        if (MaxListenerStreamIds > 0 && MaxTalkerStreamIds > 0)
        {
            var maxStreams = entity.DefinedStreamIds < 0
                ? MaxListenerStreamIds + MaxTalkerStreamIds
                : entity.DefinedStreamIds;
            entity.PriorityValues[63] = maxStreams;
        }
        else
        {
            // 1024 is written whenever either range size was never taken for this peer.
            entity.PriorityValues[63] = 1024;
        }

        // Entry 160 is left unchanged when no estimate was produced.
        if (MaxStreamIds > 0)
        {
            entity.PriorityValues[160] = MaxStreamIds;
        }

        // The same text is written again below, from VlanIds.
        entity.DeclaredAppVlanIds = string.Join(", ", peer.AvbInterfaces.Values.SelectMany(x => x.VlanIds ?? []).Distinct());
        // VlanCount is this peer's id count, so the resized array takes exactly the peer's ids.
        Array.Resize(ref entity.VlanIds, VlanCount);
        // Copies this peer's ids into the resized array from index 0, replacing any ids left by
        // earlier peers.
        peer.AvbInterfaces.Values.SelectMany(x => x.VlanIds ?? []).ToArray().CopyTo(entity.VlanIds, 0);
        entity.DeclaredAppVlanIds = string.Join(", ", entity.VlanIds.Distinct());

        // The first peer sets the peer's own frame size; later peers add the local value, which
        // stays 0 when no resource exceeded the stored maximum.
        entity.MaxFrameSize = entity.MaxFrameSize is null ? peer.MaxFrameSize : (ushort)(entity.MaxFrameSize + MaxFrameSize);
    }

    /// <summary>
    /// Registers each message as a key with an empty list, leaving existing keys and their lists
    /// untouched, so repeated calls never duplicate or clear entries.
    /// </summary>
    private static void AddPath(IDictionary<string, List<string>> errorContext, List<string> messages)
    {
        foreach (var message in messages)
        {
            if (errorContext.TryGetValue(message, out _))
            {
                continue;
            }

            errorContext.TryAdd(message, []);
        }
    }
    
}
