using CommunityToolkit.Mvvm.ComponentModel;
using Model.Controller;
using System.Threading;
using System.Threading.Tasks;

namespace ViewModels.CommonObservables;

/// <summary>
/// Observable description class of a common clusters
/// </summary>
public abstract partial class ObservableCluster : ObservableObject
{
    private readonly ObservableDevice _device;
    [ObservableProperty]
    protected string _name;
    private IAudioCluster _baseCluster;

    protected ObservableCluster(ObservableDevice device, IAudioCluster cluster)
    {
        _device = device;
        _baseCluster = cluster;
        // Name starts as a copy of the core cluster's name and follows its renames, taken over on
        // the thread that made this wrapper, as the device does.
        Name = _baseCluster.Name;
        SynchronizationContext? synchronizationContext = SynchronizationContext.Current;
        _baseCluster.PropertyChanged += (_, _) =>
        {
            if (synchronizationContext is null || synchronizationContext == SynchronizationContext.Current)
                SetNameDirectly(_baseCluster.Name);
            else
                synchronizationContext.Post(_ => SetNameDirectly(_baseCluster.Name), null);
        };
    }

    public ObservableDevice Device => _device;

    public uint Index => _baseCluster.Index;

    public IAudioCluster CoreCluster => _baseCluster;

    public string DefaultName => _baseCluster.DefaultName;

    public uint AvbDescriptorIndex => _baseCluster.AvbDescriptorIndex;

    public uint StreamPortIndex => _baseCluster.StreamPortIndex;

    /// <summary>
    /// Only the core cluster is renamed; Name and its change notifications stay untouched until
    /// SetNameDirectly is called.
    /// </summary>
    public async Task ChangeNameHidden(string name)
        => await _baseCluster.ChangeName(name);

    /// <summary>
    /// Writes the backing field between manual notifications so that the generated Name setter, and
    /// any partial hooks it runs, is bypassed.
    /// </summary>
    public void SetNameDirectly(string name)
    {
        OnPropertyChanging(nameof(Name));
        _name = name;
        OnPropertyChanged(nameof(Name));
    }
}
