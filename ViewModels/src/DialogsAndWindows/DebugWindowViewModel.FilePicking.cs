/*
 * Lets the debug window pick a file and load virtual entities from a path. Both picking commands
 * go through OpenBrowseDialog, which turns the picked URI into a local path; then they only echo
 * that path in a placeholder dialog. Each dialog is shown against _parentWindowTag.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System.Threading.Tasks;
using ViewModels.DialogsAndWindows.Interfaces;
using System;
using Communication.Exceptions;
using System.Net.Sockets;
using NLog;
using Sentry;

namespace ViewModels.DialogsAndWindows;

public partial class DebugWindowViewModel : ObservableObject, IDebugWindowViewModel
{
    public async Task ChooseFolder()
    {
        var path = await OpenBrowseDialog([]);

        // A cancelled picker yields null, so no dialog appears.
        if (path == null) return;

        await ComingSoonAsync(path);
    }

    private async Task ComingSoonAsync(string? path)
    {
        await _navigliDialogService.ShowDialog(diag => diag
            .SetTitle("Coming Soon")
                .SetContent(path ?? string.Empty)
                .Build(), _parentWindowTag);
    }

    public async Task OpenFolderPath(string path)
    {
        try
        {
            // Only CommunicationException is caught and shown in an Error dialog; any other
            // exception reaches the caller.
            await _devicesService.LoadVirtualEntities(path);
        }
        catch (CommunicationException cex)
        {
            await _navigliDialogService.ShowDialog(diag => diag
                .SetTitle("Error")
                .SetContent(cex.Message)
                .Build(), _parentWindowTag);
        }
    }

    private async Task<string?> OpenBrowseDialog(string[] fileExtensions)
    {
        string? path = null;
        Uri? file = await _filePickerDialogService.ShowOpenDialog(fileExtensions, _parentWindowTag);

        // AbsolutePath keeps percent-encoding, for example a space as %20, so it is unescaped
        // before use.
        if (file != null)
            path = Uri.UnescapeDataString(file.AbsolutePath);

        return path;
    }

    public async Task OpenFile()
    {
        string[] fileExtensions = new[] { "csv", "xml", "svg", "json" };
        var path = await OpenBrowseDialog(fileExtensions);

        if (path == null) return;

        await ComingSoonAsync(path);
    }
}
