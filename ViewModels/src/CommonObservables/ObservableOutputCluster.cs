/*
 * Wraps an audio output cluster for the view layer, mirroring the input wrapper but accepting and
 * exposing the output cluster type.
 */
using Model.Controller;

namespace ViewModels.CommonObservables;

/// <summary>
/// Observable description class of an audio output cluster
/// </summary>
public class ObservableOutputCluster : ObservableCluster
{

    public ObservableOutputCluster(ObservableDevice device, IAudioOutputCluster cluster)
        : base(device, cluster)
    {
    }

    public static ObservableOutputCluster Create(ObservableDevice device, IAudioOutputCluster cluster)
        => new ObservableOutputCluster(device, cluster);

    /// <summary>
    /// Recovers the output-typed cluster given to the constructor, which the base keeps as the
    /// common cluster interface.
    /// </summary>
    public new IAudioOutputCluster CoreCluster => base.CoreCluster as IAudioOutputCluster;

    /// <summary>
    /// An output wrapper never equals an input wrapper, even around the same core object, because
    /// the type test comes first.
    /// </summary>
    public override bool Equals(object obj)
        => obj is ObservableOutputCluster output && CoreCluster.Equals(output.CoreCluster);

    public override int GetHashCode()
        => CoreCluster.GetHashCode();
}
