namespace Communication.Interfaces.StreamConnections;

/// <summary>
///     Adapter of the stream connection events.
/// </summary>
public interface IStreamConnectionsAdapter : IBaseAdapter<StreamConnectionReceivedEventArgs>
{
}
