/*
 * Defines a protobuf message carrying a 64-bit unsigned value (field 1), a 32-bit unsigned value
 * (field 2) and a list of 32-bit unsigned values (field 3). Writing goes from WriteTo through
 * WriteRawMessage into InternalWriteTo, and parsing goes from MergeFrom(CodedInputStream) through
 * ReadRawMessage into InternalMergeFrom. Scalar fields equal to zero are left out of the output
 * and out of the size, so zero and absent read back the same. Tags the class does not recognize
 * are collected while parsing and written back after the known fields. CalculateSize must count
 * exactly the bytes InternalWriteTo emits.
 */
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;

namespace ElleLio.GRPC
{
#region Messages
[global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
public sealed class DumpStreamInputInfo : pb::IMessage<DumpStreamInputInfo>
    , pb::IBufferMessage
{
    /// <summary>
    /// Each parse gets a fresh instance from the factory lambda.
    /// </summary>
    private static readonly pb::MessageParser<DumpStreamInputInfo> _parser = new pb::MessageParser<DumpStreamInputInfo>(() => new DumpStreamInputInfo());
    /// <summary>
    /// Holds fields whose tags this class does not recognize. It stays null until one is read or
    /// merged, which is why writing, sizing and hashing check it first.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    public static pb::MessageParser<DumpStreamInputInfo> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor
    {
        get { return global::ElleLio.GRPC.ControllerReflection.Descriptor.MessageTypes[73]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor
    {
        get { return Descriptor; }
    }

    public DumpStreamInputInfo()
    {
    }

    public DumpStreamInputInfo(DumpStreamInputInfo other) : this()
    {
        currentFormat_ = other.currentFormat_;
        avbInterfaceIndex_ = other.avbInterfaceIndex_;
        // Cloning the list gives the copy its own storage, so later adds to either object do not
        // show in the other.
        redundantIndexes_ = other.redundantIndexes_.Clone();
        _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    public DumpStreamInputInfo Clone()
    {
        return new DumpStreamInputInfo(this);
    }

    /// <summary>Field number for the "current_format" field.</summary>
    public const int CurrentFormatFieldNumber = 1;
    private ulong currentFormat_;
    public ulong CurrentFormat
    {
        get { return currentFormat_; }
        set { currentFormat_ = value; }
    }

    /// <summary>Field number for the "avb_interface_index" field.</summary>
    public const int AvbInterfaceIndexFieldNumber = 2;
    private uint avbInterfaceIndex_;
    public uint AvbInterfaceIndex
    {
        get { return avbInterfaceIndex_; }
        set { avbInterfaceIndex_ = value; }
    }

    /// <summary>Field number for the "redundant_indexes" field.</summary>
    public const int RedundantIndexesFieldNumber = 3;
    /// <summary>
    /// The codec carries tag 26 (field 3, length-delimited), so the list is written as one packed
    /// block.
    /// </summary>
    private static readonly pb::FieldCodec<uint> _repeated_redundantIndexes_codec
        = pb::FieldCodec.ForUInt32(26);
    /// <summary>
    /// The field is readonly and has no setter: callers change the list's contents but never
    /// replace the list.
    /// </summary>
    private readonly pbc::RepeatedField<uint> redundantIndexes_ = new pbc::RepeatedField<uint>();
    public pbc::RepeatedField<uint> RedundantIndexes
    {
        get { return redundantIndexes_; }
    }

    public override bool Equals(object other)
    {
        return Equals(other as DumpStreamInputInfo);
    }

    public bool Equals(DumpStreamInputInfo other)
    {
        if (ReferenceEquals(other, null))
        {
            return false;
        }
        if (ReferenceEquals(other, this))
        {
            return true;
        }
        if (CurrentFormat != other.CurrentFormat) return false;
        if (AvbInterfaceIndex != other.AvbInterfaceIndex) return false;
        if (!redundantIndexes_.Equals(other.redundantIndexes_)) return false;
        return Equals(_unknownFields, other._unknownFields);
    }

    public override int GetHashCode()
    {
        int hash = 1;
        // A zero field adds nothing to the hash, mirroring how the writer omits it.
        if (CurrentFormat != 0UL) hash ^= CurrentFormat.GetHashCode();
        if (AvbInterfaceIndex != 0) hash ^= AvbInterfaceIndex.GetHashCode();
        hash ^= redundantIndexes_.GetHashCode();
        if (_unknownFields != null)
        {
            hash ^= _unknownFields.GetHashCode();
        }
        return hash;
    }

    public override string ToString()
    {
        return pb::JsonFormatter.ToDiagnosticString(this);
    }

    public void WriteTo(pb::CodedOutputStream output)
    {
        output.WriteRawMessage(this);
    }

    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output)
    {
        // Tag 8 is field 1 with wire type 0 (varint). A zero value writes nothing at all.
        if (CurrentFormat != 0UL)
        {
            output.WriteRawTag(8);
            output.WriteUInt64(CurrentFormat);
        }
        if (AvbInterfaceIndex != 0)
        {
            output.WriteRawTag(16);
            output.WriteUInt32(AvbInterfaceIndex);
        }
        redundantIndexes_.WriteTo(ref output, _repeated_redundantIndexes_codec);
        if (_unknownFields != null)
        {
            _unknownFields.WriteTo(ref output);
        }
    }

    public int CalculateSize()
    {
        int size = 0;
        if (CurrentFormat != 0UL)
        {
            // This counts one tag byte plus the varint length. For example, a CurrentFormat of 300
            // takes two varint bytes, adding 3 in total.
            size += 1 + pb::CodedOutputStream.ComputeUInt64Size(CurrentFormat);
        }
        if (AvbInterfaceIndex != 0)
        {
            size += 1 + pb::CodedOutputStream.ComputeUInt32Size(AvbInterfaceIndex);
        }
        size += redundantIndexes_.CalculateSize(_repeated_redundantIndexes_codec);
        if (_unknownFields != null)
        {
            size += _unknownFields.CalculateSize();
        }
        return size;
    }

    public void MergeFrom(DumpStreamInputInfo other)
    {
        if (other == null)
        {
            return;
        }
        // Only nonzero scalars overwrite, so merging can never reset a field to zero. List entries
        // are appended, not replaced.
        if (other.CurrentFormat != 0UL)
        {
            CurrentFormat = other.CurrentFormat;
        }
        if (other.AvbInterfaceIndex != 0)
        {
            AvbInterfaceIndex = other.AvbInterfaceIndex;
        }
        redundantIndexes_.Add(other.redundantIndexes_);
        _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    public void MergeFrom(pb::CodedInputStream input)
    {
        input.ReadRawMessage(this);
    }

    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input)
    {
        uint tag;
        // ReadTag returns 0 at the end of input, which ends the loop.
        while ((tag = input.ReadTag()) != 0)
        {
            // Wire type 4 marks an end-group tag. Returning here stops parsing at the end of an
            // enclosing group.
            if ((tag & 7) == 4)
            {
                return;
            }
            switch (tag)
            {
                default:
                    // Unrecognized fields are kept rather than dropped, so they are written back
                    // out unchanged.
                    _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                    break;
                case 8:
                {
                    CurrentFormat = input.ReadUInt64();
                    break;
                }
                case 16:
                {
                    AvbInterfaceIndex = input.ReadUInt32();
                    break;
                }
                // Field 3 is accepted both packed (26, length-delimited) and as separate varints
                // (24), so either encoding parses.
                case 26:
                case 24:
                {
                    redundantIndexes_.AddEntriesFrom(ref input, _repeated_redundantIndexes_codec);
                    break;
                }
            }
        }
    }
}
#endregion
}
