using System.Collections.Generic;

namespace ViewModels.Services.Interfaces;

/// <summary>
/// Carries both the previous and the new connection lists, so handlers can compare them.
/// </summary>
public class ChannelConnectionsChangedEventArgs : System.EventArgs
{
    private readonly IReadOnlyList<ChannelConnection> _oldConnections;
    private readonly IReadOnlyList<ChannelConnection> _newConnections;

    public IReadOnlyList<ChannelConnection> OldConnections => _oldConnections;
    public IReadOnlyList<ChannelConnection> NewConnections => _newConnections;
}
