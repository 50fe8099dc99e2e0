using CommunityToolkit.Mvvm.Input;

namespace ViewModels.DialogsAndWindows;

public partial class NavigliDialogViewModel
{
    /// <summary>
    /// The buttons' own commands: primary closes with true, secondary with false and cancel with
    /// null. A dialog built with actions of its own replaces them.
    /// </summary>
    private void SetButtonCommands()
    {
        PrimaryButtonCommand = new RelayCommand(PrimaryButton);
        SecondaryButtonCommand = new RelayCommand(SecondaryButton);
        CancelButtonCommand = new RelayCommand(CancelButton);
    }
}
