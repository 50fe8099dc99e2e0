namespace Communication.Interfaces.StreamName;

/// <summary>
///     Adapter of the output stream names: name changes as events, and renaming.
/// </summary>
public interface IStreamOutputNameAdapter : IBaseAdapter<StreamNameReceivedEventArgs>
{
    Task SetName(ulong entityId, uint streamIndex, string name, bool updateRedundant);
}
