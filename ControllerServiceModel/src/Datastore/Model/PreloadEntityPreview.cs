/*
 * Holds a saved summary of one entity: ids, three strings, a 64-bit MAC address value, two flags,
 * the current configuration index and sampling rate, a set of bound talker ids, input and output
 * cluster index sets, and maps from 16-bit indexes to input stream, output stream and connection
 * records. Every field is reachable twice, through a public property and through a private static
 * Get or Set helper, and both paths read or write the field directly with no checks. The helpers
 * take the instance as a plain class reference, so writes through them are seen by every holder of
 * the object.
 */
using System.Collections.Generic;

namespace ControllerServiceModel.Datastore.Model;

public partial class PreloadEntityPreview : IPreloadEntityPreview
{
    private ulong entityId;

    private ulong entityModelId;

    private string entityName;

    /// <summary>
    /// Backs VendorName and is also reached by GetGroupName and SetGroupName, so these names all
    /// refer to one value.
    /// </summary>
    private string groupName;

    /// <summary>
    /// Backs ModelType, also read and written by GetFirmwareVersion and SetFirmwareVersion.
    /// </summary>
    private string firmwareVersion;

    /// <summary>
    /// Backs MacAddress; GetSerialNumber and SetSerialNumber touch the same value.
    /// </summary>
    private ulong serialNumber;

    /// <summary>
    /// Backs IsMilanCompilant and the GetIsLocked and SetIsLocked helpers.
    /// </summary>
    private bool isLocked;

    /// <summary>
    /// Backs CurrentConfigurationIndex and the GetCurrentConfiguration and SetCurrentConfiguration
    /// helpers.
    /// </summary>
    private ushort currentConfiguration;

    /// <summary>
    /// Backs CurrentSamplingRate, stored as a uint with no range check.
    /// </summary>
    private uint availableIndex;

    /// <summary>
    /// Backs IsRedundant and the GetIsConnected and SetIsConnected helpers.
    /// </summary>
    private bool isConnected;

    /// <summary>
    /// Backs BoundTalkers; as a HashSet it holds each id once, so adding an id already present
    /// returns false and leaves the count unchanged.
    /// </summary>
    private HashSet<ulong> associatedIds;

    /// <summary>
    /// Backs InputClusterIndexes; duplicates collapse, so adding index 4 twice leaves one entry.
    /// </summary>
    private HashSet<ushort> inputIndices;

    /// <summary>
    /// Backs OutputClusterIndexes, with the same set rules as inputIndices.
    /// </summary>
    private HashSet<ushort> outputIndices;

    /// <summary>
    /// Backs InputStreamInfos. The values are structs, so reading map[k] yields a copy: changing
    /// its CurrentFormat leaves the stored entry as it was until the copy is assigned back with
    /// map[k] = copy.
    /// </summary>
    private Dictionary<ushort, PreloadEntityInputStreamInfo> inputStreams;

    /// <summary>
    /// Backs OutputStreamInfos, with the same copy-on-read rule for its struct values as the input
    /// map.
    /// </summary>
    private Dictionary<ushort, PreloadEntityOutputStreamInfo> outputStreams;

    /// <summary>
    /// Backs Connections; each value is a PreloadTalkerStream struct, so editing an entry also
    /// needs a write back under its key, for example map[2] = updated.
    /// </summary>
    private Dictionary<ushort, PreloadTalkerStream> talkerStreams;

    private static nint[] methodHandles;

    /// <summary>
    /// Because the type is a class, target is a reference and the write is visible to every holder
    /// of it; a null target throws NullReferenceException.
    /// </summary>
    private static void SetAvailableIndex(
        ref int context, ref int status,
        ref int flags, PreloadEntityPreview
        target, uint value)
    {
        target.availableIndex = value;
        status = 0;
    }

    /// <summary>
    /// Stores the given dictionary itself, not a copy, so later changes the caller makes to it show
    /// through Connections and GetTalkerStreams.
    /// </summary>
    private static void SetTalkerStreams(
        ref int context, ref int status,
        ref int flags, PreloadEntityPreview
        target, Dictionary<ushort, PreloadTalkerStream> value)
    {
        target.talkerStreams = value;
        status = 0;
    }

    private static void SetEntityName(
        ref int context, ref int status,
        ref int flags, PreloadEntityPreview
        target, string value)
    {
        target.entityName = value;
        status = 0;
    }

    private static void SetInputStreams(
        ref int context, ref int status,
        ref int flags, PreloadEntityPreview
        target, Dictionary<ushort, PreloadEntityInputStreamInfo> value)
    {
        target.inputStreams = value;
        status = 0;
    }

