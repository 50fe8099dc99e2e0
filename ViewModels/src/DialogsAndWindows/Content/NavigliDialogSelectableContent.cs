namespace ViewModels.DialogsAndWindows.Content;

/// <summary>
/// Represents a record that contains selectable content inside a <see cref="NavigliDialog"/>. 
/// </summary>
/// <param name="Text">The message to show inside a textbox that can be copied by the user.</param>
public record NavigliDialogSelectableContent(string Text);
