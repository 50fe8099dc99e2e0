/*
 * Wraps one output cluster as a row. It copies the cluster's Name and DefaultName on every
 * property change and passes renames to the cluster itself.
 */
using System.ComponentModel;
using Model.Controller;
using ViewModels.CommonObservables;

namespace ViewModels.Routing;

public class ObservableAudioOutputClusterItem : ObservableAudioClusterItem
{
    private ObservableOutputCluster _outputCluster;

    public ObservableAudioOutputClusterItem(int index, ObservableOutputCluster outputCluster) : base(index)
    {
        _outputCluster = outputCluster;
        _outputCluster.PropertyChanged += OnOutputClusterPropertyChanged;
        HandleName();
    }

    public bool IsControllable => _outputCluster.Device.IsControllable;

    public override Task ChangeName(string newName)
    {
        // Only a differing name is forwarded.
        if (newName != Name)
            return _outputCluster.ChangeNameHidden(newName);
        return Task.CompletedTask;
    }

    /// <summary>
    /// A single wrapped cluster counts as one device.
    /// </summary>
    public override int DevicesCount => 1;

    protected override void HandleName()
    {
        // Runs on any property change of the cluster, not just name changes.
        Name = _outputCluster.Name;
        DefaultName = _outputCluster.DefaultName;
    }

    private void OnOutputClusterPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        HandleName();
    }
}