    private static string GetFirmwareVersion(
        ref int context, ref int status,
        ref int flags, PreloadEntityPreview
        target)
    {
        string value = target.firmwareVersion;
        status = 0;
        return value;
    }

    /// <summary>
    /// Returns the live dictionary, so adding or removing entries through the result changes this
    /// preview.
    /// </summary>
    private static Dictionary<ushort, PreloadEntityInputStreamInfo> GetInputStreams(
        ref int context, ref int status,
        ref int flags, PreloadEntityPreview
        target)
    {
        Dictionary<ushort, PreloadEntityInputStreamInfo> value = target.inputStreams;
        status = 0;
        return value;
    }

    private static ushort GetCurrentConfiguration(
        ref int context, ref int status,
        ref int flags, PreloadEntityPreview
        target)
    {
        ushort value = target.currentConfiguration;
        status = 0;
        return value;
    }

    private static void SetEntityModelId(
        ref int context, ref int status,
        ref int flags, PreloadEntityPreview
        target, ulong value)
    {
        target.entityModelId = value;
        status = 0;
    }

    private static Dictionary<ushort, PreloadTalkerStream> GetTalkerStreams(
        ref int context, ref int status,
        ref int flags, PreloadEntityPreview
        target)
    {
        Dictionary<ushort, PreloadTalkerStream> value = target.talkerStreams;
        status = 0;
        return value;
    }

    private static void SetGroupName(
        ref int context, ref int status,
        ref int flags, PreloadEntityPreview
        target, string value)
    {
        target.groupName = value;
        status = 0;
    }

    private static bool GetIsLocked(
        ref int context, ref int status,
        ref int flags, PreloadEntityPreview
        target)
    {
        bool value = target.isLocked;
        status = 0;
        return value;
    }

    private static void SetIsConnected(
        ref int context, ref int status,
        ref int flags, PreloadEntityPreview
        target, bool value)
    {
        target.isConnected = value;
        status = 0;
    }

    private static void SetAssociatedIds(
        ref int context, ref int status,
        ref int flags, PreloadEntityPreview
        target, HashSet<ulong> value)
    {
        target.associatedIds = value;
        status = 0;
    }

    private static Dictionary<ushort, PreloadEntityOutputStreamInfo> GetOutputStreams(
        ref int context, ref int status,
        ref int flags, PreloadEntityPreview
        target)
    {
        Dictionary<ushort, PreloadEntityOutputStreamInfo> value = target.outputStreams;
        status = 0;
        return value;
    }

    private static uint GetAvailableIndex(
        ref int context, ref int status,
        ref int flags, PreloadEntityPreview
        target)
    {
        uint value = target.availableIndex;
        status = 0;
        return value;
    }

    private static void SetSerialNumber(
        ref int context, ref int status,
        ref int flags, PreloadEntityPreview
        target, ulong value)
    {
        target.serialNumber = value;
        status = 0;
    }

    private static string GetEntityName(
        ref int context, ref int status,
        ref int flags, PreloadEntityPreview
        target)
    {
        string value = target.entityName;
        status = 0;
        return value;
    }

    private static HashSet<ulong> GetAssociatedIds(
        ref int context, ref int status,
        ref int flags, PreloadEntityPreview
        target)
    {
        HashSet<ulong> value = target.associatedIds;
        status = 0;
        return value;
    }

    /// <summary>
    /// Keeps the passed set as is; null is accepted and later reads return null.
    /// </summary>
    private static void SetOutputIndices(
        ref int context, ref int status,
        ref int flags, PreloadEntityPreview
        target, HashSet<ushort> value)
    {
        target.outputIndices = value;
        status = 0;
    }

    private static ulong GetSerialNumber(
        ref int context, ref int status,
        ref int flags, PreloadEntityPreview
        target)
    {
        ulong value = target.serialNumber;
        status = 0;
        return value;
    }

    private static void SetIsLocked(
        ref int context, ref int status,
        ref int flags, PreloadEntityPreview
        target, bool value)
    {
        target.isLocked = value;
        status = 0;
    }

    private static void SetFirmwareVersion(
        ref int context, ref int status,
        ref int flags, PreloadEntityPreview
        target, string value)
    {
        target.firmwareVersion = value;
        status = 0;
    }

    private static bool GetIsConnected(
        ref int context, ref int status,
        ref int flags, PreloadEntityPreview
        target)
    {
        bool value = target.isConnected;
        status = 0;
        return value;
    }

    private static ulong GetEntityId(
        ref int context, ref int status,
        ref int flags, PreloadEntityPreview
        target)
    {
        // Getters report 0 in status, like setters. Any caller that reads status can rely on 0
        // meaning success.
        ulong value = target.entityId;
        status = 0;
        return value;
    }

