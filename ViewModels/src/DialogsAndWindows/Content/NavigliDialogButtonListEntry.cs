using System.Windows.Input;

namespace ViewModels.DialogsAndWindows.Content;

/// <summary>
/// ViewModel for a single dialog button, including a command to trigger upon button press.
/// </summary>
/// <param name="Content">The text displayed on the button.</param>
/// <param name="Command">The button's command triggered by a button press.</param>
/// <param name="PrimaryStyle">Whether the button's style is a primary style or a secondary style.</param>
/// <param name="Counter">A counter enabling the use of a dialog question without a buttons</param>
public record NavigliDialogButtonListEntry(object Content, ICommand Command, bool PrimaryStyle, int? Counter);
