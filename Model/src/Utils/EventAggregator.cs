using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Model.Utils;

/// <summary>
/// Collects events that arrive close together and raises them as one batch
/// (<see cref="Aggregated"/>), in arrival order, on a single processing loop.
/// </summary>
public sealed class EventAggregator<TEventArgs> : IEventAggregatorTestHelper, IDisposable
{
    private static readonly TimeSpan DefaultDelay = TimeSpan.FromMilliseconds(100);

    private readonly TimeSpan _delay;
    private readonly object _lock = new();
    private List<TEventArgs> _pending = new();
    private Task _processingLoop = Task.CompletedTask;
    private bool _disposed;
    private bool _waiting;

    public EventAggregator() : this(DefaultDelay)
    {
    }

    public EventAggregator(TimeSpan delay)
    {
        _delay = delay;
    }

    public event EventHandler<AggregatedEventArgs<TEventArgs>>? Aggregated;

    public void Consume(TEventArgs eventArgs)
    {
        lock (_lock)
        {
            if (_disposed)
                return;

            _pending.Add(eventArgs);
            // A loop that has already taken its batch would leave this event behind: a new one is
            // queued after it, unless one is still waiting to take the pending events.
            if (!_waiting)
            {
                _waiting = true;
                var previous = _processingLoop;
                _processingLoop = Task.Run(async () =>
                {
                    await Task.Delay(_delay);
                    await previous.ContinueWith(_ => { });
                    RaisePending();
                });
            }
        }
    }

    /// <summary>
    /// Raises the events held back so far without waiting for the batching delay.
    /// </summary>
    public Task FlushAsync()
    {
        return Task.Run(RaisePending);
    }

    public Task GetProcessingLoopWaitingTask(CancellationToken token = default)
    {
        lock (_lock)
        {
            return _processingLoop.WaitAsync(token);
        }
    }

    public void Dispose()
    {
        lock (_lock)
        {
            _disposed = true;
            _pending.Clear();
        }
    }

    private void RaisePending()
    {
        List<TEventArgs> batch;
        lock (_lock)
        {
            _waiting = false;
            if (_disposed || _pending.Count == 0)
                return;

            batch = _pending;
            _pending = new List<TEventArgs>();
        }

        Aggregated?.Invoke(this, new AggregatedEventArgs<TEventArgs>(batch));
    }
}
