using CommunityToolkit.Mvvm.Input;

namespace ViewModels.DialogsAndWindows.Content;

/// <summary>
/// Content to a dialog that displays a service disconnection error and provides options to close the dialog or contact IXVEVO Support
/// </summary>
/// <param name="Message">Message to be displayed on the dialog</param>
/// <param name="ContactAddress">Callback address to run on the Contact Support button</param>
/// <param name="ContactSupportCommand">Command to be executed when the Contact Support button is clicked.
/// Can be null to hide the button.</param>
public record ServiceDisconnectionDialogContent(
    string Message,
    string ContactAddress,
    IRelayCommand? ContactSupportCommand);
