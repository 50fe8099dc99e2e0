/*
 * Models one stream connection from a talker stream to a listener stream, with its type, its
 * status and a received-frame count stamped with the time it was last updated. The endpoint fields
 * can be changed after construction. ConnectionId builds a fresh id from the four endpoint fields
 * on each read. Equality accepts any IAvdeccConnection.
 */
namespace ControllerServiceModel.Datastore.Model;

public class AvdeccConnection : IAvdeccConnection
{
    private ulong talkerEntityId;
    private ushort talkerStreamIndex;
    private ulong listenerEntityId;
    private ushort listenerStreamIndex;
    private AvdeccConnectionType connectionType;
    private IAvdeccConnection.AvdeccConnectionStatus status;
    private uint frameErrors;
    private DateTime lastFrameErrorTimestamp;

    public AvdeccConnection(ulong listenerEntityId, ushort listenerStreamIndex, ulong talkerEntityId, ushort talkerStreamIndex, AvdeccConnectionType connectionType = AvdeccConnectionType.Unknown)
    {
        this.listenerEntityId = listenerEntityId;
        this.listenerStreamIndex = listenerStreamIndex;
        this.talkerEntityId = talkerEntityId;
        this.talkerStreamIndex = talkerStreamIndex;
        this.connectionType = connectionType;
    }

    /// <summary>
    /// Copies the endpoints, type and status of another connection.
    /// </summary>
    public AvdeccConnection(IAvdeccConnection other)
        : this(other.ListenerEntityId, other.ListenerStreamIndex, other.TalkerEntityId, other.TalkerStreamIndex, other.ConnectionType)
    {
        // Status is set only here because the chained constructor has no status parameter; FrameRx
        // and LastFrameRxUpdate keep their default values.
        status = other.Status;
    }

    public ulong TalkerEntityId
    {
        get => talkerEntityId;
        set => talkerEntityId = value;
    }

    public ushort TalkerStreamIndex
    {
        get => talkerStreamIndex;
        set => talkerStreamIndex = value;
    }

    public ulong ListenerEntityId
    {
        get => listenerEntityId;
        set => listenerEntityId = value;
    }

    public ushort ListenerStreamIndex
    {
        get => listenerStreamIndex;
        set => listenerStreamIndex = value;
    }

    public AvdeccConnectionType ConnectionType
    {
        get => connectionType;
        set => connectionType = value;
    }

    public IAvdeccConnection.AvdeccConnectionStatus Status
    {
        get => status;
        set => status = value;
    }

    public uint FrameRx
    {
        get => frameErrors;
        set => frameErrors = value;
    }

    public DateTime LastFrameRxUpdate
    {
        get => lastFrameErrorTimestamp;
        set => lastFrameErrorTimestamp = value;
    }

    AvdeccConnectionId IAvdeccConnection.Id => ConnectionId;

    /// <summary>
    /// A new id is built on every access, so it always reflects endpoint changes made through the
    /// setters.
    /// </summary>
    public AvdeccConnectionId ConnectionId =>
        new AvdeccConnectionId(ListenerEntityId, ListenerStreamIndex, TalkerEntityId, TalkerStreamIndex);

    public void UpdateFrameRx(uint frameRx)
    {
        // The timestamp is local time from DateTime.Now and is written before the new count.
        LastFrameRxUpdate = DateTime.Now;
        FrameRx = frameRx;
    }

    /// <summary>
    /// Compares the talker end only, so two connections from one talker stream to different
    /// listeners give true here.
    /// </summary>
    public bool TalkerStreamEquals(object? obj)
    {
        // Any IAvdeccConnection implementation can match, not only this class; null and other
        // types give false.
        if (obj is not IAvdeccConnection other)
        {
            return false;
        }

        return TalkerEntityId == other.TalkerEntityId
            && TalkerStreamIndex == other.TalkerStreamIndex;
    }

    public override bool Equals(object? obj)
    {
        if (obj is not IAvdeccConnection other)
        {
            return false;
        }

        return ListenerEntityId == other.ListenerEntityId
            && ListenerStreamIndex == other.ListenerStreamIndex
            && TalkerEntityId == other.TalkerEntityId
            && TalkerStreamIndex == other.TalkerStreamIndex
            && ConnectionType == other.ConnectionType
            && Status == other.Status;
    }

    /// <summary>
    /// Status is left out of the hash, so connections that differ only in status share a hash while
    /// Equals still tells them apart.
    /// </summary>
    public override int GetHashCode()
    {
        return HashCode.Combine(ListenerEntityId, ListenerStreamIndex, TalkerEntityId, TalkerStreamIndex, ConnectionType);
    }
}
