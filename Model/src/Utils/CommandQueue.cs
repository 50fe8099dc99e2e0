/*
 * Runs queued actions one at a time, in enqueue order, on one thread-pool worker task started on
 * demand. Run enqueues and starts a worker if none exists; the worker drains the queue and, under
 * the shared lock, clears its task reference once empty, so a later Run starts a new one.
 */
using System.Collections.Concurrent;
using Sentry;

namespace Model.Utils;

public sealed class CommandQueue : ICommandQueue, ICommandQueueTestHelper
{
    private readonly ConcurrentQueue<Action> _actions = new ConcurrentQueue<Action>();
    private Task? _workerTask;
    private readonly object _lock = new object();
    private bool _disposed;

    /// <summary>
    /// Starts a worker if actions wait and none runs, then returns it or null.
    /// </summary>
    private Task? Task
    {
        get
        {
            lock (_lock)
            {
                if (!_actions.IsEmpty)
                    TryToRunNextTask();

                return this._workerTask;
            }
        }
    }

    /// <inheritdoc />
    public void Dispose()
    {
        _disposed = true;
        ClearPendingActions();
    }

    public void ClearPendingActions()
    {
        _actions.Clear();
    }

    public void Run(Action action)
    {
        ObjectDisposedException.ThrowIf(_disposed, this);
        _actions.Enqueue(action);
        TryToRunNextTask();
    }

    private void TryToRunNextTask()
    {
        lock (_lock)
        {
            if (_workerTask is not null)
                return;

            _workerTask = Task.Run(Worker);
        }
    }

    private void Worker()
    {
        while (true)
        {
            Action action;
            lock (_lock)
            {
                // Disposal ends the loop before the next action even if actions remain.
                if (!_actions.TryDequeue(out action!)
                    || _disposed)
                {
                    _workerTask = null;
                    return;
                }
            }

            // A failing action is reported, and the loop continues.
            try
            {
                action();
            }
            catch (Exception e)
            {
                SentrySdk.CaptureException(e);
            }
        }
    }

    Task ICommandQueueTestHelper.GetWorkerTask() => Task ?? System.Threading.Tasks.Task.CompletedTask;
}
