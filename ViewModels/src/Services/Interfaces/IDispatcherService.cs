/*
 * Runs work on the UI thread, whether queued, awaited or synchronous, and tells whether the caller
 * is on that thread.
 */
namespace ViewModels.Services.Interfaces;

public interface IDispatcherService
{
    void EnqueueOnUiThread(Action action);
    Task RunOnUiThreadAsync(Action action);
    Task RunOnUiThreadAsync(Func<Task> asyncAction);

    void RunOnUiThread(Action action);

    bool IsUiThread();
}
