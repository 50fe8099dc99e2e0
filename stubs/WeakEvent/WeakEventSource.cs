// Stand-in for the WeakEventSource<TEventArgs> type of the "WeakEvent" NuGet package, which no
// registry here serves. Only the members the project calls (Subscribe, Unsubscribe, Raise).
// Handlers are held through a weak reference to their target, so a subscriber that never
// unsubscribes can still be collected; handlers without a target (static methods) are held strongly.
using System.Reflection;

namespace WeakEvent;

public class WeakEventSource<TEventArgs>
{
    private readonly List<WeakHandler> _handlers = new();
    private readonly object _lock = new();

    public void Subscribe(EventHandler<TEventArgs>? handler)
    {
        if (handler is null)
        {
            return;
        }

        lock (_lock)
        {
            foreach (var single in handler.GetInvocationList())
            {
                _handlers.Add(new WeakHandler(single));
            }
        }
    }

    public void Unsubscribe(EventHandler<TEventArgs>? handler)
    {
        if (handler is null)
        {
            return;
        }

        lock (_lock)
        {
            foreach (var single in handler.GetInvocationList())
            {
                // Remove the last matching subscription, as removing a delegate from an event does.
                var index = _handlers.FindLastIndex(h => h.Matches(single));
                if (index >= 0)
                {
                    _handlers.RemoveAt(index);
                }
            }
            _handlers.RemoveAll(h => !h.IsAlive);
        }
    }

    public void Raise(object? sender, TEventArgs args)
    {
        List<EventHandler<TEventArgs>> toInvoke;
        lock (_lock)
        {
            _handlers.RemoveAll(h => !h.IsAlive);
            toInvoke = new List<EventHandler<TEventArgs>>(_handlers.Count);
            foreach (var handler in _handlers)
            {
                var live = handler.TryGetHandler();
                if (live is not null)
                {
                    toInvoke.Add(live);
                }
            }
        }

        foreach (var handler in toInvoke)
        {
            handler(sender, args);
        }
    }

    private sealed class WeakHandler
    {
        private readonly WeakReference? _target;
        private readonly MethodInfo _method;
        private readonly EventHandler<TEventArgs>? _strongHandler;

        public WeakHandler(Delegate handler)
        {
            _method = handler.Method;
            if (handler.Target is null)
            {
                _strongHandler = (EventHandler<TEventArgs>)handler;
            }
            else
            {
                _target = new WeakReference(handler.Target);
            }
        }

        public bool IsAlive => _strongHandler is not null || _target!.IsAlive;

        public bool Matches(Delegate handler) =>
            handler.Method == _method && ReferenceEquals(handler.Target, _target?.Target);

        public EventHandler<TEventArgs>? TryGetHandler()
        {
            if (_strongHandler is not null)
            {
                return _strongHandler;
            }

            var target = _target!.Target;
            return target is null
                ? null
                : (EventHandler<TEventArgs>)Delegate.CreateDelegate(typeof(EventHandler<TEventArgs>), target, _method);
        }
    }
}
