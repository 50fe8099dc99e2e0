/*
 * Holds, for each device, a set of channel mappings that each join a stream index and stream
 * channel to a cluster index, and answers questions about those sets as a group. The constructor
 * gives every listed device an entry, even an empty one. The query methods report whether any
 * device, every device or each selected device has a mapping. AddAndRemove and ReleaseMapping
 * change every device's set at once. Clear drops the device entries themselves, so after it the
 * "all" answers hold vacuously.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Model.Controller;
using Model.DynamicMappings;
using ViewModels.CommonObservables;

namespace ViewModels.Routing;

/// <summary>
/// Non sparse relation between a devices and streams.
/// </summary>
public class ChannelMappingMultiSet
{
    private static readonly MappingsComparer _mappingsComparer = new();

    /// <summary>
    /// Keyed by device EntityId; devices without an entry are skipped by every method.
    /// </summary>
    private readonly Dictionary<EntityId, HashSet<ChannelMapping>> _mappings = [];

    public ChannelMappingMultiSet()
    {
    }

    /// <summary>
    /// The mappings of the given devices; a device without mappings gets an empty set.
    /// </summary>
    public ChannelMappingMultiSet(IDictionary<EntityId, HashSet<ChannelMapping>> mappings, IList<ObservableDevice> devices)
    {
        foreach (var device in devices)
        {
            // The caller's set is stored by reference, so later edits here also change the
            // caller's dictionary.
            _mappings[device.EntityId] = mappings.TryGetValue(device.EntityId, out var deviceMappings) ? deviceMappings : [];
        }
    }

    public bool IsComplete(IList<ObservableDevice> selectedDevices, int channelLength, int clusterStart, int clusterLength)
    {
        // Each selected device needs an entry here; with none selected, there is nothing to check.
        var includedDevices = _mappings.Where(kvp => selectedDevices.Any(s => s.CoreDevice.EntityId == kvp.Key)).ToList();
        // With unique devices this is only false when a selected device has no entry.
        if (includedDevices.Count < selectedDevices.Count)
        {
            return false;
        }
        
        Dictionary<EntityId, HashSet<ChannelMapping>> includedMappings = _mappings.Where(kvp => includedDevices.Any(i => i.Key == kvp.Key)).ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
        
        // This shortcut counts, per device, the distinct stream channels below channelLength that
        // are mapped inside the cluster range.
        int minChannels = includedMappings.Count == 0 ? 0 : includedMappings.Min(kvp => kvp.Value.Where(m => m.StreamChannel < channelLength && m.ClusterIndex >= clusterStart && m.ClusterIndex < clusterStart + clusterLength).Select(m => m.StreamChannel).Distinct().Count());
        // Example: channelLength 2, cluster range 4 to 5, and one device holding channel 0 at
        // cluster 4 and channel 1 at cluster 5 gives 2 distinct channels, so the result is true.
        if(minChannels >= channelLength)
        {
            return true;
        }
        
        int streamChannel = 0;
        var mappings = includedMappings.Select(kvp => kvp.Value).ToList();
        
        // Slow path: each channel from 0 up to channelLength minus 1 must be mapped within the
        // cluster range on every included device. Stream index is not checked here.
        while(true)
        {
            foreach (HashSet<ChannelMapping> map in mappings)
            {
                ChannelMapping? career = map.Where(m => m.StreamChannel == streamChannel && m.ClusterIndex >= clusterStart && m.ClusterIndex < clusterStart + clusterLength).Cast<ChannelMapping?>().FirstOrDefault();

                if (!career.HasValue)
                {
                    return false;
                }
            }

            streamChannel++;
            
            if (streamChannel >= channelLength)
            {
                break;
            }
        }

        return true;
    }

    public bool HasMapping(int streamIndex, int streamChannel, int clusterIndex, out bool allHaveMapping)
    {
        return HasMapping(new ChannelMapping((uint)streamIndex, (uint)streamChannel, (uint)clusterIndex), out allHaveMapping);
    }
    
    public bool HasMapping(ChannelMapping mapping, out bool allHaveMapping)
    {
        // With no devices, All is true and Any is false, so allHaveMapping can be true while the
        // result is false.
        allHaveMapping = _mappings.All(kvp => kvp.Value.Contains(mapping));
        return _mappings.Any(kvp => kvp.Value.Contains(mapping));
    }

    public Dictionary<EntityId, HashSet<ChannelMapping>> GetMappings()
    {
        // Returns the live dictionary, so changes made by callers change this object.
        return _mappings;
    }

    public void AddAndRemove(ChannelMapping mapping)
    {
        foreach (HashSet<ChannelMapping> map in _mappings.Values)
        {
            // Drops every mapping of this stream channel whatever its cluster, so each device
            // keeps one cluster per stream channel.
            map.RemoveWhere(m => m.StreamIndex == mapping.StreamIndex && m.StreamChannel == mapping.StreamChannel);
            map.Add(mapping);
        }
    }

    public bool GetMappingsSet(int streamIndex, int channelIndexStart, int channelLength, int clusterIndexStart, int clusterLength, out bool allShareSame)
    {
        Dictionary<EntityId, HashSet<ChannelMapping>> includedMappings = _mappings.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.Where(m => m.StreamIndex == streamIndex && m.StreamChannel >= channelIndexStart && m.StreamChannel < channelIndexStart + channelLength && m.ClusterIndex >= clusterIndexStart && m.ClusterIndex < clusterIndexStart + clusterLength).ToHashSet());
        
        // True when every device's filtered subset is the same set, or when there is at most one
        // device.
        allShareSame = includedMappings.DistinctBy(kvp => kvp.Value, _mappingsComparer).Count() < 2;
        
        return includedMappings.Any(kvp => kvp.Value.Any());
    }

    public void ReleaseMapping(ChannelMapping mapping)
    {
        foreach (HashSet<ChannelMapping> map in _mappings.Values)
        {
            // Removes only an exact match; other clusters mapped to the same stream channel stay.
            map.Remove(mapping);
        }
    }   

    public void Clear()
    {
        _mappings.Clear();
    }
    
    private sealed class MappingsComparer : IEqualityComparer<HashSet<ChannelMapping>>
    {   public bool Equals(HashSet<ChannelMapping>? x, HashSet<ChannelMapping>? y) => x?.SetEquals(y ?? []) == true;

        public int GetHashCode(HashSet<ChannelMapping>? obj)
        {
            if (obj == null)
            {                
                return 0;
            }

            int hashCode = -337641;

            foreach (var item in obj)
            {
                // XOR ignores order, so sets that are SetEquals get the same hash.
                hashCode ^= item.GetHashCode();
            }

            return hashCode;
        }
    }
}
