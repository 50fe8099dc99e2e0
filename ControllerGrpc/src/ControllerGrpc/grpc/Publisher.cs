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
    private readonly Func<Task>? _onObserverAdded;
    private readonly Func<Task>? _onStop;

    public Publisher()
    {
        _observers = new System.Collections.Generic.SynchronizedCollection<ObserverContext<T>>();
        _cts = new CancellationTokenSource();
    }

    /// <summary>
    /// The first callback runs each time an observer is added, the second when the publisher stops.
    /// </summary>
    public Publisher(Func<Task> onObserverAdded, Func<Task> onStop) : this()
    {
        _onObserverAdded = onObserverAdded;
        _onStop = onStop;
    }

    public int NumberOfObservers => _observers.Count;

    /// <summary>
    /// Registers the observer and writes its buffered events to its stream; the task ends when the
    /// call is cancelled, the stream fails or the publisher stops, and the observer is removed.
    /// </summary>
    public async Task AddObserver(ObserverContext<T> observer)
    {
        _observers.Add(observer);
        try
        {
            if (_onObserverAdded != null)
                await _onObserverAdded();
            using var cts = CancellationTokenSource.CreateLinkedTokenSource(_cts.Token, observer.ServerCallContext.CancellationToken);
            while (true)
            {
                T ev = await observer.ConsumeEvent(cts.Token);
                await observer.Stream.WriteAsync(ev);
            }
        }
        catch (OperationCanceledException)
        {
        }
        catch (Exception e)
        {
            _logger.Debug(e, "Observer stream closed");
        }
        finally
        {
            _observers.Remove(observer);
        }
    }

    /// <summary>
    /// Sends the event to every registered observer.
    /// </summary>
    public void NotifyObservers(T ev)
    {
        foreach (ObserverContext<T> observer in _observers.ToArray())
        {
            Publish(new PublishEvent<T>(observer, ev));
        }
    }

    /// <summary>
    /// The token source is cancelled before it is disposed, and observers are cleared after it.
    /// </summary>
    public void Stop()
    {
        _cts.Cancel();
        _cts.Dispose();
        _observers.Clear();
        _onStop?.Invoke();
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

    public PublishEvent(ObserverContext<T> observerContext, T @event)
    {
        _observerContext = observerContext;
        _event = @event;
    }

    public ObserverContext<T> observerContext => _observerContext;
    public T @event => _event;
}