    private static HashSet<ushort> GetInputIndices(
        ref int context, ref int status,
        ref int flags, PreloadEntityPreview
        target)
    {
        HashSet<ushort> value = target.inputIndices;
        status = 0;
        return value;
    }

    private static void SetInputIndices(
        ref int context, ref int status,
        ref int flags, PreloadEntityPreview
        target, HashSet<ushort> value)
    {
        target.inputIndices = value;
        status = 0;
    }

    /// <summary>
    /// Any ushort is accepted; no check ties the index to a known configuration.
    /// </summary>
    private static void SetCurrentConfiguration(
        ref int context, ref int status,
        ref int flags, PreloadEntityPreview
        target, ushort value)
    {
        target.currentConfiguration = value;
        status = 0;
    }

    private static HashSet<ushort> GetOutputIndices(
        ref int context, ref int status,
        ref int flags, PreloadEntityPreview
        target)
    {
        HashSet<ushort> value = target.outputIndices;
        status = 0;
        return value;
    }

    private static void SetEntityId(
        ref int context, ref int status,
        ref int flags, PreloadEntityPreview
        target, ulong value)
    {
        target.entityId = value;
        status = 0;
    }

    private static ulong GetEntityModelId(
        ref int context, ref int status,
        ref int flags, PreloadEntityPreview
        target)
    {
        ulong value = target.entityModelId;
        status = 0;
        return value;
    }

    private static string GetGroupName(
        ref int context, ref int status,
        ref int flags, PreloadEntityPreview
        target)
    {
        string value = target.groupName;
        status = 0;
        return value;
    }

    /// <summary>
    /// Like the other setters, it replaces the reference outright; passing null clears the map for
    /// every reader.
    /// </summary>
    private static void SetOutputStreams(
        ref int context, ref int status,
        ref int flags, PreloadEntityPreview
        target, Dictionary<ushort, PreloadEntityOutputStreamInfo> value)
    {
        target.outputStreams = value;
        status = 0;
    }

    /// <summary>
    /// Reads and writes the same field as GetEntityId and SetEntityId.
    /// </summary>
    public ulong EntityId
    {
        get => entityId;
        set => entityId = value;
    }

    public ulong EntityModelId
    {
        get => entityModelId;
        set => entityModelId = value;
    }

    /// <summary>
    /// Backed by entityName, shared with GetEntityName and SetEntityName.
    /// </summary>
    public string Name
    {
        get => entityName;
        set => entityName = value;
    }

    public string VendorName
    {
        get => groupName;
        set => groupName = value;
    }

    public string ModelType
    {
        get => firmwareVersion;
        set => firmwareVersion = value;
    }

    public ulong MacAddress
    {
        get => serialNumber;
        set => serialNumber = value;
    }

    /// <summary>
    /// Reads the isLocked field, the same value GetIsLocked returns.
    /// </summary>
    public bool IsMilanCompilant
    {
        get => isLocked;
        set => isLocked = value;
    }

    public ushort CurrentConfigurationIndex
    {
        get => currentConfiguration;
        set => currentConfiguration = value;
    }

    public uint CurrentSamplingRate
    {
        get => availableIndex;
        set => availableIndex = value;
    }

    /// <summary>
    /// Reads isConnected, so SetIsConnected changes what this returns.
    /// </summary>
    public bool IsRedundant
    {
        get => isConnected;
        set => isConnected = value;
    }

    /// <summary>
    /// Returns the stored set itself; callers that add to it change this preview.
    /// </summary>
    public HashSet<ulong> BoundTalkers
    {
        get => associatedIds;
        set => associatedIds = value;
    }

    public HashSet<ushort> InputClusterIndexes
    {
        get => inputIndices;
        set => inputIndices = value;
    }

    public HashSet<ushort> OutputClusterIndexes
    {
        get => outputIndices;
        set => outputIndices = value;
    }

    /// <summary>
    /// Setting this replaces the whole map reference; existing entries are not merged.
    /// </summary>
    public Dictionary<ushort, PreloadEntityInputStreamInfo> InputStreamInfos
    {
        get => inputStreams;
        set => inputStreams = value;
    }

    public Dictionary<ushort, PreloadEntityOutputStreamInfo> OutputStreamInfos
    {
        get => outputStreams;
        set => outputStreams = value;
    }

    /// <summary>
    /// The getter hands out the stored map, the same object GetTalkerStreams returns.
    /// </summary>
    public Dictionary<ushort, PreloadTalkerStream> Connections
    {
        get => talkerStreams;
        set => talkerStreams = value;
    }
}
