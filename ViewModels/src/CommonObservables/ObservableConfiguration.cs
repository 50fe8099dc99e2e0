/*
 * Holds one device configuration's index, selected state and name. Index and state stay fixed
 * after construction, while renames reach both property-change listeners and
 * IConfiguration.NameChanged subscribers.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Model.Controller;

namespace ViewModels.CommonObservables;

/// <summary>
/// Observable description class of a device configuration
/// </summary>
public partial class ObservableConfiguration : ObservableObject, IConfiguration
{
    private readonly uint _index;
    private readonly bool _isActive;
    [ObservableProperty]
    private string _name;

    public ObservableConfiguration(uint index, string name, bool isActive)
    {
        _index = index;
        _name = name;
        _isActive = isActive;
    }

    public uint Index => _index;

    public bool IsSelected => _isActive;

    public event IConfiguration.NameChangedEventHandler? NameChanged;

    /// <summary>
    /// The generated Name setter calls this only when the value actually differs, so reassigning
    /// the same name raises nothing.
    /// </summary>
    partial void OnNameChanged(string value) => NameChanged?.Invoke();
}
