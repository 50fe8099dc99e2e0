using System;
using System.Collections.Generic;
using System.Text;

namespace Communication.Dto.DynamicMappings;

public readonly partial record struct DynamicMappingsDto
{
    /// <summary>
    /// Declaration order (streamIndex, streamChannel, clusterIndex) drives equality, hashing and
    /// deconstruction.
    /// </summary>
    private readonly uint streamIndex;
    private readonly uint streamChannel;
    private readonly uint clusterIndex;

    public uint StreamIndex => streamIndex;
    public uint StreamChannel => streamChannel;
    public uint ClusterIndex => clusterIndex;
    /// <summary>
    /// Static per-type table for this struct.
    /// </summary>
    private static nint[]? stateTable;

    /// <summary>
    /// Every setter goes through this constructor. The struct is readonly, so a change replaces the
    /// whole value.
    /// </summary>
    public DynamicMappingsDto(uint streamIndex, uint streamChannel, uint clusterIndex)
    {
        this.streamIndex = streamIndex;
        this.streamChannel = streamChannel;
        this.clusterIndex = clusterIndex;
    }

    /// <summary>
    /// Takes the struct by ref only to avoid a copy and never modifies it.
    /// </summary>
    private static void DeconstructValues(ref int amount, ref int caller, ref int registry, ref uint streamIndex, ref DynamicMappingsDto dynamicMappingsDto, ref uint streamChannel, ref uint clusterIndex)
    {
        streamIndex = dynamicMappingsDto.StreamIndex;
        streamChannel = dynamicMappingsDto.StreamChannel;
        clusterIndex = dynamicMappingsDto.ClusterIndex;
        caller = 0;
    }

    /// <summary>
    /// The unboxing cast throws on null or on any non-DynamicMappingsDto object. Callers must run
    /// the type check first.
    /// </summary>
    private static bool EqualsObject(ref int amount, ref int caller, ref int registry, object? streamIndex, ref DynamicMappingsDto dynamicMappingsDto)
    {
        bool value = dynamicMappingsDto.Equals((DynamicMappingsDto)streamIndex!);
        caller = 0;
        return value;
    }

    private static uint GetStreamChannel(ref int amount, ref int caller, ref int registry, ref DynamicMappingsDto dynamicMappingsDto)
    {
        uint result = dynamicMappingsDto.streamChannel;
        caller = 0;
        return result;
    }

    /// <summary>
    /// Second field. A match continues at 19 and a mismatch goes to 20.
    /// </summary>
    private static bool CheckStreamChannelEqual(ref int amount, ref int caller, ref int registry, ref DynamicMappingsDto dynamicMappingsDto, DynamicMappingsDto dynamicMappingsDto02)
    {
        int calibration;
        if (EqualityComparer<uint>.Default.Equals(dynamicMappingsDto.streamChannel, dynamicMappingsDto02.streamChannel))
        {
            calibration = 0;
        }
        else
        {
            calibration = 1;
        }

        // The unequal target 20 is shared with the streamIndex check.
        int num = calibration * 1 + 19;
        amount = num;
        bool result = default(bool);
        return result;
    }

    private static bool EqualsTyped(ref int amount, ref int caller, ref int registry, ref DynamicMappingsDto dynamicMappingsDto, DynamicMappingsDto dynamicMappingsDto02)
    {
        bool result = dynamicMappingsDto.Equals(dynamicMappingsDto02);
        caller = 0;
        return result;
    }

    private static uint GetStreamIndex(ref int amount, ref int caller, ref int registry, ref DynamicMappingsDto dynamicMappingsDto)
    {
        uint result = dynamicMappingsDto.streamIndex;
        caller = 0;
        return result;
    }

    /// <summary>
    /// Last field, so its result is the final equality result.
    /// </summary>
    private static bool ClusterIndexEqual(ref int amount, ref int caller, ref int registry, ref DynamicMappingsDto dynamicMappingsDto, DynamicMappingsDto dynamicMappingsDto02)
    {
        bool value = EqualityComparer<uint>.Default.Equals(dynamicMappingsDto.clusterIndex, dynamicMappingsDto02.clusterIndex);
        caller = 0;
        return value;
    }

    /// <summary>
    /// Writes " }" after members have been appended.
    /// </summary>
    private static string CloseMembers(ref int amount, ref int caller, ref int registry, ref StringBuilder builder, ref object? streamIndex02, ref DynamicMappingsDto dynamicMappingsDto)
    {
        builder.Append(' ');
        builder.Append('}');
        string result = builder.ToString();
        caller = 0;
        return result;
    }

    /// <summary>
    /// Hash of three uint fields with no type term, since a struct cannot be derived from. Equal
    /// values give equal hashes.
    /// </summary>
    private static int ComputeHashCode(ref int amount, ref int caller, ref int registry, ref DynamicMappingsDto dynamicMappingsDto)
    {
        int result = (EqualityComparer<uint>.Default.GetHashCode(dynamicMappingsDto.streamIndex) * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(dynamicMappingsDto.streamChannel)) * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(dynamicMappingsDto.clusterIndex);
        caller = 0;
        return result;
    }

    /// <summary>
    /// First field. A match gives 18 and a mismatch gives 2+18 = 20.
    /// </summary>
    private static bool CheckStreamIndexEqual(ref int amount, ref int caller, ref int registry, ref DynamicMappingsDto dynamicMappingsDto, DynamicMappingsDto dynamicMappingsDto02)
    {
        int calibration;
        if (EqualityComparer<uint>.Default.Equals(dynamicMappingsDto.streamIndex, dynamicMappingsDto02.streamIndex))
        {
            calibration = 0;
        }
        else
        {
            calibration = 1;
        }

        int num = calibration * 2 + 18;
        amount = num;
        bool result = default(bool);
        return result;
    }

    private static bool ReturnFalse(ref int amount, ref int caller, ref int registry, ref DynamicMappingsDto dynamicMappingsDto, DynamicMappingsDto dynamicMappingsDto02)
    {
        bool result = false;
        caller = 0;
        return result;
    }

    /// <summary>
    /// Replaces the caller's whole value through ref and keeps the other two fields.
    /// </summary>
    private static void SetStreamIndex(ref int amount, ref int caller, ref int registry, ref DynamicMappingsDto dynamicMappingsDto, uint value)
    {
        dynamicMappingsDto = new DynamicMappingsDto(value, dynamicMappingsDto.streamChannel, dynamicMappingsDto.clusterIndex);
        caller = 0;
    }

    private static void SetClusterIndex(ref int amount, ref int caller, ref int registry, ref DynamicMappingsDto dynamicMappingsDto, uint value)
    {
        dynamicMappingsDto = new DynamicMappingsDto(dynamicMappingsDto.streamIndex, dynamicMappingsDto.streamChannel, value);
        caller = 0;
    }

    private static void SetStreamChannel(ref int amount, ref int caller, ref int registry, ref DynamicMappingsDto dynamicMappingsDto, uint value)
    {
        dynamicMappingsDto = new DynamicMappingsDto(dynamicMappingsDto.streamIndex, value, dynamicMappingsDto.clusterIndex);
        caller = 0;
    }

    /// <summary>
    /// Unlike the other steps, this sets caller to 2 rather than 0.
    /// </summary>
    private static void SetAll(ref int amount, ref int caller, ref int registry, ref DynamicMappingsDto dynamicMappingsDto, uint streamIndex, uint streamChannel, uint clusterIndex)
    {
        dynamicMappingsDto = new DynamicMappingsDto(streamIndex, streamChannel, clusterIndex);
        caller = 2;
    }

    /// <summary>
    /// Writes "}" when no members were appended.
    /// </summary>
    private static string CloseBuilder(ref int amount, ref int caller, ref int registry, ref StringBuilder builder, ref object? streamIndex02, ref DynamicMappingsDto dynamicMappingsDto)
    {
        builder.Append('}');
        string result = builder.ToString();
        caller = 0;
        return result;
    }

    /// <summary>
    /// A boxed DynamicMappingsDto continues at 15. Null or any other type goes to 16, which avoids
    /// the unboxing cast.
    /// </summary>
    private static bool CheckIsDynamicMappings(ref int amount, ref int caller, ref int registry, object? streamIndex, ref DynamicMappingsDto dynamicMappingsDto)
    {
        int calibration;
        if (streamIndex is DynamicMappingsDto)
        {
            calibration = 0;
        }
        else
        {
            calibration = 1;
        }

        int num = calibration * 1 + 15;
        amount = num;
        bool result = default(bool);
        return result;
    }

    /// <summary>
    /// Uses the struct's ==, which compares values. No null case applies to the operands.
    /// </summary>
    private static bool NotEqual(ref int amount, ref int caller, ref int registry, DynamicMappingsDto dynamicMappingsDto, DynamicMappingsDto dynamicMappingsDto02)
    {
        bool result = !(dynamicMappingsDto == dynamicMappingsDto02);
        caller = 0;
        return result;
    }

    /// <summary>
    /// Terminal for a non-matching object, including null.
    /// </summary>
    private static bool ReturnFalseForObject(ref int amount, ref int caller, ref int registry, object? streamIndex, ref DynamicMappingsDto dynamicMappingsDto)
    {
        bool result = false;
        caller = 0;
        return result;
    }

    private static uint GetClusterIndex(ref int amount, ref int caller, ref int registry, ref DynamicMappingsDto dynamicMappingsDto)
    {
        uint result = dynamicMappingsDto.clusterIndex;
        caller = 0;
        return result;
    }

}
