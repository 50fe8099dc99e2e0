/*
 * Holds three uint values as an immutable value type, and breaks its record behaviour into static
 * steps that receive the value by ref. Branch steps only write a step number to nextState, and
 * terminal steps set exitState and return the result. Because the fields are readonly, the setter
 * steps replace the whole value through the ref instead of changing one field, and copies held
 * elsewhere keep their old contents. A struct value is never null, so equality has no reference or
 * null tests; only the object overload has to check what type it was handed.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Communication.Dto.DynamicMappings;

public readonly partial record struct DynamicMappingsDto
{
    /// <summary>
    /// Readonly, so after construction these change only by building a new value, as the Set steps
    /// do.
    /// </summary>
    private readonly uint streamIndex;
    private readonly uint streamChannel;
    private readonly uint clusterIndex;

    public uint StreamIndex => streamIndex;
    public uint StreamChannel => streamChannel;
    public uint ClusterIndex => clusterIndex;
    /// <summary>
    /// Static, so one array is shared by all values of this struct rather than stored in each; it
    /// is nullable and may be null until assigned.
    /// </summary>
    private static nint[]? stateTable;

    /// <summary>
    /// Accepts any uint, including 0, with no range checks.
    /// </summary>
    public DynamicMappingsDto(uint streamIndex, uint streamChannel, uint clusterIndex)
    {
        this.streamIndex = streamIndex;
        this.streamChannel = streamChannel;
        this.clusterIndex = clusterIndex;
    }

    private static void DeconstructValues(ref int nextState, ref int exitState, ref int finallyState, ref uint streamIndex, ref DynamicMappingsDto dynamicMappingsDto, ref uint streamChannel, ref uint clusterIndex)
    {
        // Reads through the public properties, which return these same fields, and fills the
        // caller's three variables in constructor order.
        streamIndex = dynamicMappingsDto.StreamIndex;
        streamChannel = dynamicMappingsDto.StreamChannel;
        clusterIndex = dynamicMappingsDto.ClusterIndex;
        exitState = 0;
    }

    private static bool EqualsObject(ref int nextState, ref int exitState, ref int finallyState, object? obj, ref DynamicMappingsDto dynamicMappingsDto)
    {
        // The unboxing cast throws NullReferenceException for a null obj and InvalidCastException
        // for any other type, so it only succeeds once CheckIsDynamicMappings has found obj to be
        // a DynamicMappingsDto.
        bool value = dynamicMappingsDto.Equals((DynamicMappingsDto)obj!);
        exitState = 0;
        return value;
    }

    private static uint GetStreamChannel(ref int nextState, ref int exitState, ref int finallyState, ref DynamicMappingsDto dynamicMappingsDto)
    {
        uint result = dynamicMappingsDto.streamChannel;
        exitState = 0;
        return result;
    }

    private static bool CheckStreamChannelEqual(ref int nextState, ref int exitState, ref int finallyState, ref DynamicMappingsDto dynamicMappingsDto, DynamicMappingsDto other)
    {
        int branch;
        // Equal channels give step 19; different channels give 1 × 1 + 19 = 20.
        if (EqualityComparer<uint>.Default.Equals(dynamicMappingsDto.streamChannel, other.streamChannel))
        {
            branch = 0;
        }
        else
        {
            branch = 1;
        }

        int num = branch * 1 + 19;
        nextState = num;
        bool result = default(bool);
        return result;
    }

    private static bool EqualsTyped(ref int nextState, ref int exitState, ref int finallyState, ref DynamicMappingsDto dynamicMappingsDto, DynamicMappingsDto other)
    {
        bool result = dynamicMappingsDto.Equals(other);
        exitState = 0;
        return result;
    }

    private static uint GetStreamIndex(ref int nextState, ref int exitState, ref int finallyState, ref DynamicMappingsDto dynamicMappingsDto)
    {
        uint result = dynamicMappingsDto.streamIndex;
        exitState = 0;
        return result;
    }

    private static bool ClusterIndexEqual(ref int nextState, ref int exitState, ref int finallyState, ref DynamicMappingsDto dynamicMappingsDto, DynamicMappingsDto other)
    {
        // The last field test, whose result is the answer itself rather than a step number.
        bool value = EqualityComparer<uint>.Default.Equals(dynamicMappingsDto.clusterIndex, other.clusterIndex);
        exitState = 0;
        return value;
    }

    private static string CloseMembers(ref int nextState, ref int exitState, ref int finallyState, ref StringBuilder builder, ref object? context, ref DynamicMappingsDto dynamicMappingsDto)
    {
        builder.Append(' ');
        builder.Append('}');
        string result = builder.ToString();
        exitState = 0;
        return result;
    }

    private static int ComputeHashCode(ref int nextState, ref int exitState, ref int finallyState, ref DynamicMappingsDto dynamicMappingsDto)
    {
        // Has no contract-type term, only the three fields, folded as (streamIndex × m +
        // streamChannel) × m + clusterIndex with m = -1521134295, wrapping on overflow in the
        // default unchecked context. A uint hashes to its own bits as an int, so the value 0, 0, 0
        // hashes to 0.
        int result = (EqualityComparer<uint>.Default.GetHashCode(dynamicMappingsDto.streamIndex) * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(dynamicMappingsDto.streamChannel)) * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(dynamicMappingsDto.clusterIndex);
        exitState = 0;
        return result;
    }

    private static bool CheckStreamIndexEqual(ref int nextState, ref int exitState, ref int finallyState, ref DynamicMappingsDto dynamicMappingsDto, DynamicMappingsDto other)
    {
        int branch;
        // Equal stream indexes give step 18; different ones give 1 × 2 + 18 = 20, the same step
        // that a channel mismatch picks.
        if (EqualityComparer<uint>.Default.Equals(dynamicMappingsDto.streamIndex, other.streamIndex))
        {
            branch = 0;
        }
        else
        {
            branch = 1;
        }

        int num = branch * 2 + 18;
        nextState = num;
        bool result = default(bool);
        return result;
    }

    private static bool ReturnFalse(ref int nextState, ref int exitState, ref int finallyState, ref DynamicMappingsDto dynamicMappingsDto, DynamicMappingsDto other)
    {
        bool result = false;
        exitState = 0;
        return result;
    }

    private static void SetStreamIndex(ref int nextState, ref int exitState, ref int finallyState, ref DynamicMappingsDto dynamicMappingsDto, uint value)
    {
        // Readonly fields can't be assigned, so the value is rebuilt with the other two fields
        // kept; through the ref, the caller's variable holds the new value afterwards.
        dynamicMappingsDto = new DynamicMappingsDto(value, dynamicMappingsDto.streamChannel, dynamicMappingsDto.clusterIndex);
        exitState = 0;
    }

    private static void SetClusterIndex(ref int nextState, ref int exitState, ref int finallyState, ref DynamicMappingsDto dynamicMappingsDto, uint value)
    {
        // Same rebuild pattern as SetStreamIndex, replacing only clusterIndex.
        dynamicMappingsDto = new DynamicMappingsDto(dynamicMappingsDto.streamIndex, dynamicMappingsDto.streamChannel, value);
        exitState = 0;
    }

    private static void SetStreamChannel(ref int nextState, ref int exitState, ref int finallyState, ref DynamicMappingsDto dynamicMappingsDto, uint value)
    {
        // Same rebuild pattern, replacing only streamChannel.
        dynamicMappingsDto = new DynamicMappingsDto(dynamicMappingsDto.streamIndex, value, dynamicMappingsDto.clusterIndex);
        exitState = 0;
    }

    /// <summary>
    /// Unlike the other steps, this sets exitState to 2 rather than 0.
    /// </summary>
    private static void SetAll(ref int nextState, ref int exitState, ref int finallyState, ref DynamicMappingsDto dynamicMappingsDto, uint streamIndex, uint streamChannel, uint clusterIndex)
    {
        // Writes all three values at once without reading the old ones.
        dynamicMappingsDto = new DynamicMappingsDto(streamIndex, streamChannel, clusterIndex);
        exitState = 2;
    }

    private static string CloseBuilder(ref int nextState, ref int exitState, ref int finallyState, ref StringBuilder builder, ref object? context, ref DynamicMappingsDto dynamicMappingsDto)
    {
        // Closes with a bare brace, unlike CloseMembers, which adds a space first.
        builder.Append('}');
        string result = builder.ToString();
        exitState = 0;
        return result;
    }

    private static bool CheckIsDynamicMappings(ref int nextState, ref int exitState, ref int finallyState, object? obj, ref DynamicMappingsDto dynamicMappingsDto)
    {
        int branch;
        // A boxed DynamicMappingsDto gives step 15; null or any other type gives 16.
        if (obj is DynamicMappingsDto)
        {
            branch = 0;
        }
        else
        {
            branch = 1;
        }

        int num = branch * 1 + 15;
        nextState = num;
        bool result = default(bool);
        return result;
    }

    private static bool NotEqual(ref int nextState, ref int exitState, ref int finallyState, DynamicMappingsDto dynamicMappingsDto, DynamicMappingsDto other)
    {
        // Takes both values by copy, unlike the other steps, and negates the struct's == operator.
        bool result = !(dynamicMappingsDto == other);
        exitState = 0;
        return result;
    }

    private static bool ReturnFalseForObject(ref int nextState, ref int exitState, ref int finallyState, object? obj, ref DynamicMappingsDto dynamicMappingsDto)
    {
        // Returns false without touching obj, so it cannot throw for a null obj or one of another
        // type.
        bool result = false;
        exitState = 0;
        return result;
    }

    private static uint GetClusterIndex(ref int nextState, ref int exitState, ref int finallyState, ref DynamicMappingsDto dynamicMappingsDto)
    {
        uint result = dynamicMappingsDto.clusterIndex;
        exitState = 0;
        return result;
    }

}
