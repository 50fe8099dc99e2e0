/*
 * Opens save or open file pickers filtered by extensions, given either as strings or as
 * DialogFileExtension values, with an optional suggested name and parent window tag. Each picker
 * returns a nullable Uri, and an event reports when a picker opens or closes.
 */
using CommunityToolkit.Mvvm.Input;
using System;
using System.Threading.Tasks;

namespace ViewModels.Services.Interfaces.Dialogs;
public interface IFilePickerDialogService
{
    Task<Uri?> ShowSaveDialog(string[] extensions, string? suggestedFileName = null, string? parentWindowTag = null);
    Task<Uri?> ShowSaveDialog(DialogFileExtension[] fileExtensions, string? suggestedFileName = null, string? parentWindowTag = null);
    Task<Uri?> ShowOpenDialog(string[] extensions, string? parentWindowTag = null);
    Task<Uri?> ShowOpenDialog(DialogFileExtension[] fileExtensions, string? parentWindowTag = null);

    bool IsPickerOpen { get; }
    event EventHandler<bool> IsPickerOpenChanged;
}
