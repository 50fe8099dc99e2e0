using System.Collections.Generic;

namespace ViewModels.Services.Interfaces;

/// <summary>
/// Carries the channel connections that were added and those that were removed.
/// </summary>
public class ChannelConnectionsChangedEventArgs : System.EventArgs
{
    private readonly IReadOnlyList<ChannelConnection> _oldConnections;
    private readonly IReadOnlyList<ChannelConnection> _newConnections;

    public ChannelConnectionsChangedEventArgs(IReadOnlyList<ChannelConnection> added, IReadOnlyList<ChannelConnection> removed)
    {
        _newConnections = added;
        _oldConnections = removed;
    }

    public IReadOnlyList<ChannelConnection> Removed => _oldConnections;
    public IReadOnlyList<ChannelConnection> Added => _newConnections;
}
