namespace ControllerService
{
    /// <summary>
    /// Handed out when a handler is registered; disposing it unregisters that handler once.
    /// </summary>
    public sealed class EventHandlerToken : IDisposable
    {
        private Action? _unregister;

        public EventHandlerToken(Action unregister)
        {
            _unregister = unregister;
        }

        public void Dispose()
        {
            Interlocked.Exchange(ref _unregister, null)?.Invoke();
        }
    }
}
