#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace ElleLio.GRPC {

  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed partial class DeviceSystemID : pb::IMessage<DeviceSystemID>
      , pb::IMessage
      , global::System.IEquatable<DeviceSystemID>, pb::IDeepCloneable<DeviceSystemID>
  #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
      , pb::IBufferMessage
  #endif
  {
    private static pb::MessageParser<DeviceSystemID> _parser;

    private pb::UnknownFieldSet _unknownFields;

    private int _hasBits0;

    /// <summary>Field number for the "is_supported" field.</summary>
    public const int IsSupportedFieldNumber = 1;
    private bool isSupported_;

    /// <summary>Field number for the "id" field.</summary>
    public const int IdFieldNumber = 2;
    private static ulong IdDefaultValue;

    private ulong id_;

    /// <summary>Field number for the "name" field.</summary>
    public const int NameFieldNumber = 3;
    private static string NameDefaultValue;

    private string name_;

    private static nint[] methodHandles;

    private static void InitializeStatics(ref int next, ref int exit, ref int reserved, ref object result) {
            _parser = new pb::MessageParser<DeviceSystemID>(() => new DeviceSystemID());
            IdDefaultValue = 0ul;
            char[] emptyChars = new char[0];
            object boxed = emptyChars;
            result = boxed;
            NameDefaultValue = new string(emptyChars);
            exit = 0;
        }

    private static pb::MessageParser<DeviceSystemID> GetParser(ref int next, ref int exit, ref int reserved) {
            pb::MessageParser<DeviceSystemID> parser = _parser;
            exit = 1;
            return parser;
        }

    private static Google.Protobuf.Reflection.MessageDescriptor GetDescriptor(ref int next, ref int exit, ref int reserved) {
            Google.Protobuf.Reflection.MessageDescriptor descriptor = ControllerReflection.Descriptor.MessageTypes[69];
            exit = 0;
            return descriptor;
        }

    private static Google.Protobuf.Reflection.MessageDescriptor GetMessageDescriptor(ref int next, ref int exit, ref int reserved) {
            Google.Protobuf.Reflection.MessageDescriptor descriptor = Descriptor;
            exit = 0;
            return descriptor;
        }

    private static DeviceSystemID CloneMessage(ref int next, ref int exit, ref int reserved, DeviceSystemID message) {
            DeviceSystemID copy = new DeviceSystemID(message);
            exit = 0;
            return copy;
        }

    private static bool GetIsSupported(ref int next, ref int exit, ref int reserved, DeviceSystemID message) {
            bool value = message.isSupported_;
            exit = 0;
            return value;
        }

    private static void SetIsSupported(ref int next, ref int exit, ref int reserved, DeviceSystemID message, bool value) {
            message.isSupported_ = value;
            exit = 0;
        }

    private static ulong GetIdCheck(ref int next, ref int exit, ref int reserved, DeviceSystemID message) {
            int branch;
            if ((message._hasBits0 & 1) != 0) branch = 0; else {
                branch = 1;
            }
            int target = branch * 1 + 9;
            next = target;
            ulong result = default;
            return result;
        }

    private static ulong GetIdField(ref int next, ref int exit, ref int reserved, DeviceSystemID message) {
            ulong value = message.id_;
            exit = 0;
            return value;
        }

    private static ulong GetIdDefault(ref int next, ref int exit, ref int reserved, DeviceSystemID message) {
            ulong value = IdDefaultValue;
            exit = 0;
            return value;
        }

    private static void SetId(ref int next, ref int exit, ref int reserved, DeviceSystemID message, ulong value) {
            message._hasBits0 = message._hasBits0 | 1;
            message.id_ = value;
            exit = 0;
        }

    private static bool GetHasId(ref int next, ref int exit, ref int reserved, DeviceSystemID message) {
            bool value = (message._hasBits0 & 1) != 0;
            exit = 0;
            return value;
        }

    private static void ClearIdBit(ref int next, ref int exit, ref int reserved, DeviceSystemID message) {
            message._hasBits0 = message._hasBits0 & -2;
            exit = 0;
        }

    private static string GetName(ref int next, ref int exit, ref int reserved, DeviceSystemID message) {
            string value = message.name_;
            if (value == null) {
                value = NameDefaultValue;
            }
            exit = 0;
            return value;
        }

    private static bool GetHasName(ref int next, ref int exit, ref int reserved, DeviceSystemID message) {
            bool value = message.name_ != null;
            exit = 0;
            return value;
        }

    private static void ClearNameField(ref int next, ref int exit, ref int reserved, DeviceSystemID message) {
            message.name_ = null;
            exit = 0;
        }

    private static bool EqualsObject(ref int next, ref int exit, ref int reserved, DeviceSystemID message, object other) {
            bool result = message.Equals(other as DeviceSystemID);
            exit = 0;
            return result;
        }

    private static bool EqualsNullCheck(ref int next, ref int exit, ref int reserved, DeviceSystemID other, DeviceSystemID self) {
            int branch;
            if (other == null) branch = 0; else {
                branch = 1;
            }
            int target = branch * 1 + 20;
            next = target;
            bool result = default;
            return result;
        }

    private static bool EqualsSameReferenceCheck(ref int next, ref int exit, ref int reserved, DeviceSystemID other, DeviceSystemID self) {
            int target = ((ReferenceEquals(other, self) ? 1 : 0) + -1) * -1 * 1 + 22;
            next = target;
            bool result = default;
            return result;
        }

    private static bool EqualsIsSupportedCheck(ref int next, ref int exit, ref int reserved, DeviceSystemID other, DeviceSystemID self) {
            int target = (self.IsSupported == other.IsSupported ? 1 : 0) * 1 + 24;
            next = target;
            bool result = default;
            return result;
        }

    private static bool EqualsIdCheck(ref int next, ref int exit, ref int reserved, DeviceSystemID other, DeviceSystemID self) {
            int target = (self.Id == other.Id ? 1 : 0) * 1 + 26;
            next = target;
            bool result = default;
            return result;
        }

    private static bool EqualsNameCheck(ref int next, ref int exit, ref int reserved, DeviceSystemID other, DeviceSystemID self) {
            int branch;
            if (self.Name != other.Name) branch = 0; else {
                branch = 1;
            }
            int target = branch * 1 + 28;
            next = target;
            bool result = default;
            return result;
        }

    private static bool EqualsUnknownFields(ref int next, ref int exit, ref int reserved, DeviceSystemID other, DeviceSystemID self) {
            bool result = object.Equals(self._unknownFields, other._unknownFields);
            exit = 0;
            return result;
        }

    private static bool EqualsReturnFalse(ref int next, ref int exit, ref int reserved, DeviceSystemID other, DeviceSystemID self) {
            bool result = false;
            exit = 0;
            return result;
        }

    private static bool EqualsReturnFalseAgain(ref int next, ref int exit, ref int reserved, DeviceSystemID other, DeviceSystemID self) {
            bool result = false;
            exit = 0;
            return result;
        }

    private static bool EqualsReturnTrue(ref int next, ref int exit, ref int reserved, DeviceSystemID other, DeviceSystemID self) {
            bool result = true;
            exit = 0;
            return result;
        }

    private static bool EqualsReturnFalseLate(ref int next, ref int exit, ref int reserved, DeviceSystemID other, DeviceSystemID self) {
            bool result = false;
            exit = 0;
            return result;
        }

    private static bool EqualsReturnFalseFinal(ref int next, ref int exit, ref int reserved, DeviceSystemID other, DeviceSystemID self) {
            bool result = false;
            exit = 0;
            return result;
        }

    private static int HashStart(ref int next, ref int exit, ref int reserved, ref int hash, ref bool isSupportedValue, ref ulong idValue, DeviceSystemID message) {
            int initial = 1;
            hash = initial;
            int branch;
            if (message.IsSupported) branch = 0; else {
                branch = 1;
            }
            int target = branch * 1 + 31;
            next = target;
            int result = default;
            return result;
        }

    private static int HashIsSupported(ref int next, ref int exit, ref int reserved, ref int hash, ref bool isSupportedValue, ref ulong idValue, DeviceSystemID message) {
            int previous = hash;
            bool value = message.IsSupported;
            isSupportedValue = value;
            int combined = previous ^ isSupportedValue.GetHashCode();
            hash = combined;
            int branch;
            if (message.HasId) branch = 0; else {
                branch = 1;
            }
            int target = branch * 1 + 33;
            next = target;
            int result = default;
            return result;
        }

    private static int HashIdCheck(ref int next, ref int exit, ref int reserved, ref int hash, ref bool isSupportedValue, ref ulong idValue, DeviceSystemID message) {
            int branch;
            if (message.HasId) branch = 0; else {
                branch = 1;
            }
            int target = branch * 1 + 33;
            next = target;
            int result = default;
            return result;
        }

    private static int HashId(ref int next, ref int exit, ref int reserved, ref int hash, ref bool isSupportedValue, ref ulong idValue, DeviceSystemID message) {
            int previous = hash;
            ulong value = message.Id;
            idValue = value;
            int combined = previous ^ idValue.GetHashCode();
            hash = combined;
            int branch;
            if (message.HasName) branch = 0; else {
                branch = 1;
            }
            int target = branch * 1 + 35;
            next = target;
            int result = default;
            return result;
        }

    private static int HashNameCheck(ref int next, ref int exit, ref int reserved, ref int hash, ref bool isSupportedValue, ref ulong idValue, DeviceSystemID message) {
            int branch;
            if (message.HasName) branch = 0; else {
                branch = 1;
            }
            int target = branch * 1 + 35;
            next = target;
            int result = default;
            return result;
        }

    private static int HashName(ref int next, ref int exit, ref int reserved, ref int hash, ref bool isSupportedValue, ref ulong idValue, DeviceSystemID message) {
            int combined = hash ^ message.Name.GetHashCode();
            hash = combined;
            int branch;
            if (message._unknownFields != null) branch = 0; else {
                branch = 1;
            }
            int target = branch * 1 + 37;
            next = target;
            int result = default;
            return result;
        }

    private static int HashUnknownFieldsCheck(ref int next, ref int exit, ref int reserved, ref int hash, ref bool isSupportedValue, ref ulong idValue, DeviceSystemID message) {
            int branch;
            if (message._unknownFields != null) branch = 0; else {
                branch = 1;
            }
            int target = branch * 1 + 37;
            next = target;
            int result = default;
            return result;
        }

    private static int HashUnknownFields(ref int next, ref int exit, ref int reserved, ref int hash, ref bool isSupportedValue, ref ulong idValue, DeviceSystemID message) {
            int combined = hash ^ message._unknownFields.GetHashCode();
            hash = combined;
            int result = hash;
            exit = 0;
            return result;
        }

    private static int HashReturn(ref int next, ref int exit, ref int reserved, ref int hash, ref bool isSupportedValue, ref ulong idValue, DeviceSystemID message) {
            int result = hash;
            exit = 0;
            return result;
        }

    private static string FormatToString(ref int next, ref int exit, ref int reserved, DeviceSystemID message) {
            string text = Google.Protobuf.JsonFormatter.ToDiagnosticString(message);
            exit = 0;
            return text;
        }

    private static void WriteToStream(ref int next, ref int exit, ref int reserved, Google.Protobuf.CodedOutputStream output, DeviceSystemID message) {
            output.WriteRawMessage(message);
            exit = 0;
        }

    private static void WriteIsSupportedCheck(ref int next, ref int exit, ref int reserved, DeviceSystemID message, ref Google.Protobuf.WriteContext output) {
            int branch;
            if (message.IsSupported) branch = 0; else {
                branch = 1;
            }
            int target = branch * 1 + 42;
            next = target;
        }

    private static void WriteIsSupported(ref int next, ref int exit, ref int reserved, DeviceSystemID message, ref Google.Protobuf.WriteContext output) {
            output.WriteRawTag(8);
            output.WriteBool(message.IsSupported);
            int branch;
            if (message.HasId) branch = 0; else {
                branch = 1;
            }
            int target = branch * 1 + 44;
            next = target;
        }

    private static void WriteIdCheck(ref int next, ref int exit, ref int reserved, DeviceSystemID message, ref Google.Protobuf.WriteContext output) {
            int branch;
            if (message.HasId) branch = 0; else {
                branch = 1;
            }
            int target = branch * 1 + 44;
            next = target;
        }

    private static void WriteId(ref int next, ref int exit, ref int reserved, DeviceSystemID message, ref Google.Protobuf.WriteContext output) {
            output.WriteRawTag(16);
            output.WriteUInt64(message.Id);
            int branch;
            if (message.HasName) branch = 0; else {
                branch = 1;
            }
            int target = branch * 1 + 46;
            next = target;
        }

    private static void WriteNameCheck(ref int next, ref int exit, ref int reserved, DeviceSystemID message, ref Google.Protobuf.WriteContext output) {
            int branch;
            if (message.HasName) branch = 0; else {
                branch = 1;
            }
            int target = branch * 1 + 46;
            next = target;
        }

    private static void WriteName(ref int next, ref int exit, ref int reserved, DeviceSystemID message, ref Google.Protobuf.WriteContext output) {
            output.WriteRawTag(26);
            output.WriteString(message.Name);
            int branch;
            if (message._unknownFields != null) branch = 0; else {
                branch = 1;
            }
            int target = branch * 1 + 48;
            next = target;
        }

    private static void WriteUnknownFieldsCheck(ref int next, ref int exit, ref int reserved, DeviceSystemID message, ref Google.Protobuf.WriteContext output) {
            int branch;
            if (message._unknownFields != null) branch = 0; else {
                branch = 1;
            }
            int target = branch * 1 + 48;
            next = target;
        }

    private static void WriteUnknownFields(ref int next, ref int exit, ref int reserved, DeviceSystemID message, ref Google.Protobuf.WriteContext output) {
            message._unknownFields.WriteTo(ref output);
            exit = 0;
        }

    private static void WriteEnd(ref int next, ref int exit, ref int reserved, DeviceSystemID message, ref Google.Protobuf.WriteContext output) {
        exit = 0;
    }

    private static int SizeStart(ref int next, ref int exit, ref int reserved, ref int size, DeviceSystemID message) {
            int initial = 0;
            size = initial;
            int branch;
            if (message.IsSupported) branch = 0; else {
                branch = 1;
            }
            int target = branch * 1 + 51;
            next = target;
            int result = default;
            return result;
        }

    private static int SizeIsSupported(ref int next, ref int exit, ref int reserved, ref int size, DeviceSystemID message) {
            int updated = size + 2;
            size = updated;
            int branch;
            if (message.HasId) branch = 0; else {
                branch = 1;
            }
            int target = branch * 1 + 53;
            next = target;
            int result = default;
            return result;
        }

    private static int SizeIdCheck(ref int next, ref int exit, ref int reserved, ref int size, DeviceSystemID message) {
            int branch;
            if (message.HasId) branch = 0; else {
                branch = 1;
            }
            int target = branch * 1 + 53;
            next = target;
            int result = default;
            return result;
        }

    private static int SizeId(ref int next, ref int exit, ref int reserved, ref int size, DeviceSystemID message) {
            int updated = size + (1 + Google.Protobuf.CodedOutputStream.ComputeUInt64Size(message.Id));
            size = updated;
            int branch;
            if (message.HasName) branch = 0; else {
                branch = 1;
            }
            int target = branch * 1 + 55;
            next = target;
            int result = default;
            return result;
        }

    private static int SizeNameCheck(ref int next, ref int exit, ref int reserved, ref int size, DeviceSystemID message) {
            int branch;
            if (message.HasName) branch = 0; else {
                branch = 1;
            }
            int target = branch * 1 + 55;
            next = target;
            int result = default;
            return result;
        }

    private static int SizeName(ref int next, ref int exit, ref int reserved, ref int size, DeviceSystemID message) {
            int updated = size + (1 + Google.Protobuf.CodedOutputStream.ComputeStringSize(message.Name));
            size = updated;
            int branch;
            if (message._unknownFields != null) branch = 0; else {
                branch = 1;
            }
            int target = branch * 1 + 57;
            next = target;
            int result = default;
            return result;
        }

    private static int SizeUnknownFieldsCheck(ref int next, ref int exit, ref int reserved, ref int size, DeviceSystemID message) {
            int branch;
            if (message._unknownFields != null) branch = 0; else {
                branch = 1;
            }
            int target = branch * 1 + 57;
            next = target;
            int result = default;
            return result;
        }

    private static int SizeUnknownFields(ref int next, ref int exit, ref int reserved, ref int size, DeviceSystemID message) {
            int updated = size + message._unknownFields.CalculateSize();
            size = updated;
            int result = size;
            exit = 0;
            return result;
        }

    private static int SizeReturn(ref int next, ref int exit, ref int reserved, ref int size, DeviceSystemID message) {
            int result = size;
            exit = 0;
            return result;
        }

    private static void MergeNullCheck(ref int next, ref int exit, ref int reserved, DeviceSystemID other, DeviceSystemID self) {
            int branch;
            if (other == null) branch = 0; else {
                branch = 1;
            }
            int target = branch * 1 + 60;
            next = target;
        }

    private static void MergeReturn(ref int next, ref int exit, ref int reserved, DeviceSystemID other, DeviceSystemID self) {
            exit = 0;
        }

    private static void MergeIsSupportedCheck(ref int next, ref int exit, ref int reserved, DeviceSystemID other, DeviceSystemID self) {
            int branch;
            if (other.IsSupported) branch = 0; else {
                branch = 1;
            }
            int target = branch * 1 + 62;
            next = target;
        }

    private static void MergeIsSupported(ref int next, ref int exit, ref int reserved, DeviceSystemID other, DeviceSystemID self) {
            self.IsSupported = other.IsSupported;
            int branch;
            if (other.HasId) branch = 0; else {
                branch = 1;
            }
            int target = branch * 1 + 64;
            next = target;
        }

    private static void MergeIdCheck(ref int next, ref int exit, ref int reserved, DeviceSystemID other, DeviceSystemID self) {
            int branch;
            if (other.HasId) branch = 0; else {
                branch = 1;
            }
            int target = branch * 1 + 64;
            next = target;
        }

    private static void MergeId(ref int next, ref int exit, ref int reserved, DeviceSystemID other, DeviceSystemID self) {
            self.Id = other.Id;
            int branch;
            if (other.HasName) branch = 0; else {
                branch = 1;
            }
            int target = branch * 1 + 66;
            next = target;
        }

    private static void MergeNameCheck(ref int next, ref int exit, ref int reserved, DeviceSystemID other, DeviceSystemID self) {
            int branch;
            if (other.HasName) branch = 0; else {
                branch = 1;
            }
            int target = branch * 1 + 66;
            next = target;
        }

    private static void MergeName(ref int next, ref int exit, ref int reserved, DeviceSystemID other, DeviceSystemID self) {
            self.Name = other.Name;
            self._unknownFields = Google.Protobuf.UnknownFieldSet.MergeFrom(self._unknownFields, other._unknownFields);
            exit = 0;
        }

    private static void MergeUnknownFields(ref int next, ref int exit, ref int reserved, DeviceSystemID other, DeviceSystemID self) {
            self._unknownFields = Google.Protobuf.UnknownFieldSet.MergeFrom(self._unknownFields, other._unknownFields);
            exit = 0;
        }

    private static void MergeFromStream(ref int next, ref int exit, ref int reserved, Google.Protobuf.CodedInputStream input, DeviceSystemID message) {
            input.ReadRawMessage(message);
            exit = 0;
        }

    private static void ParseReadTag(ref int next, ref int exit, ref int reserved, ref uint tag, DeviceSystemID message, ref Google.Protobuf.ParseContext input) {
            uint readTag = input.ReadTag();
            uint current = readTag;
            tag = current;
            int branch;
            if (readTag == 0u) branch = 0; else {
                branch = 1;
            }
            int target = branch * -10 + 80;
            next = target;
        }

    private static void ParseEndGroupCheck(ref int next, ref int exit, ref int reserved, ref uint tag, DeviceSystemID message, ref Google.Protobuf.ParseContext input) {
            int target = (((tag & 7u) == 4u ? 1 : 0) + -1) * -1 * 1 + 71;
            next = target;
        }

    private static void ParseIsSupportedTagCheck(ref int next, ref int exit, ref int reserved, ref uint tag, DeviceSystemID message, ref Google.Protobuf.ParseContext input) {
            int target = (tag == 8u ? 1 : 0) * 3 + 73;
            next = target;
        }

    private static void ParseIdTagCheck(ref int next, ref int exit, ref int reserved, ref uint tag, DeviceSystemID message, ref Google.Protobuf.ParseContext input) {
            int target = (tag == 16u ? 1 : 0) * 3 + 74;
            next = target;
        }

    private static void ParseNameTagCheck(ref int next, ref int exit, ref int reserved, ref uint tag, DeviceSystemID message, ref Google.Protobuf.ParseContext input) {
            int target = (tag == 26u ? 1 : 0) * 3 + 75;
            next = target;
        }

    private static void ParseIsSupported(ref int next, ref int exit, ref int reserved, ref uint tag, DeviceSystemID message, ref Google.Protobuf.ParseContext input) {
            message.IsSupported = input.ReadBool();
            next = 79;
        }

    private static void ParseId(ref int next, ref int exit, ref int reserved, ref uint tag, DeviceSystemID message, ref Google.Protobuf.ParseContext input) {
            message.Id = input.ReadUInt64();
            next = 79;
        }

    private static void ParseName(ref int next, ref int exit, ref int reserved, ref uint tag, DeviceSystemID message, ref Google.Protobuf.ParseContext input) {
            message.Name = input.ReadString();
            uint readTag = input.ReadTag();
            uint current = readTag;
            tag = current;
            int branch;
            if (readTag == 0u) branch = 0; else {
                branch = 1;
            }
            int target = branch * -10 + 80;
            next = target;
        }

    private static void ParseUnknownField(ref int next, ref int exit, ref int reserved, ref uint tag, DeviceSystemID message, ref Google.Protobuf.ParseContext input) {
            message._unknownFields = Google.Protobuf.UnknownFieldSet.MergeFieldFrom(message._unknownFields, ref input);
            next = 79;
        }

    private static void ParseContinue(ref int next, ref int exit, ref int reserved, ref uint tag, DeviceSystemID message, ref Google.Protobuf.ParseContext input) {
            next = 79;
        }

    private static void ParseEndGroup(ref int next, ref int exit, ref int reserved, ref uint tag, DeviceSystemID message, ref Google.Protobuf.ParseContext input) {
            exit = 0;
        }

    private static void ParseEnd(ref int next, ref int exit, ref int reserved, ref uint tag, DeviceSystemID message, ref Google.Protobuf.ParseContext input) {
            exit = 0;
        }
  }
}

#endregion Designer generated code
