/*
 * An observable link from a talker item to a listener item, with a shared flag and a highlight
 * state. Two links are equal when both items are the same instances and IsShared matches.
 * IsHighlighted is left out, so highlighting a link does not change its equality or hash code.
 */
using ViewModels.ChannelBasedRouting;
using System;
using ViewModels.RawView.Canvases;
using ViewModels.Services.Interfaces;
using CommunityToolkit.Mvvm.ComponentModel;

namespace ViewModels.RawView.Visualization;

public partial class MapChannelConnection : ObservableObject
{
    private readonly bool _isShared;
    private readonly IRoutingItem _talkerItem;

    private readonly IRoutingItem _listenerItem;

    [ObservableProperty] private bool _isHighlighted = false;

    public MapChannelConnection(IRoutingItem talker, IRoutingItem listener, bool isShared)
    {
        _talkerItem = talker;
        _listenerItem = listener;
        _isShared = isShared;
    }

    public IRoutingItem TalkerItem => _talkerItem;
    public IRoutingItem ListenerItem => _listenerItem;

    public bool IsShared
    {
        get => _isShared;
        init => _isShared = value;
    }

    public override bool Equals(object? obj)
    {
        // A null argument or any other type gives null here and so false.
        var other = obj as MapChannelConnection;
        if (other is null)
        {
            return false;
        }

        // The items are interface-typed, so == compares references, not values.
        return TalkerItem == other.TalkerItem
               && ListenerItem == other.ListenerItem
               && IsShared == other.IsShared;
    }

    public override int GetHashCode()
    {
        // Combines the same three values that Equals compares, so equal links always get equal
        // hash codes.
        return HashCode.Combine(TalkerItem, ListenerItem, IsShared);
    }
}
