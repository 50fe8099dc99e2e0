using System;
using System.Threading.Tasks;
using ViewModels.Services.Interfaces;

namespace ViewModels.Utils;

/// <summary>
/// Holds data and an update handler, guarded by a lock and marshalled through the dispatcher. The
/// new() constraint lets T be created without arguments.
/// </summary>
public sealed class UpdateHandler<T> where T : new()
{
    private readonly IDispatcherService _dispatcherService;
    private readonly object _lock;
    /// <summary>
    /// Tracks whether an update is already queued.
    /// </summary>
    private bool _isUpdateEqueued;
    private T _data;
    private Action<T> _updateHandler;

    /// <summary>
    /// The handler runs through the dispatcher when one is given, else on the caller's side of
    /// the queue (a thread-pool thread).
    /// </summary>
    public UpdateHandler(Action<T> updateHandler, IDispatcherService? dispatcherService = null)
    {
        _updateHandler = updateHandler;
        _dispatcherService = dispatcherService!;
        _lock = new object();
        _data = new T();
    }

    /// <summary>
    /// Stores the data (a fresh T for null) as the newest update and runs the handler once for
    /// whatever is newest when it gets its turn; updates that come in meanwhile replace it.
    /// </summary>
    public Task UpdateDataAsync(T? data) => DispatchUpdate(_ => data ?? new T());

    /// <summary>
    /// Builds the newest update from the one still waiting (or the last one run).
    /// </summary>
    public Task DispatchUpdate(Func<T, T> update)
    {
        lock (_lock)
        {
            _data = update(_data);
            if (_isUpdateEqueued)
                return Task.CompletedTask;
            _isUpdateEqueued = true;
        }
        return Task.Run(async () =>
        {
            T data;
            lock (_lock)
            {
                data = _data;
                _isUpdateEqueued = false;
            }
            if (_dispatcherService is null)
                _updateHandler(data);
            else
                await _dispatcherService.RunOnUiThreadAsync(() => _updateHandler(data));
        });
    }
}
