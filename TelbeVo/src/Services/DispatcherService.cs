/*
 * Runs work on Avalonia's UI thread, either waiting for it, awaiting it, or queuing it.
 */
using Avalonia.Threading;
using ViewModels.Services.Interfaces;

namespace TelbeVo.Services;

public class DispatcherService : IDispatcherService
{
    public void RunOnUiThread(Action function)
    {
        // On the UI thread the action runs directly; from any other thread, Invoke blocks the
        // caller until the UI thread has run it.
        if (!IsUiThread())
        {
            Dispatcher.UIThread.Invoke(function);
        }
        else
        {
            function();
        }
    }

    public Task RunOnUiThreadAsync(Action function)
        => Dispatcher.UIThread.InvokeAsync(function).GetTask();

    public Task RunOnUiThreadAsync(Func<Task> function)
        => Dispatcher.UIThread.InvokeAsync(function);

    public bool IsUiThread()
        => Dispatcher.UIThread.CheckAccess();

    /// <summary>
    /// Post only queues the action and returns at once, even when called on the UI thread.
    /// </summary>
    public void EnqueueOnUiThread(Action function)
        => Dispatcher.UIThread.Post(function);
}
