/*
 * Wraps an audio input cluster for the view layer, narrowing CoreCluster to the input type and
 * treating two wrappers as equal when their core clusters are equal.
 */
using Model.Controller;

namespace ViewModels.CommonObservables;

/// <summary>
/// Observable description class of a audio input cluster
/// </summary>
public class ObservableInputCluster : ObservableCluster
{
    public ObservableInputCluster(ObservableDevice device, IAudioInputCluster cluster)
        : base(device, cluster)
    {
    }

    public static ObservableInputCluster Create(ObservableDevice device, IAudioInputCluster cluster)
        => new ObservableInputCluster(device, cluster);

    /// <summary>
    /// The constructor stored an input cluster in the base, so this cast gets it back with its
    /// input type.
    /// </summary>
    public new IAudioInputCluster CoreCluster => base.CoreCluster as IAudioInputCluster;

    public override bool Equals(object obj)
        => obj is ObservableInputCluster input && CoreCluster.Equals(input.CoreCluster);

    /// <summary>
    /// Hashes the core cluster so that hashing agrees with Equals.
    /// </summary>
    public override int GetHashCode()
        => CoreCluster.GetHashCode();
}
