namespace Communication.Interfaces.AudioCluster;

/// <summary>
///     Adapter of the output audio cluster names: name changes as events, and renaming.
/// </summary>
public interface IOutputAudioClusterAdapter : IBaseAdapter<AudioClusterNameUpdatedReceivedEventArgs>
{
    Task SetAudioClusterName(ushort clusterIndex, string name, IEnumerable<ulong> entityIdList);
}
