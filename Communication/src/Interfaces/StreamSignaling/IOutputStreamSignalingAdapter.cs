namespace Communication.Interfaces.StreamSignaling;

/// <summary>
///     Adapter of the output stream signaling updates.
/// </summary>
public interface IOutputStreamSignalingAdapter : IBaseAdapter<StreamSignalingUpdateReceivedEventArgs>
{
}
