/*
 * Records, in a value type, a 64-bit entity id and a 16-bit stream index for one connection. The
 * public properties and the private static Get and Set helpers read and write the same two fields,
 * and the helpers take the struct by ref so their writes reach the caller's instance.
 */
namespace ControllerServiceModel.Datastore.Model;

public partial struct PreloadTalkerStream
{
    private ulong streamId;

    /// <summary>
    /// Backs StreamIndex; any ushort from 0 to 65535 is stored unchanged.
    /// </summary>
    private ushort streamIndex;

    /// <summary>
    /// The talker entity and its stream that a saved listener stream is connected to.
    /// </summary>
    public ulong EntityId
    {
        get => streamId;
        set => streamId = value;
    }

    public ushort StreamIndex
    {
        get => streamIndex;
        set => streamIndex = value;
    }

    private static nint[] methodHandles;

    private static void SetStreamIndex(
        ref int context, ref int status,
        ref int flags, ref PreloadTalkerStream
        target, ushort value)
    {
        target.streamIndex = value;
        status = 0;
    }

    private static ulong GetStreamId(
        ref int context, ref int status,
        ref int flags, ref PreloadTalkerStream
        target)
    {
        ulong value = target.streamId;
        // Status is set to 0 here, as in the setters.
        status = 0;
        return value;
    }

    /// <summary>
    /// Writes the same field the EntityId property reads.
    /// </summary>
    private static void SetStreamId(
        ref int context, ref int status,
        ref int flags, ref PreloadTalkerStream
        target, ulong value)
    {
        target.streamId = value;
        status = 0;
    }

    private static ushort GetStreamIndex(
        ref int context, ref int status,
        ref int flags, ref PreloadTalkerStream
        target)
    {
        ushort value = target.streamIndex;
        status = 0;
        return value;
    }

}
