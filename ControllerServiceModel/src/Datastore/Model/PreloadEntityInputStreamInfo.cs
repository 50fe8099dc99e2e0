/*
 * Keeps three values for one saved input stream in a value type: a 64-bit format, a set of 16-bit
 * redundant stream indexes and a 16-bit AVB interface index. The public properties and the private
 * static Get and Set helpers read and write the same three fields, so a value stored through
 * either path is read back through the other. The helpers take the struct by ref and report a code
 * through their status parameter.
 */
using System.Collections.Generic;

namespace ControllerServiceModel.Datastore.Model;

public partial struct PreloadEntityInputStreamInfo
{
    private ulong streamId;

    /// <summary>
    /// Backs RedundantStreamIndexes; a default instance holds null here, and copying the struct
    /// copies only the reference, so the copies share one set.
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

    private static ulong GetStreamId(
        ref int context, ref int status,
        ref int flags, ref PreloadEntityInputStreamInfo
        target)
    {
        ulong value = target.streamId;
        status = 1;
        return value;
    }

    private static ushort GetStreamIndex(
        ref int context, ref int status,
        ref int flags, ref PreloadEntityInputStreamInfo
        target)
    {
        ushort value = target.streamIndex;
        status = 0;
        return value;
    }

    /// <summary>
    /// Taking target by ref makes the write reach the caller's instance; a by-value struct
    /// parameter would change only a copy.
    /// </summary>
    private static void SetStreamIndex(
        ref int context, ref int status,
        ref int flags, ref PreloadEntityInputStreamInfo
        target, ushort value)
    {
        target.streamIndex = value;
        status = 0;
    }

    private static void SetConnectedIndices(
        ref int context, ref int status,
        ref int flags, ref PreloadEntityInputStreamInfo
        target, HashSet<ushort> value)
    {
        target.connectedIndices = value;
        status = 0;
    }

    private static void SetStreamId(
        ref int context, ref int status,
        ref int flags, ref PreloadEntityInputStreamInfo
        target, ulong value)
    {
        target.streamId = value;
        status = 0;
    }

    private static HashSet<ushort> GetConnectedIndices(
        ref int context, ref int status,
        ref int flags, ref PreloadEntityInputStreamInfo
        target)
    {
        HashSet<ushort> value = target.connectedIndices;
        status = 0;
        return value;
    }

}
