namespace Communication.Interfaces.AudioCluster;

/// <summary>
///     Adapter of the input audio cluster names: name changes as events, and renaming.
/// </summary>
public interface IInputAudioClusterAdapter : IBaseAdapter<AudioClusterNameUpdatedReceivedEventArgs>
{
    Task SetAudioClusterName(ushort clusterIndex, string name, IEnumerable<ulong> entityIdList);
}
