/*
 * Shows a progress dialog for an export task writing to a path, with a cancellation source and an
 * optional parent window.
 */
using System.Threading.Tasks;
using System.Threading;

namespace ViewModels.Services.Interfaces.Dialogs
{
    public interface IExportingProgressDialogService
    {
        Task ShowDialog(string path, Task exportTask, CancellationTokenSource cancellationTokenSource, string? parentWindowTag);
        void CloseDialog();
    }
}
