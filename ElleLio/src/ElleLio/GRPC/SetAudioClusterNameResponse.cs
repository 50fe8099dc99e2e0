/*
 * Represents a protobuf message that declares no fields of its own, so its whole content is
 * whatever unknown fields arrive on the wire. Parsing puts every tag into one unknown field set,
 * and writing, sizing, merging, equality and hashing all work on that same set. An instance
 * holding nothing has size zero and equals any other empty instance.
 */
using System;
using System.Diagnostics;
using Google.Protobuf;
using Google.Protobuf.Reflection;

namespace ElleLio.GRPC;

[DebuggerDisplay("{ToString(),nq}")]
public sealed partial class SetAudioClusterNameResponse
    : IMessage<SetAudioClusterNameResponse>,
        IMessage,
        IEquatable<SetAudioClusterNameResponse>,
        IDeepCloneable<SetAudioClusterNameResponse>,
        IBufferMessage
{
    private static readonly MessageParser<SetAudioClusterNameResponse> _parser = new(() => new SetAudioClusterNameResponse());

    /// <summary>
    /// Stays null until a parse or merge brings in a field, so every reader checks for null first.
    /// </summary>
    private UnknownFieldSet _unknownFields;

    public static MessageParser<SetAudioClusterNameResponse> Parser
    {
        get { return _parser; }
    }

    public static MessageDescriptor Descriptor
    {
        // This message is the fourth message type in the audio cluster reflection descriptor.
        get { return AudioClusterReflection.Descriptor.MessageTypes[3]; }
    }

    MessageDescriptor IMessage.Descriptor
    {
        get { return Descriptor; }
    }

    public SetAudioClusterNameResponse Clone()
    {
        return new SetAudioClusterNameResponse(this);
    }

    public override bool Equals(object other)
    {
        return Equals(other as SetAudioClusterNameResponse);
    }

    public bool Equals(SetAudioClusterNameResponse other)
    {
        if (ReferenceEquals(other, null))
        {
            return false;
        }

        if (ReferenceEquals(other, this))
        {
            return true;
        }

        // Two null sets compare equal, so two empty responses are equal.
        return Equals(_unknownFields, other._unknownFields);
    }

    public override int GetHashCode()
    {
        // Every empty response hashes to 1, which keeps hashing consistent with the equality rule
        // above.
        int hash = 1;
        if (_unknownFields != null)
        {
            hash ^= _unknownFields.GetHashCode();
        }

        return hash;
    }

    public override string ToString()
    {
        return JsonFormatter.ToDiagnosticString(this);
    }

    public void WriteTo(CodedOutputStream output)
    {
        output.WriteRawMessage(this);
    }

    void IBufferMessage.InternalWriteTo(ref WriteContext output)
    {
        if (_unknownFields != null)
        {
            _unknownFields.WriteTo(ref output);
        }
    }

    public int CalculateSize()
    {
        int size = 0;
        if (_unknownFields != null)
        {
            size += _unknownFields.CalculateSize();
        }

        return size;
    }

    public void MergeFrom(SetAudioClusterNameResponse other)
    {
        if (other == null)
        {
            return;
        }

        // A null argument returns early above; otherwise the other message's unknown fields are
        // combined into this one's.
        _unknownFields = UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    public void MergeFrom(CodedInputStream input)
    {
        input.ReadRawMessage(this);
    }

    void IBufferMessage.InternalMergeFrom(ref ParseContext input)
    {
        uint tag;
        while ((tag = input.ReadTag()) != 0)
        {
            // Wire type 4 marks the end of a group, so parsing stops here and leaves that tag to
            // the enclosing group.
            if ((tag & 7) == 4)
            {
                return;
            }

            // No field is declared, so every field, whatever its number, is kept here rather than
            // dropped and can be written back out unchanged.
            _unknownFields = UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
        }
    }
}
