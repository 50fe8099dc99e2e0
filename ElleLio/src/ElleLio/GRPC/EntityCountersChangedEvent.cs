/*
 * Holds one entity id and a list of counter values as a protobuf message, and turns them to and
 * from the wire format. Parsing goes through Parser into MergeFrom(ref ParseContext), which reads
 * tag 8 into EntityId, appends each tag 18 entry to CounterValues and keeps any other field in
 * _unknownFields. Writing goes through WriteTo(ref WriteContext) in the same order, and
 * CalculateSize must count exactly the bytes it writes. Equals, GetHashCode and the copy
 * constructor all cover the same three pieces of state.
 */
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;

namespace ElleLio.GRPC
{
    [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
    public sealed partial class EntityCountersChangedEvent : pb::IMessage<EntityCountersChangedEvent>
        , pb::IBufferMessage
    {
        private static readonly pb::MessageParser<EntityCountersChangedEvent> _parser = new pb::MessageParser<EntityCountersChangedEvent>(() => new EntityCountersChangedEvent());
        private pb::UnknownFieldSet _unknownFields;

        public static pb::MessageParser<EntityCountersChangedEvent> Parser { get { return _parser; } }

        public static pbr::MessageDescriptor Descriptor {
          get { return global::ElleLio.GRPC.CountersReflection.Descriptor.MessageTypes[4]; }
        }

        pbr::MessageDescriptor pb::IMessage.Descriptor {
          get { return Descriptor; }
        }

        /// <summary>Field number for the "entity_id" field.</summary>
        public const int EntityIdFieldNumber = 1;
        private ulong entityId_;
        public ulong EntityId {
          get { return entityId_; }
          set {
            entityId_ = value;
          }
        }

        /// <summary>Field number for the "counter_values" field.</summary>
        public const int CounterValuesFieldNumber = 2;
        /// <summary>
        /// Tag 18 is field 2 shifted left three bits plus wire type 2 (length-delimited): 2*8+2 =
        /// 18.
        /// </summary>
        private static readonly pb::FieldCodec<global::ElleLio.GRPC.EntityCounterValue> _repeated_counterValues_codec
            = pb::FieldCodec.ForMessage(18, global::ElleLio.GRPC.EntityCounterValue.Parser);
        private readonly pbc::RepeatedField<global::ElleLio.GRPC.EntityCounterValue> counterValues_ = new pbc::RepeatedField<global::ElleLio.GRPC.EntityCounterValue>();
        public pbc::RepeatedField<global::ElleLio.GRPC.EntityCounterValue> CounterValues {
          get { return counterValues_; }
        }

        #region Constructors
        /// <summary>Constructor for use by parsing infrastructure only.</summary>
        public EntityCountersChangedEvent() {
        }

        /// <summary>Copy constructor</summary>
        public EntityCountersChangedEvent(EntityCountersChangedEvent other) : this() {
          entityId_ = other.entityId_;
          // The list is cloned, so adding to or removing from the copy's list leaves the
          // original's list unchanged.
          counterValues_ = other.counterValues_.Clone();
          _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
        }

        public EntityCountersChangedEvent Clone() {
          return new EntityCountersChangedEvent(this);
        }
        #endregion

        public override bool Equals(object other) {
          return Equals(other as EntityCountersChangedEvent);
        }

        public bool Equals(EntityCountersChangedEvent other) {
          if (ReferenceEquals(other, null)) {
            return false;
          }
          if (ReferenceEquals(other, this)) {
            return true;
          }
          if (EntityId != other.EntityId) return false;
          if (!counterValues_.Equals(other.counterValues_)) return false;
          return Equals(_unknownFields, other._unknownFields);
        }

        public override int GetHashCode() {
          int hash = 1;
          // A zero id is skipped here, just as CalculateSize and WriteTo skip it, because zero is
          // the proto3 default and is never written.
          if (EntityId != 0UL) hash ^= EntityId.GetHashCode();
          hash ^= counterValues_.GetHashCode();
          if (_unknownFields != null) {
            hash ^= _unknownFields.GetHashCode();
          }
          return hash;
        }

        public override string ToString() {
          return pb::JsonFormatter.ToDiagnosticString(this);
        }

        public int CalculateSize() {
          int size = 0;
          if (EntityId != 0UL) {
            // One byte for tag 8 plus the varint length of the id: for example, 300 takes two
            // varint bytes, for 3 in all.
            size += 1 + pb::CodedOutputStream.ComputeUInt64Size(EntityId);
          }
          size += counterValues_.CalculateSize(_repeated_counterValues_codec);
          if (_unknownFields != null) {
            size += _unknownFields.CalculateSize();
          }
          return size;
        }

        public void WriteTo(pb::CodedOutputStream output) {
          // WriteRawMessage calls back into WriteTo(ref WriteContext) below, so only that method
          // holds the field order.
          output.WriteRawMessage(this);
        }

        public void WriteTo(ref pb::WriteContext output) {
          if (EntityId != 0UL) {
            // Tag 8 is field 1 with wire type 0 (varint): 1*8+0 = 8.
            output.WriteRawTag(8);
            output.WriteUInt64(EntityId);
          }
          counterValues_.WriteTo(ref output, _repeated_counterValues_codec);
          if (_unknownFields != null) {
            _unknownFields.WriteTo(ref output);
          }
        }

        public void MergeFrom(EntityCountersChangedEvent other) {
          if (other == null) {
            return;
          }
          // A zero id in other is treated as unset and never clears this id, while counter values
          // from other are appended rather than replacing this list.
          if (other.EntityId != 0UL) {
            EntityId = other.EntityId;
          }
          counterValues_.Add(other.counterValues_);
          _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        public void MergeFrom(pb::CodedInputStream input) {
          // Reading is routed into MergeFrom(ref ParseContext), so fields already set are merged
          // with, not reset.
          input.ReadRawMessage(this);
        }

        public void MergeFrom(ref pb::ParseContext input) {
          uint tag;
          while ((tag = input.ReadTag()) != 0) {
          // Wire type 4 marks the end of a group, so parsing stops and returns to the caller that
          // opened the group.
          if ((tag & 7) == 4) {
            // Abort on any end group tag.
            return;
          }
          switch(tag) {
              default:
                // Unrecognised fields are kept, so writing this message out again carries them
                // along unchanged.
                _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                break;
              case 8: {
                EntityId = input.ReadUInt64();
                break;
              }
              case 18: {
                // Each tag 18 occurrence adds entries, so repeated occurrences in the input build
                // up in the list.
                counterValues_.AddEntriesFrom(ref input, _repeated_counterValues_codec);
                break;
              }
            }
          }
        }
    }
}
