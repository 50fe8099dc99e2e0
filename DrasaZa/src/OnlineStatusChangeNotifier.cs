using ControllerService;

namespace DrasaZa;

/// <summary>
/// Decides when a controller's online status changes are handed on; the controller tells it of
/// each change.
/// </summary>
public interface IOnlineStatusChangeNotifier
{
    void NotifyOnlineStatusChanged(OnlineStatusChangedEventArgs args);
}

/// <summary>Hands each change on at once, to whoever subscribed.</summary>
public class DefaultOnlineStatusChangeNotifier : IOnlineStatusChangeNotifier
{
    public event EventHandler<OnlineStatusChangedEventArgs>? OnlineStatusChanged;

    public void NotifyOnlineStatusChanged(OnlineStatusChangedEventArgs args) => OnlineStatusChanged?.Invoke(this, args);
}
