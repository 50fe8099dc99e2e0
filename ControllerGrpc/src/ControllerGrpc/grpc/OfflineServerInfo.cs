using ControllerServiceModel;

namespace ControllerGrpc.grpc;

/// <summary>
/// Immutable pairing of a server port with its controller aggregator, used to record an offline
/// server.
/// </summary>
public struct OfflineServerInfo
{
    private readonly int _addressHash;
    private readonly IControllerAgregator _controllerAgregator;

    public IControllerAgregator Controller
    {
        get
        {
            return _controllerAgregator;
        }
    }

    public int Port
    {
        get
        {
            return _addressHash;
        }
    }

    public OfflineServerInfo(int addressHash, IControllerAgregator controllerAgregator)
    {
        _addressHash = addressHash;
        _controllerAgregator = controllerAgregator;
    }
}
