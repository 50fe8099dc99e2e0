namespace ViewModels.DialogsAndWindows;

/// <summary>
/// Record entry describing a dialog link / button entry.
/// </summary>
/// <param name="Title">Title of the link.</param>
/// <param name="Uri">Link URI to be opened when clicked on.</param>
public record AboutDialogLinkItem(string Title, string Uri);
