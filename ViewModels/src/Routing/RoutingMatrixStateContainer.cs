/*
 * Stores two sets of indices per device EntityId: the start index of each expanded channel group
 * and the index of each expanded stream. The Observe methods hook PropertyChanged on each group or
 * stream, so every IsExpanded change is written through Store. CoerceStreamsExpandState replaces a
 * device's stream set outright. The clear methods forget a single stream, a device, removed
 * devices or everything.
 */
using System.ComponentModel;
using Model;
using Model.Controller;
using ViewModels.CommonObservables;

namespace ViewModels.Routing;

/// <summary>
/// Remembers, per device, which streams and channel groups of a routing matrix are expanded, so a
/// device selected again opens as it was left.
/// </summary>
internal sealed class RoutingMatrixStateContainer
{
    private readonly Dictionary<EntityId, ExpandedStates> _states = new();

    public IRoutingMatrixExpandedStates GetExpandStatesFor(ObservableDevice device)
    {
        // A device with nothing stored gets a new empty object that is not kept in the dictionary,
        // so it reports everything as collapsed.
        return _states.GetValueOrDefault(device.EntityId) ?? new ExpandedStates();
    }

    public void ClearExpandStatesFor(ObservableDevice device)
    {
        _states.Remove(device.EntityId);
    }

    public void ObserveChannelGroupExpandState(ObservableDevice device, IEnumerable<LogicalClusterGroup> groups)
    {
        foreach (var group in groups)
        {
            // The lambda reads group.IsExpanded when the event fires, so the stored value is the
            // new one, keyed by the group's start index.
            group.PropertyChanged += (_, e) => Store(e, device, group.IsExpanded, states => states.Groups, group.StartIndex);
        }
    }

    public void ObserveStreamsExpandState(ObservableDevice device, IEnumerable<IStreamItem> streams)
    {
        foreach (var stream in streams)
        {
            stream.PropertyChanged += (_, e) => Store(e, device, stream.IsExpanded, states => states.Streams, stream.Index);
        }
    }

    /// <summary>
    /// Takes the expanded streams as they are shown now as the device's stream states.
    /// </summary>
    public void CoerceStreamsExpandState(ObservableDevice device, IEnumerable<IStreamItem> streams)
    {
        if (!_states.TryGetValue(device.EntityId, out var states))
        {
            states = new ExpandedStates();
            _states[device.EntityId] = states;
        }

        states.Streams.Clear();
        // Streams that are not expanded now are dropped from the set, and the group states are
        // left as they are.
        states.Streams.UnionWith(streams.Where(stream => stream.IsExpanded).Select(stream => stream.Index));
    }

    public void ClearExpandStatesForStream(EntityId entityId, int streamIndex)
    {
        // Does nothing for a device that has no stored states.
        _states.GetValueOrDefault(entityId)?.Streams.Remove(streamIndex);
    }

    /// <summary>
    /// Devices that left the network are forgotten.
    /// </summary>
    public void NotifyDevicesRemoved(IEnumerable<IDevice> devices)
    {
        foreach (var device in devices)
        {
            _states.Remove(device.EntityId);
        }
    }

    public void Reset()
    {
        _states.Clear();
    }

    private void Store(PropertyChangedEventArgs e, ObservableDevice device, bool isExpanded, Func<ExpandedStates, HashSet<int>> set, int index)
    {
        // Groups and streams both raise a property named IsExpanded, so this one check serves both
        // kinds, and other property changes are ignored.
        if (e.PropertyName != nameof(IStreamItem.IsExpanded))
        {
            return;
        }

        if (!_states.TryGetValue(device.EntityId, out var states))
        {
            states = new ExpandedStates();
            _states[device.EntityId] = states;
        }

        if (isExpanded)
        {
            set(states).Add(index);
        }
        else
        {
            set(states).Remove(index);
        }
    }

    private sealed class ExpandedStates : IRoutingMatrixExpandedStates
    {
        public HashSet<int> Groups { get; } = new();

        public HashSet<int> Streams { get; } = new();

        public bool IsChannelGroupExpanded(int startingIndex) => Groups.Contains(startingIndex);

        public bool IsStreamExpanded(int streamIndex) => Streams.Contains(streamIndex);
    }
}
