using ControllerServiceModel;

namespace ControllerGrpc.grpc;

/// <summary>
/// Immutable pairing of a server address hash with its controller aggregator, used to record an
/// offline server.
/// </summary>
public struct OfflineServerInfo
{
    private readonly int _addressHash;
    private readonly IControllerAgregator _controllerAgregator;

    public IControllerAgregator ControllerAgregator
    {
        get
        {
            return _controllerAgregator;
        }
    }

    public int AddressHash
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
