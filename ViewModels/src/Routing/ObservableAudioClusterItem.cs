/*
 * Base for routing rows: each holds a fixed index and observable name state, while subclasses
 * supply renaming, device count and the name refresh.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace ViewModels.Routing;

public abstract partial class ObservableAudioClusterItem(int index) : ObservableObject
{
    private readonly int _index = index;

    [ObservableProperty]
    private string _name;

    [ObservableProperty]
    private string _defaultName;

    [ObservableProperty]
    private bool _isDistincted;

    [ObservableProperty]
    private bool _isUnequal;

    public int Index => _index;

    public abstract Task ChangeName(string newName);

    public abstract int DevicesCount { get; }

    protected abstract void HandleName();
}
