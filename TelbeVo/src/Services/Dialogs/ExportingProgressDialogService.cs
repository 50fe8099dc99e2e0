/*
 * Shows a progress dialog that the user cannot close while an export task runs, and closes it when
 * the task ends, whether it succeeds or fails. ShowDialog builds the dialog, whose cancel button
 * cancels the supplied token source, places it over the right window, then awaits the export.
 * CloseDialog can close the current dialog early from outside. The _dialog field tracks the single
 * dialog allowed at a time.
 */
using System;
using Avalonia.Controls;
using ViewModels.DialogsAndWindows;
using ViewModels.DialogsAndWindows.Content;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;
using TelbeVo.Utils;
using System.Threading.Tasks;
using System.Threading;

namespace TelbeVo.Services.Dialogs
{
    public class ExportingProgressDialogService : IExportingProgressDialogService
    {
        private readonly INavigliDialogService _dialogService;
        private INavigliDialogViewModel? _dialog;

        public ExportingProgressDialogService(INavigliDialogService dialogService)
        {
            _dialogService = dialogService;
        }

        public async Task ShowDialog(string path, Task exportTask, CancellationTokenSource cancellationTokenSource, string? parentWindowTag = null)
        {
            if (_dialog != null)
            {
                throw new ArgumentException("ExportingProgressDialog is already shown");
            }
            // Yields once before checking, so an export that finishes in that time skips the
            // dialog; awaiting it there still rethrows any failure.
            await Task.Yield();
            if (exportTask.IsCompleted)
            {
                await exportTask;
                return;
            }
            var dialogViewModel = _dialogService.GetViewModelBuilder()
                .SetTitleResourceKey("ExportingProgressDialog_Title")
                .SetCancelButtonResourceKey("ExportingProgressDialog_Button_Cancel")
                .SetCancelButtonCommand(async _ =>
                {
                    await cancellationTokenSource.CancelAsync();
                })
                .SetCancelButtonHotKeyDisabled()
                .SetContent(new ExportingProgressDialogContent(path))
                .PreventClosing().Build();
            _dialog = dialogViewModel;

            var parentWindow = DialogUtils.ResolveParentWindow(parentWindowTag);
            Task dialogTask;
            // Shows the dialog over the main window when no tag is given or the tag resolves to
            // the main window.
            if (parentWindowTag == null || parentWindow is MainWindow)
            {
                WindowExtensions.UndoMinimizedState(parentWindow);
                dialogTask = _dialogService.ShowDialog(dialogViewModel, null);
            }
            else
            {
                // The parent is hidden, then shown again owned by its own owner, or by the main
                // window when it has none.
                var ownerWindow = parentWindow.Owner as Window;
                var targetWindow = ownerWindow ?? App.Current.MainWindow;
                parentWindow.Hide();
                WindowExtensions.UndoMinimizedState(targetWindow);
                dialogTask = _dialogService.ShowDialog(dialogViewModel, parentWindowTag);
                parentWindow.Show(targetWindow);
            }
            try
            {
                await exportTask;
            }
            finally
            {
                // The dialog was built with PreventClosing, so closing must be allowed before
                // CloseDialog; the finally block lets an export exception rethrow only after the
                // dialog has closed.
                dialogViewModel.IsClosingAllowed = true;
                _dialogService.CloseDialog(dialogViewModel);
                await dialogTask;
                _dialog = null;
            }
        }

        public void CloseDialog()
        {
            if (_dialog == null)
                return;

            // Leaves _dialog set; ShowDialog's finally block clears it.
            _dialog.IsClosingAllowed = true;
            _dialogService.CloseDialog(_dialog);
        }
    }
}
