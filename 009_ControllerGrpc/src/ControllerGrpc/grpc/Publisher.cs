using Google.Protobuf;
using NLog;

namespace ControllerGrpc.grpc;


/// <summary>
/// Observers are held in a synchronized collection so they can be added and counted from several
/// threads.
/// </summary>
public class Publisher<T>
{
    private readonly Logger _logger = LogManager.GetCurrentClassLogger();
    
    protected readonly System.Collections.Generic.SynchronizedCollection<ObserverContext<T>> _observers;
    private readonly CancellationTokenSource _cts;

    public int NumberOfObservers => _observers.Count;

    /// <summary>
    /// The token source is cancelled before it is disposed, and observers are cleared after it.
    /// </summary>
    public void Stop()
    {
        _cts.Cancel();
        _cts.Dispose();
        _observers.Clear();
    }

    public virtual void Publish(PublishEvent<T> ev)
    {
        ev.observerContext.PostEvent(ev.@event);
    }
}

public class PublishEvent<T>
{
    private readonly ObserverContext<T> _observerContext;
    private readonly T _event;

    public ObserverContext<T> observerContext => _observerContext;
    public T @event => _event;
}
