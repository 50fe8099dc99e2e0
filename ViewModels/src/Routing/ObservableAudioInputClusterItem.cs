/*
 * Merges several input clusters that share one index into a single row. The constructor subscribes
 * to every cluster's changes and recomputes the shown name. Renaming sends one name for all their
 * devices through the service.
 */
using System.ComponentModel;
using Model.AudioClusters;
using Model.Controller;
using ViewModels.CommonObservables;

namespace ViewModels.Routing;

public class ObservableAudioInputClusterItem : ObservableAudioClusterItem
{
    /// <summary>
    /// Shown in place of Name when the clusters' names differ.
    /// </summary>
    private const string UnequalName = "*";

    private IEnumerable<ObservableInputCluster> _inputClusters;
    private readonly IAudioClustersService _audioClustersService;

    public ObservableAudioInputClusterItem(int index, IAudioClustersService audioClustersService,
        IEnumerable<ObservableInputCluster> inputClusters) : base(index)
    {
        _audioClustersService = audioClustersService;
        _inputClusters = inputClusters;
        foreach (var inputCluster in _inputClusters)
            inputCluster.PropertyChanged += OnInputClusterPropertyChanged;
        HandleName();
    }

    public bool IsControllable => _inputClusters.Any(x => x.Device.IsControllable);

    public override Task ChangeName(string newName)
    {
        // Unchanged names skip the service call, so entering "*" while names differ does nothing.
        if (newName == Name)
            return Task.CompletedTask;
        return _audioClustersService.SetInputAudioClusterName(_inputClusters.Select(x => x.Device.EntityId)
            .ToList(), (ushort)Index, newName ?? string.Empty);
    }

    public override int DevicesCount => _inputClusters.Count();

    protected override void HandleName()
    {
        // Names "A", "A", "B" give two distinct values, so IsUnequal is true and Name shows "*".
        // An empty list gives zero, which is also unequal, and DefaultName becomes empty.
        var isNameEqual = _inputClusters.DistinctBy(x => x.Name).Count() == 1;
        var isDefaultNameEqual = _inputClusters.DistinctBy(x => x.DefaultName).Count() == 1;
        IsUnequal = !isNameEqual;
        if (isNameEqual)
            Name = _inputClusters.First().Name ?? string.Empty;
        else
            Name = UnequalName;
        DefaultName = isDefaultNameEqual ? _inputClusters.First().DefaultName : string.Empty;
    }

    private void OnInputClusterPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        HandleName();
    }
}
