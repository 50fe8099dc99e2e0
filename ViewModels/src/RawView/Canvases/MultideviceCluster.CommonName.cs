using ViewModels.CommonObservables;

namespace ViewModels.RawView.Canvases;

public abstract partial class MultideviceCluster
{
    /// <summary>
    /// The clusters' name when they all carry the same one, else the default name of the first.
    /// </summary>
    private string ResolveCommonName()
    {
        if (_clusters.Count == 0)
        {
            return string.Empty;
        }

        var names = _clusters.Select(cluster => cluster.Name).Distinct().ToList();
        return names.Count == 1 ? names[0] : _clusters[0].DefaultName;
    }
}
