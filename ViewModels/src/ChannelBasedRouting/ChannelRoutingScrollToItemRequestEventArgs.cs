/*
 * Event data for a request to scroll to routing items, carrying a source and a target, each with a
 * destination item. The constructor sets all four values, and the init accessors can still replace
 * them in an object initializer, which runs after the constructor.
 */
using ViewModels.Services.Interfaces;
using System;

namespace ViewModels.ChannelBasedRouting;

public class ChannelRoutingScrollToItemRequestEventArgs : EventArgs
{
    private readonly IRoutingItem? _source;

    private readonly IRoutingItem? _sourceDestination;

    private readonly IRoutingItem? _target;
    private readonly IRoutingItem? _targetDestination;

    /// <summary>
    /// Any of the four items may be null.
    /// </summary>
    public ChannelRoutingScrollToItemRequestEventArgs(IRoutingItem? source, IRoutingItem? sourceDestination, IRoutingItem? target, IRoutingItem? targetDestination)
    {
        _source = source;
        _target = target;
        _sourceDestination = sourceDestination;
        _targetDestination = targetDestination;
    }

    public IRoutingItem? Source
    {
        get => _source;
        init => _source = value;
    }

    public IRoutingItem? SourceDestination
    {
        get => _sourceDestination;
        init => _sourceDestination = value;
    }

    public IRoutingItem? Target
    {
        get => _target;
        init => _target = value;
    }

    public IRoutingItem? TargetDestination
    {
        get => _targetDestination;
        init => _targetDestination = value;
    }
}
