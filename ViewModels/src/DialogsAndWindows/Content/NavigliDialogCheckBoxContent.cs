using CommunityToolkit.Mvvm.ComponentModel;

namespace ViewModels.DialogsAndWindows.Content;

/// <summary>
/// ViewModel of a CheckBox content, containing a CheckBox, CheckBox text and a content. These elements can be displayed in a NavigliDialog.
/// </summary>
public partial class NavigliDialogCheckBoxContent : ObservableObject
{
    /// <summary>
    /// The toolkit generates a public Message property from this field, raising PropertyChanged
    /// when set to a different value.
    /// </summary>
    [ObservableProperty]
    private object? _message;
    
    [ObservableProperty]
    private object _checkBoxText;

    /// <summary>
    /// Generated IsChecked setter notifies the view, so two-way bindings update.
    /// </summary>
    [ObservableProperty]
    private bool _isChecked;
    
    [ObservableProperty]
    private bool _isCheckBoxEnabled;
}
