namespace Communication.Interfaces.StreamName;

/// <summary>
///     Adapter of the input stream names: name changes as events, and renaming.
/// </summary>
public interface IStreamInputNameAdapter : IBaseAdapter<StreamNameReceivedEventArgs>
{
    Task SetName(ulong entityId, uint streamIndex, string name, bool updateRedundant);
}
