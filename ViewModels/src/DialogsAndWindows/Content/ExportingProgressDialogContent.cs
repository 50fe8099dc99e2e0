/*
 * Immutable record with value equality that wraps a single string path.
 */
namespace ViewModels.DialogsAndWindows.Content
{
    public record ExportingProgressDialogContent(string Path);
}
