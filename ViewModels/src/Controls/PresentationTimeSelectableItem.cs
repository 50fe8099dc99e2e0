/*
 * Wraps a PresentationTime as a selectable option, pairing the fixed value with enabled and
 * checked flags that the toolkit turns into change-notifying properties.
 */
namespace ViewModels.Controls;

using CommunityToolkit.Mvvm.ComponentModel;
using Model.StreamInfo;

public partial class PresentationTimeSelectableItem : ObservableObject
{
    /// <summary>
    /// Set only in the constructor, so the wrapped value never changes while the flags do.
    /// </summary>
    private readonly PresentationTime _presentationTime;

    /// <summary>
    /// Generated property controlling whether this option can be selected.
    /// </summary>
    [ObservableProperty]
    private bool _isEnabled;

    /// <summary>
    /// Generated as IsChecked, raising change notification.
    /// </summary>
    [ObservableProperty]
    private bool _isChecked;

    public PresentationTimeSelectableItem(PresentationTime presentationTime)
    {
        _presentationTime = presentationTime;
    }

    public PresentationTime PresentationTime => _presentationTime;
}
