/*
 * Keeps the same three values as the input-stream record, but for one saved output stream: a
 * 64-bit format, a set of 16-bit redundant stream indexes and a 16-bit AVB interface index. Each
 * public property and its matching private static Get or Set helper touch the same field, with no
 * validation, so any ulong or ushort value is stored unchanged. The helpers take the struct by ref
 * and write a code to status.
 */
using System.Collections.Generic;

namespace ControllerServiceModel.Datastore.Model;

public partial struct PreloadEntityOutputStreamInfo
{
    private ulong streamId;

    /// <summary>
    /// Null in a default instance; since HashSet is a reference type, two copies of this struct
    /// mutate the same set, and adding an index already present leaves it unchanged.
    /// </summary>
    private HashSet<ushort> connectedIndices;

    private ushort streamIndex;

    private static nint[] methodHandles;

    /// <summary>
    /// The stream format the entity had when it was saved.
    /// </summary>
    public ulong CurrentFormat
    {
        get => streamId;
        set => streamId = value;
    }

    public HashSet<ushort> RedundantStreamIndexes
    {
        get => connectedIndices;
        set => connectedIndices = value;
    }

    public ushort AvbInterfaceIndex
    {
        get => streamIndex;
        set => streamIndex = value;
    }

    /// <summary>
    /// The ref parameter lets this write land in the caller's struct instead of a discarded copy.
    /// </summary>
    private static void SetStreamIndex(
        ref int context, ref int status,
        ref int flags, ref PreloadEntityOutputStreamInfo
        target, ushort value)
    {
        target.streamIndex = value;
        status = 0;
    }

    private static ulong GetStreamId(
        ref int context, ref int status,
        ref int flags, ref PreloadEntityOutputStreamInfo
        target)
    {
        ulong value = target.streamId;
        status = 2;
        return value;
    }

    private static ushort GetStreamIndex(
        ref int context, ref int status,
        ref int flags, ref PreloadEntityOutputStreamInfo
        target)
    {
        ushort value = target.streamIndex;
        status = 0;
        return value;
    }

    private static void SetConnectedIndices(
        ref int context, ref int status,
        ref int flags, ref PreloadEntityOutputStreamInfo
        target, HashSet<ushort> value)
    {
        target.connectedIndices = value;
        status = 0;
    }

    private static void SetStreamId(
        ref int context, ref int status,
        ref int flags, ref PreloadEntityOutputStreamInfo
        target, ulong value)
    {
        target.streamId = value;
        status = 0;
    }

    private static HashSet<ushort> GetConnectedIndices(
        ref int context, ref int status,
        ref int flags, ref PreloadEntityOutputStreamInfo
        target)
    {
        HashSet<ushort> value = target.connectedIndices;
        status = 0;
        return value;
    }

}
