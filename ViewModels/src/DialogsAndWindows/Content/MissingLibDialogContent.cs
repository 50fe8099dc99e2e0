/*
 * Immutable record grouping a link string, two display texts and a relay command.
 */
using CommunityToolkit.Mvvm.Input;

namespace ViewModels.DialogsAndWindows.Content
{
    public record MissingLibDialogContent(
        string UrlToLib,
        string Content,
        string DownloadText,
        IRelayCommand OpenLinkCommand);
}
