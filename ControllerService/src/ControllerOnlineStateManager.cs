using ControllerServiceModel;
using NLog;
using ControllerServiceModel.Datastore;

namespace ControllerService;

/// <summary>
/// Keeps the online status in step with whether the chosen interface is enabled and raises events
/// when it changes.
/// </summary>
public class ControllerOnlineStateManager : IControllerOnlineStateManager
{
    private static readonly Logger _logger;
    private readonly IOnlineStatus _onlineStatusObject;
    private string _interfaceId;
    private readonly INetworkInterfacesDataStore _networkInterfacesDataStore;

    public ControllerOnlineStateManager(IOnlineStatus onlineStatus, string networkInterfaceId, INetworkInterfacesDataStore networkInterfacesDataStore)
    {
        _onlineStatusObject = onlineStatus;
        _interfaceId = networkInterfaceId;
        _networkInterfacesDataStore = networkInterfacesDataStore;

        // The chosen interface being enabled, disabled, added or removed brings the controller
        // online or offline.
        _networkInterfacesDataStore.InterfaceAdded += (_, _) => GetOnlineStatus();
        _networkInterfacesDataStore.InterfaceChanged += (_, _) => GetOnlineStatus();
        _networkInterfacesDataStore.InterfaceRemoved += (_, _) => GetOnlineStatus();

        _logger.Debug("ControllerOnlineState manager is setup");
    }

    static ControllerOnlineStateManager()
    {
        _logger = LogManager.GetCurrentClassLogger();
    }

    #region Events

    public event EventHandler<string>? InterfaceIdChanged;

    public event EventHandler<bool>? OnlineStatusChanged;

    #endregion

    #region Properties

    public bool IsOnline => _onlineStatusObject.IsOnline;

    public string InterfaceId
    {
        get => _interfaceId;
        set => setInterfaceId(value);
    }

    #endregion

    /// <summary>
    /// Changing the interface drops the current online state, then comes back online on the new
    /// interface when that interface is enabled.
    /// </summary>
    public void setInterfaceId(string interfaceId)
    {
        if (_interfaceId == interfaceId)
        {
            return;
        }

        _interfaceId = interfaceId;

        if (IsOnline)
        {
            SetOffline();
        }

        // Goes online on the new interface when it is enabled.
        GetOnlineStatus();
    }

    public void GetOnlineStatus()
    {
        // With no interface chosen, the current state is left as is.
        if (_interfaceId is null)
        {
            return;
        }

        // An interface that is missing from the store counts as disabled.
        var isOnline = _networkInterfacesDataStore.GetInterface(_interfaceId)?.Enabled ?? false;

        if (IsOnline && !isOnline)
        {
            SetOffline();  //We were online but went offline
            return;
        }

        if (!IsOnline && isOnline)
        {
            SetOnline(); //We were offline, but now we are online
        }
    }

    public void SetOffline()
    {
        if (!IsOnline)
        {
            return;
        }

        _onlineStatusObject.SetOffline();
        NotifyOnlineStatusChanged();
    }

    public void SetOnline()
    {
        var wasOnline = _onlineStatusObject.IsOnline;

        if (!wasOnline)
        {
            _onlineStatusObject.SetOnline(_interfaceId);
        }

        // The state is compared after the call, because SetOnline on the status object may still
        // leave it offline.
        if (wasOnline != IsOnline)
        {
            HandleChange();
        }
    }

    private void NotifyOnlineStatusChanged()
    {
        if (OnlineStatusChanged is null)
        {
            return;
        }

        OnlineStatusChanged(this, IsOnline);
    }

    private void NotifyOnline()
    {
        if (InterfaceIdChanged is null)
        {
            return;
        }

        InterfaceIdChanged(this, _interfaceId);
    }

    private void HandleChange()
    {
        NotifyOnlineStatusChanged();

        // InterfaceIdChanged tells on which interface the controller came online.
        if (IsOnline)
        {
            NotifyOnline();
        }
    }
}
