/*
 * Defines a protobuf message that carries a reference entity id, a list of follower entity ids and
 * an optional clock frequency enum. Serialization, sizing, equality and merging each treat the
 * three fields the same way. The id is written only when non-zero. Followers are written as a
 * packed list. The clock frequency is written only when its presence bit is set. Stream parsing
 * and writing go through the IBufferMessage methods, and the CodedInputStream and
 * CodedOutputStream entry points forward to them.
 */
using System;
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
namespace ElleLio.GRPC
{
    [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
    public sealed partial class SelectClockDomainReferenceRequest : pb::IMessage<SelectClockDomainReferenceRequest>, pb::IMessage, global::System.IEquatable<SelectClockDomainReferenceRequest>, pb::IDeepCloneable<SelectClockDomainReferenceRequest>, pb::IBufferMessage
    {
        /// <summary>
        /// Shared parser whose factory creates empty instances for ParseFrom calls to fill.
        /// </summary>
        private static readonly pb::MessageParser<SelectClockDomainReferenceRequest> _parser
            = new pb::MessageParser<SelectClockDomainReferenceRequest>(() => new SelectClockDomainReferenceRequest());

        /// <summary>
        /// Holds fields with unrecognised tags so they survive a parse and re-serialize; stays null
        /// until one is read or merged.
        /// </summary>
        private pb::UnknownFieldSet _unknownFields;
        /// <summary>
        /// Bit 0 records whether clock_frequency has been explicitly assigned; no other bit is
        /// used.
        /// </summary>
        private int _hasBits0;

        public static pb::MessageParser<SelectClockDomainReferenceRequest> Parser { get { return _parser; } }

        public static pbr::MessageDescriptor Descriptor
        {
            // Looks up the tenth message type in the generated file descriptor, so it depends on
            // declaration order there.
            get { return global::ElleLio.GRPC.ControllerReflection.Descriptor.MessageTypes[9]; }
        }

        pbr::MessageDescriptor pb::IMessage.Descriptor
        {
            get { return Descriptor; }
        }

        public SelectClockDomainReferenceRequest Clone()
        {
            return new SelectClockDomainReferenceRequest(this);
        }

        /// <summary>Field number for the "reference_entity_id" field.</summary>
        public const int ReferenceEntityIdFieldNumber = 1;
        /// <summary>
        /// Zero means unset: a zero value is neither written nor copied by MergeFrom.
        /// </summary>
        private ulong referenceEntityId_;
        public ulong ReferenceEntityId
        {
            get { return referenceEntityId_; }
            set { referenceEntityId_ = value; }
        }

        /// <summary>Field number for the "followers_entity_id_list" field.</summary>
        public const int FollowersEntityIdListFieldNumber = 2;
        /// <summary>
        /// Tag 18 is field 2 with length-delimited wire type, so the list is written packed, as one
        /// length prefix followed by varints.
        /// </summary>
        private static readonly pb::FieldCodec<ulong> _repeated_followersEntityIdList_codec
            = pb::FieldCodec.ForUInt64(18);
        private readonly pbc::RepeatedField<ulong> followersEntityIdList_ = new pbc::RepeatedField<ulong>();
        public pbc::RepeatedField<ulong> FollowersEntityIdList
        {
            get { return followersEntityIdList_; }
        }

        /// <summary>Field number for the "clock_frequency" field.</summary>
        public const int ClockFrequencyFieldNumber = 4;
        private static readonly global::ElleLio.GRPC.ClockDomainReferenceClock ClockFrequencyDefaultValue = global::ElleLio.GRPC.ClockDomainReferenceClock.Crf480KHz;
        private global::ElleLio.GRPC.ClockDomainReferenceClock clockFrequency_;
        public global::ElleLio.GRPC.ClockDomainReferenceClock ClockFrequency
        {
            // When the bit is clear, the getter returns Crf480KHz, whatever value is stored in
            // clockFrequency_.
            get { if ((_hasBits0 & 1) != 0) { return clockFrequency_; } else { return ClockFrequencyDefaultValue; } }
            set
            {
                _hasBits0 |= 1;
                clockFrequency_ = value;
            }
        }

        /// <summary>Gets whether the "clock_frequency" field is set</summary>
        public bool HasClockFrequency
        {
            get { return (_hasBits0 & 1) != 0; }
        }

        /// <summary>Clears the value of the "clock_frequency" field</summary>
        public void ClearClockFrequency()
        {
            // Only the presence bit is cleared; the stale backing value is ignored by the getter
            // afterwards.
            _hasBits0 &= ~1;
        }

        public override bool Equals(object other)
        {
            return Equals(other as SelectClockDomainReferenceRequest);
        }

        public bool Equals(SelectClockDomainReferenceRequest other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }
            if (ReferenceEquals(other, this))
            {
                return true;
            }
            if (ReferenceEntityId != other.ReferenceEntityId) return false;
            if (!followersEntityIdList_.Equals(other.followersEntityIdList_)) return false;
            // Compares through the getter, so an unset field reads as Crf480KHz here.
            if (ClockFrequency != other.ClockFrequency) return false;
            return Equals(_unknownFields, other._unknownFields);
        }

        public override int GetHashCode()
        {
            int hash = 1;
            // Zero is skipped, which makes an unset id hash the same as an id of zero.
            if (ReferenceEntityId != 0UL) hash ^= ReferenceEntityId.GetHashCode();
            hash ^= followersEntityIdList_.GetHashCode();
            if (HasClockFrequency) hash ^= ClockFrequency.GetHashCode();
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
            if (ReferenceEntityId != 0UL)
            {
                // Tag 8 is field 1 with varint wire type, matching case 8 in InternalMergeFrom.
                output.WriteRawTag(8);
                output.WriteUInt64(ReferenceEntityId);
            }
            followersEntityIdList_.WriteTo(ref output, _repeated_followersEntityIdList_codec);
            if (HasClockFrequency)
            {
                // Tag 32 is field 4 with varint wire type; the enum is written as its int value.
                output.WriteRawTag(32);
                output.WriteEnum((int)ClockFrequency);
            }
            if (_unknownFields != null)
            {
                _unknownFields.WriteTo(ref output);
            }
        }

        public int CalculateSize()
        {
            int size = 0;
            if (ReferenceEntityId != 0UL)
            {
                // Each tag fits in one byte, hence the 1. For example, an id of 300 is a 2-byte
                // varint, giving 3 bytes.
                size += 1 + pb::CodedOutputStream.ComputeUInt64Size(ReferenceEntityId);
            }
            size += followersEntityIdList_.CalculateSize(_repeated_followersEntityIdList_codec);
            if (HasClockFrequency)
            {
                size += 1 + pb::CodedOutputStream.ComputeEnumSize((int)ClockFrequency);
            }
            if (_unknownFields != null)
            {
                size += _unknownFields.CalculateSize();
            }
            return size;
        }

        public void MergeFrom(SelectClockDomainReferenceRequest other)
        {
            if (other == null)
            {
                return;
            }
            if (other.ReferenceEntityId != 0UL)
            {
                ReferenceEntityId = other.ReferenceEntityId;
            }
            // Followers are appended rather than replaced, so merging concatenates the lists and
            // keeps duplicates.
            followersEntityIdList_.Add(other.followersEntityIdList_);
            if (other.HasClockFrequency)
            {
                ClockFrequency = other.ClockFrequency;
            }
            // Combines both unknown-field sets; the result stays null when both sides are null.
            _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        public void MergeFrom(pb::CodedInputStream input)
        {
            input.ReadRawMessage(this);
        }

        void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input)
        {
            uint tag;
            // A tag of 0 signals end of input and ends the loop.
            while ((tag = input.ReadTag()) != 0)
            {
                switch (tag)
                {
                    default:
                        // Wire type 4 is an end-group marker. Returning here stops parsing when
                        // this message is embedded as a group.
                        if ((tag & 7) == 4)
                        {
                            return;
                        }
                        // Any unmatched tag, including known field numbers arriving with an
                        // unexpected wire type, is kept as an unknown field.
                        _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                        break;
                    case 8:
                        {
                            // A later occurrence of field 1 overwrites an earlier one, so the last
                            // value wins.
                            ReferenceEntityId = input.ReadUInt64();
                            break;
                        }
                    case 18:
                    // Tag 16 is the unpacked varint form of field 2. Both it and the packed form
                    // are accepted, and AddEntriesFrom appends either one.
                    case 16:
                        {
                            followersEntityIdList_.AddEntriesFrom(ref input, _repeated_followersEntityIdList_codec);
                            break;
                        }
                    case 32:
                        {
                            // Assigning through the setter sets the presence bit. The int read is
                            // cast without checking it against defined enum members.
                            ClockFrequency = (global::ElleLio.GRPC.ClockDomainReferenceClock)input.ReadEnum();
                            break;
                        }
                }
            }
        }
    }
}
