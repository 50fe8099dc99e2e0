/*
 * Holds one network interface record (description, MAC address, alias, connected and enabled
 * flags, and a list of IP address strings) and implements its protobuf binary form: size
 * calculation, writing, parsing, merging, equality, hashing and cloning. Each operation is split
 * into small static steps that share the ref parameters nextState, exitCode and stateKey. A step
 * does one piece of work, then either stores the number of the following state in nextState or
 * sets exitCode to finish. Size and hash totals pass between steps through ref parameters, and
 * parse steps share the current tag. Write, size and hash steps visit the fields in field-number
 * order, then the unknown fields.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace ElleLio.GRPC {

  #region Messages
  /// <summary>
  /// gRPC message for MilanControllerGRPC.NetworkInterfaceDetails
  /// </summary>
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed partial class NetworkInterfaceDetails : pb::IMessage<NetworkInterfaceDetails>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Shared parser whose factory yields a fresh, empty instance for each message it reads;
    /// GetParser hands out this one object.
    /// </summary>
    private static readonly pb::MessageParser<NetworkInterfaceDetails> _parser = new pb::MessageParser<NetworkInterfaceDetails>(() => new NetworkInterfaceDetails());
    /// <summary>
    /// Holds wire fields whose tags match none of the six known fields. It has no initializer, so
    /// it starts null, which is why the size, hash and write steps test it for null before using
    /// it.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    /// <summary>Field number for the "Description" field.</summary>
    public const int DescriptionFieldNumber = 1;
    /// <summary>
    /// Starts as the empty string. The write, size, hash and merge steps all treat a zero-length
    /// value as unset and skip it, so an empty description never reaches the wire.
    /// </summary>
    private string description_ = "";

    /// <summary>Field number for the "MacAddress" field.</summary>
    public const int MacAddressFieldNumber = 2;
    /// <summary>
    /// Follows the same empty-means-unset rule as the description; it is written under tag 18,
    /// which is field 2 with the length-delimited wire type.
    /// </summary>
    private string macAddress_ = "";

    /// <summary>Field number for the "Alias" field.</summary>
    public const int AliasFieldNumber = 3;
    /// <summary>
    /// Follows the same empty-means-unset rule; its tag is 26, which is (3 &lt;&lt; 3) | 2.
    /// </summary>
    private string alias_ = "";

    /// <summary>Field number for the "IsConnected" field.</summary>
    public const int IsConnectedFieldNumber = 4;
    /// <summary>
    /// Defaults to false. A false flag counts as unset, so it is not written, adds nothing to the
    /// size, and a merge copies it only when the other message has it true.
    /// </summary>
    private bool isConnected_;

    /// <summary>Field number for the "IsEnabled" field.</summary>
    public const int IsEnabledFieldNumber = 5;
    /// <summary>
    /// Follows the same false-means-unset rule as the connected flag; tag 40 is field 5 with the
    /// varint wire type.
    /// </summary>
    private bool isEnabled_;

    /// <summary>Field number for the "IPAddresses" field.</summary>
    public const int IPAddressesFieldNumber = 6;
    /// <summary>
    /// Codec for field 6. Tag 50 is (6 &lt;&lt; 3) | 2, the length-delimited wire type, so each
    /// address string is written with its own tag and length prefix.
    /// </summary>
    private static readonly pb::FieldCodec<string> _repeated_iPAddresses_codec
        = pb::FieldCodec.ForString(50);
    /// <summary>
    /// Readonly and created once, so the same list instance lives as long as the message; parsing
    /// and merging append to it rather than replacing it.
    /// </summary>
    private readonly pbc::RepeatedField<string> iPAddresses_ = new pbc::RepeatedField<string>();

    /// <summary>
    /// Adds the encoded length of the unknown fields to the running size and returns the total,
    /// ending the run with exit code 0. It dereferences _unknownFields, so it must come only after
    /// a non-null test such as the one in SizeAddAddresses.
    /// </summary>
    private static int SizeAddUnknownFields(ref int nextState, ref int exitCode, ref int stateKey, ref int size, NetworkInterfaceDetails message)
    {
      int sum = size + message._unknownFields.CalculateSize();
      size = sum;
      int result = size;
      exitCode = 0;
      return result;
    }

    /// <summary>
    /// Writes tag 26 and then the alias string. It then picks state 57 when the connected flag is
    /// set or 58 when it is not, the same choice that WriteCheckConnected makes.
    /// </summary>
    private static void WriteAlias(ref int nextState, ref int exitCode, ref int stateKey, NetworkInterfaceDetails message, ref pb::WriteContext output)
    {
      output.WriteRawTag((byte)26);
      output.WriteString(message.Alias);
      int branch;
      if (message.IsConnected)
        branch = 0;
      else
      {
        branch = 1;
      }
      // The branch maps the test result onto a state number: true gives 0 * 1 + 57 = 57, and false
      // gives 1 * 1 + 57 = 58.
      int state = branch * 1 + 57;
      nextState = state;
    }

    /// <summary>
    /// Terminal equality step that reports the two messages as unequal and ends the run;
    /// ReturnNotEqual2 through ReturnNotEqual7 do exactly the same.
    /// </summary>
    private static bool ReturnNotEqual1(ref int nextState, ref int exitCode, ref int stateKey, NetworkInterfaceDetails other, NetworkInterfaceDetails current)
    {
      bool result = false;
      exitCode = 0;
      return result;
    }

    private static bool ReturnNotEqual2(ref int nextState, ref int exitCode, ref int stateKey, NetworkInterfaceDetails other, NetworkInterfaceDetails current)
    {
      bool result = false;
      exitCode = 0;
      return result;
    }

    /// <summary>
    /// Adds 2 bytes for the enabled flag (one tag byte, 40, and one varint byte for true), plus the
    /// encoded size of every address entry. It then goes to state 74 when unknown fields exist and
    /// to 75 when there are none. The returned int is only a placeholder, because the running total
    /// travels through size.
    /// </summary>
    private static int SizeAddEnabledAndAddresses(ref int nextState, ref int exitCode, ref int stateKey, ref int size, NetworkInterfaceDetails message)
    {
      int sum = size + 2;
      size = sum;
      sum = size + message.iPAddresses_.CalculateSize(_repeated_iPAddresses_codec);
      size = sum;
      int branch;
      if (message._unknownFields != null)
        branch = 0;
      else
      {
        branch = 1;
      }
      int state = branch * 1 + 74;
      nextState = state;
      int result = default;
      return result;
    }

    /// <summary>
    /// Tag 26 gives 1 * 7 + 97 = 104, and any other tag gives 97.
    /// </summary>
    private static void ParseCheckAliasTag(ref int nextState, ref int exitCode, ref int stateKey, ref uint tag, NetworkInterfaceDetails message, ref pb::ParseContext input)
    {
      int state = ((tag == 26u) ? 1 : 0) * 7 + 97;
      nextState = state;
    }

    /// <summary>
    /// Overwrites the current description with the other's value. It then tests the other's MAC
    /// address: non-empty gives state 81 and empty gives 82, the same pair MergeCheckMacAddress
    /// picks.
    /// </summary>
    private static void MergeDescription(ref int nextState, ref int exitCode, ref int stateKey, NetworkInterfaceDetails other, NetworkInterfaceDetails current)
    {
      current.Description = other.Description;
      int branch;
      if (other.MacAddress.Length != 0)
        branch = 0;
      else
      {
        branch = 1;
      }
      int state = branch * 1 + 81;
      nextState = state;
    }

    /// <summary>
    /// Terminal equality step that reports the two messages as equal.
    /// </summary>
    private static bool ReturnEqual(ref int nextState, ref int exitCode, ref int stateKey, NetworkInterfaceDetails other, NetworkInterfaceDetails current)
    {
      bool result = true;
      exitCode = 0;
      return result;
    }

    /// <summary>
    /// Reads a length-delimited string into the description, then continues at state 108, where
    /// every single-field parse step resumes.
    /// </summary>
    private static void ParseDescription(ref int nextState, ref int exitCode, ref int stateKey, ref uint tag, NetworkInterfaceDetails message, ref pb::ParseContext input)
    {
      message.Description = input.ReadString();
      nextState = 108;
    }

    /// <summary>
    /// XORs the address list's hash into the running hash, then goes to state 46 when unknown
    /// fields exist or 47 when they do not.
    /// </summary>
    private static int HashAddAddresses(ref int nextState, ref int exitCode, ref int stateKey, ref int hash, ref bool flag, NetworkInterfaceDetails message)
    {
      int combined = hash ^ message.iPAddresses_.GetHashCode();
      hash = combined;
      int branch;
      if (message._unknownFields != null)
        branch = 0;
      else
      {
        branch = 1;
      }
      int state = branch * 1 + 46;
      nextState = state;
      int result = default;
      return result;
    }

    /// <summary>
    /// A non-empty description on the other message gives state 79 and an empty one gives 80.
    /// Because of this test, an empty string never overwrites the current description.
    /// </summary>
    private static void MergeCheckDescription(ref int nextState, ref int exitCode, ref int stateKey, NetworkInterfaceDetails other, NetworkInterfaceDetails current)
    {
      int branch;
      if (other.Description.Length != 0)
        branch = 0;
      else
      {
        branch = 1;
      }
      int state = branch * 1 + 79;
      nextState = state;
    }

    /// <summary>
    /// Writes each address with its own tag 50 and writes nothing for an empty list. It then picks
    /// state 61 when unknown fields are present and 62 otherwise.
    /// </summary>
    private static void WriteAddresses(ref int nextState, ref int exitCode, ref int stateKey, NetworkInterfaceDetails message, ref pb::WriteContext output)
    {
      message.iPAddresses_.WriteTo(ref output, _repeated_iPAddresses_codec);
      int branch;
      if (message._unknownFields != null)
        branch = 0;
      else
      {
        branch = 1;
      }
      int state = branch * 1 + 61;
      nextState = state;
    }

    /// <summary>
    /// Uses the same address sizing and unknown-field test as SizeAddEnabledAndAddresses, but
    /// without the 2 bytes for the enabled flag.
    /// </summary>
    private static int SizeAddAddresses(ref int nextState, ref int exitCode, ref int stateKey, ref int size, NetworkInterfaceDetails message)
    {
      int sum = size + message.iPAddresses_.CalculateSize(_repeated_iPAddresses_codec);
      size = sum;
      int branch;
      if (message._unknownFields != null)
        branch = 0;
      else
      {
        branch = 1;
      }
      int state = branch * 1 + 74;
      nextState = state;
      int result = default;
      return result;
    }

    /// <summary>
    /// Tag 32 (field 4, varint) gives 1 * 6 + 99 = 105, and any other tag gives 99.
    /// </summary>
    private static void ParseCheckConnectedTag(ref int nextState, ref int exitCode, ref int stateKey, ref uint tag, NetworkInterfaceDetails message, ref pb::ParseContext input)
    {
      int state = ((tag == 32u) ? 1 : 0) * 6 + 99;
      nextState = state;
    }

    /// <summary>
    /// Writes tag 40 and the enabled flag before the addresses, so field 5 always precedes field 6
    /// on the wire. It then picks 61 or 62 by the same unknown-field test as WriteAddresses.
    /// </summary>
    private static void WriteEnabledAndAddresses(ref int nextState, ref int exitCode, ref int stateKey, NetworkInterfaceDetails message, ref pb::WriteContext output)
    {
      output.WriteRawTag((byte)40);
      output.WriteBool(message.IsEnabled);
      message.iPAddresses_.WriteTo(ref output, _repeated_iPAddresses_codec);
      int branch;
      if (message._unknownFields != null)
        branch = 0;
      else
      {
        branch = 1;
      }
      int state = branch * 1 + 61;
      nextState = state;
    }

    /// <summary>
    /// The enabled flag set gives state 72, and cleared gives 73.
    /// </summary>
    private static int SizeCheckEnabled(ref int nextState, ref int exitCode, ref int stateKey, ref int size, NetworkInterfaceDetails message)
    {
      int branch;
      if (message.IsEnabled)
        branch = 0;
      else
      {
        branch = 1;
      }
      int state = branch * 1 + 72;
      nextState = state;
      int result = default;
      return result;
    }

    /// <summary>
    /// Lets only a true flag be copied: the other's enabled flag set gives 87, and cleared gives
    /// 88.
    /// </summary>
    private static void MergeCheckEnabled(ref int nextState, ref int exitCode, ref int stateKey, NetworkInterfaceDetails other, NetworkInterfaceDetails current)
    {
      int branch;
      if (other.IsEnabled)
        branch = 0;
      else
      {
        branch = 1;
      }
      int state = branch * 1 + 87;
      nextState = state;
    }

    /// <summary>
    /// Reads a length-delimited string into the alias, then resumes at 108.
    /// </summary>
    private static void ParseAlias(ref int nextState, ref int exitCode, ref int stateKey, ref uint tag, NetworkInterfaceDetails message, ref pb::ParseContext input)
    {
      message.Alias = input.ReadString();
      nextState = 108;
    }

    /// <summary>
    /// Stores the value directly into the backing field and ends the run.
    /// </summary>
    private static void SetIsEnabled(ref int nextState, ref int exitCode, ref int stateKey, NetworkInterfaceDetails message, bool value)
    {
      message.isEnabled_ = value;
      exitCode = 0;
    }

    /// <summary>
    /// Returns the static Descriptor property and ends the run.
    /// </summary>
    private static pbr::MessageDescriptor GetMessageDescriptor(ref int nextState, ref int exitCode, ref int stateKey)
    {
      pbr::MessageDescriptor result = Descriptor;
      exitCode = 0;
      return result;
    }

    /// <summary>
    /// The enabled flag set gives 44, and cleared gives 45.
    /// </summary>
    private static int HashCheckEnabled(ref int nextState, ref int exitCode, ref int stateKey, ref int hash, ref bool flag, NetworkInterfaceDetails message)
    {
      int branch;
      if (message.IsEnabled)
        branch = 0;
      else
      {
        branch = 1;
      }
      int state = branch * 1 + 44;
      nextState = state;
      int result = default;
      return result;
    }

    /// <summary>
    /// Returns the stored backing field unchanged.
    /// </summary>
    private static string GetMacAddress(ref int nextState, ref int exitCode, ref int stateKey, NetworkInterfaceDetails message)
    {
      string result = message.macAddress_;
      exitCode = 0;
      return result;
    }

    /// <summary>
    /// RepeatedField equality compares count and elements in order. Here the polarity is reversed
    /// from the string checks: equal lists give 1 * 1 + 33 = 34, and unequal lists give 33.
    /// </summary>
    private static bool EqualsCheckAddresses(ref int nextState, ref int exitCode, ref int stateKey, NetworkInterfaceDetails other, NetworkInterfaceDetails current)
    {
      int state = ((current.iPAddresses_.Equals(other.iPAddresses_)) ? 1 : 0) * 1 + 33;
      nextState = state;
      bool result = default;
      return result;
    }

    private static bool GetIsEnabled(ref int nextState, ref int exitCode, ref int stateKey, NetworkInterfaceDetails message)
    {
      bool result = message.isEnabled_;
      exitCode = 0;
      return result;
    }

    /// <summary>
    /// XORs the MAC address's string hash into the running hash, then a non-empty alias gives 40
    /// and an empty one gives 41.
    /// </summary>
    private static int HashAddMacAddress(ref int nextState, ref int exitCode, ref int stateKey, ref int hash, ref bool flag, NetworkInterfaceDetails message)
    {
      int combined = hash ^ message.MacAddress.GetHashCode();
      hash = combined;
      int branch;
      if (message.Alias.Length != 0)
        branch = 0;
      else
      {
        branch = 1;
      }
      int state = branch * 1 + 40;
      nextState = state;
      int result = default;
      return result;
    }

    /// <summary>
    /// The low three bits of a tag are the wire type, and type 4 marks the end of a group. For
    /// example, tag 12 (field 1, type 4) gives ((1 + -1) * -1) + 92 = 92, while tag 10 gives ((0 +
    /// -1) * -1) + 92 = 93.
    /// </summary>
    private static void ParseCheckEndGroup(ref int nextState, ref int exitCode, ref int stateKey, ref uint tag, NetworkInterfaceDetails message, ref pb::ParseContext input)
    {
      int state = (((((tag & 7u) == 4u) ? 1 : 0) + -1) * -1 * 1 + 92);
      nextState = state;
    }

    /// <summary>
    /// A null source gives state 77 and a non-null one gives 78, so a null merge source can be
    /// stopped before any of its fields are read.
    /// </summary>
    private static void MergeCheckNull(ref int nextState, ref int exitCode, ref int stateKey, NetworkInterfaceDetails other, NetworkInterfaceDetails current)
    {
      int branch;
      if (other == null)
        branch = 0;
      else
      {
        branch = 1;
      }
      int state = branch * 1 + 77;
      nextState = state;
    }

    /// <summary>
    /// Takes the entry at index 5 of the message types declared in the NetworkInterfacesReflection
    /// file descriptor.
    /// </summary>
    private static pbr::MessageDescriptor GetDescriptor(ref int nextState, ref int exitCode, ref int stateKey)
    {
      pbr::MessageDescriptor result = global::ElleLio.GRPC.NetworkInterfacesReflection.Descriptor.MessageTypes[5];
      exitCode = 0;
      return result;
    }

    /// <summary>
    /// A non-empty alias on the other message gives 83, and an empty one gives 84.
    /// </summary>
    private static void MergeCheckAlias(ref int nextState, ref int exitCode, ref int stateKey, NetworkInterfaceDetails other, NetworkInterfaceDetails current)
    {
      int branch;
      if (other.Alias.Length != 0)
        branch = 0;
      else
      {
        branch = 1;
      }
      int state = branch * 1 + 83;
      nextState = state;
    }

    /// <summary>
    /// The connected flag set gives 70, and cleared gives 71.
    /// </summary>
    private static int SizeCheckConnected(ref int nextState, ref int exitCode, ref int stateKey, ref int size, NetworkInterfaceDetails message)
    {
      int branch;
      if (message.IsConnected)
        branch = 0;
      else
      {
        branch = 1;
      }
      int state = branch * 1 + 70;
      nextState = state;
      int result = default;
      return result;
    }

    /// <summary>
    /// Reads a varint as a bool into the connected flag, then resumes at 108.
    /// </summary>
    private static void ParseIsConnected(ref int nextState, ref int exitCode, ref int stateKey, ref uint tag, NetworkInterfaceDetails message, ref pb::ParseContext input)
    {
      message.IsConnected = input.ReadBool();
      nextState = 108;
    }

    /// <summary>
    /// A non-empty MAC address gives 38 and an empty one gives 39; an empty value contributes
    /// nothing to the hash.
    /// </summary>
    private static int HashCheckMacAddress(ref int nextState, ref int exitCode, ref int stateKey, ref int hash, ref bool flag, NetworkInterfaceDetails message)
    {
      int branch;
      if (message.MacAddress.Length != 0)
        branch = 0;
      else
      {
        branch = 1;
      }
      int state = branch * 1 + 38;
      nextState = state;
      int result = default;
      return result;
    }

    /// <summary>
    /// Writes the unknown fields after all known fields, so data kept by ParseUnknownField goes
    /// back out at the end of the message; this ends the run.
    /// </summary>
    private static void WriteUnknownFields(ref int nextState, ref int exitCode, ref int stateKey, NetworkInterfaceDetails message, ref pb::WriteContext output)
    {
      message._unknownFields.WriteTo(ref output);
      exitCode = 0;
    }

    /// <summary>
    /// Equal connected flags give 1 * 1 + 29 = 30, and differing flags give 29.
    /// </summary>
    private static bool EqualsCheckConnected(ref int nextState, ref int exitCode, ref int stateKey, NetworkInterfaceDetails other, NetworkInterfaceDetails current)
    {
      int state = ((current.IsConnected == other.IsConnected) ? 1 : 0) * 1 + 29;
      nextState = state;
      bool result = default;
      return result;
    }

    /// <summary>
    /// Resets size to 0 before any field is counted. A non-empty description then gives 64, and an
    /// empty one gives 65.
    /// </summary>
    private static int SizeStart(ref int nextState, ref int exitCode, ref int stateKey, ref int size, NetworkInterfaceDetails message)
    {
      int initial = 0;
      size = initial;
      int branch;
      if (message.Description.Length != 0)
        branch = 0;
      else
      {
        branch = 1;
      }
      int state = branch * 1 + 64;
      nextState = state;
      int result = default;
      return result;
    }

    /// <summary>
    /// Adds 2 bytes for the connected flag (tag byte 32 plus one varint byte for true). It then
    /// branches on the enabled flag: set gives 72 and cleared gives 73.
    /// </summary>
    private static int SizeAddConnected(ref int nextState, ref int exitCode, ref int stateKey, ref int size, NetworkInterfaceDetails message)
    {
      int sum = size + 2;
      size = sum;
      int branch;
      if (message.IsEnabled)
        branch = 0;
      else
      {
        branch = 1;
      }
      int state = branch * 1 + 72;
      nextState = state;
      int result = default;
      return result;
    }

    /// <summary>
    /// XORs the unknown fields' hash into the running total and returns it as the final hash.
    /// </summary>
    private static int HashAddUnknownFields(ref int nextState, ref int exitCode, ref int stateKey, ref int hash, ref bool flag, NetworkInterfaceDetails message)
    {
      int combined = hash ^ message._unknownFields.GetHashCode();
      hash = combined;
      int result = hash;
      exitCode = 0;
      return result;
    }

    /// <summary>
    /// object.Equals counts two nulls as equal and a null against a non-null as unequal. So two
    /// messages without unknown fields pass here, and this result decides the comparison.
    /// </summary>
    private static bool EqualsUnknownFields(ref int nextState, ref int exitCode, ref int stateKey, NetworkInterfaceDetails other, NetworkInterfaceDetails current)
    {
      bool result = object.Equals(current._unknownFields, other._unknownFields);
      exitCode = 0;
      return result;
    }

    /// <summary>
    /// Reads a length-delimited string into the MAC address, then resumes at 108.
    /// </summary>
    private static void ParseMacAddress(ref int nextState, ref int exitCode, ref int stateKey, ref uint tag, NetworkInterfaceDetails message, ref pb::ParseContext input)
    {
      message.MacAddress = input.ReadString();
      nextState = 108;
    }

    /// <summary>
    /// Appends all of the other's addresses after the current ones and keeps duplicates, so [a]
    /// merged with [a, b] gives [a, a, b]. The merged unknown-field set then replaces the current
    /// one.
    /// </summary>
    private static void MergeAddressesAndUnknownFields(ref int nextState, ref int exitCode, ref int stateKey, NetworkInterfaceDetails other, NetworkInterfaceDetails current)
    {
      current.iPAddresses_.Add(other.iPAddresses_);
      current._unknownFields = pb::UnknownFieldSet.MergeFrom(current._unknownFields, other._unknownFields);
      exitCode = 0;
    }

    /// <summary>
    /// Ends the parse run; ParseExit2 does the same.
    /// </summary>
    private static void ParseExit1(ref int nextState, ref int exitCode, ref int stateKey, ref uint tag, NetworkInterfaceDetails message, ref pb::ParseContext input)
    {
      exitCode = 0;
    }

    /// <summary>
    /// Tag 18 gives 1 * 7 + 96 = 103, and any other tag gives 96.
    /// </summary>
    private static void ParseCheckMacAddressTag(ref int nextState, ref int exitCode, ref int stateKey, ref uint tag, NetworkInterfaceDetails message, ref pb::ParseContext input)
    {
      int state = ((tag == 18u) ? 1 : 0) * 7 + 96;
      nextState = state;
    }

    /// <summary>
    /// The same object gives (1 + -1) * -1 + 21 = 21, and different objects give (0 + -1) * -1 + 21
    /// = 22.
    /// </summary>
    private static bool EqualsCheckReference(ref int nextState, ref int exitCode, ref int stateKey, NetworkInterfaceDetails other, NetworkInterfaceDetails current)
    {
      int state = (((other == current) ? 1 : 0) + -1) * -1 * 1 + 21;
      nextState = state;
      bool result = default;
      return result;
    }

    /// <summary>
    /// Writes tag 32 and the connected flag, then branches on the enabled flag: set gives 59 and
    /// cleared gives 60.
    /// </summary>
    private static void WriteIsConnected(ref int nextState, ref int exitCode, ref int stateKey, NetworkInterfaceDetails message, ref pb::WriteContext output)
    {
      output.WriteRawTag((byte)32);
      output.WriteBool(message.IsConnected);
      int branch;
      if (message.IsEnabled)
        branch = 0;
      else
      {
        branch = 1;
      }
      int state = branch * 1 + 59;
      nextState = state;
    }

    private static string GetDescription(ref int nextState, ref int exitCode, ref int stateKey, NetworkInterfaceDetails message)
    {
      string result = message.description_;
      exitCode = 0;
      return result;
    }

    /// <summary>
    /// Copies the other's connected flag, then picks 87 or 88 on the other's enabled flag, the same
    /// choice MergeCheckEnabled makes.
    /// </summary>
    private static void MergeIsConnected(ref int nextState, ref int exitCode, ref int stateKey, NetworkInterfaceDetails other, NetworkInterfaceDetails current)
    {
      current.IsConnected = other.IsConnected;
      int branch;
      if (other.IsEnabled)
        branch = 0;
      else
      {
        branch = 1;
      }
      int state = branch * 1 + 87;
      nextState = state;
    }

    /// <summary>
    /// Terminal write step for a message with no unknown fields.
    /// </summary>
    private static void WriteEnd(ref int nextState, ref int exitCode, ref int stateKey, NetworkInterfaceDetails message, ref pb::WriteContext output)
    {
      exitCode = 0;
    }

    /// <summary>
    /// AddEntriesFrom appends the address found at the current tag 50. This step then reads the
    /// next tag itself, so no separate read-tag step follows it: 0 (end of input) gives 109, and
    /// anything else gives 1 * -18 + 109 = 91, matching ParseReadTag.
    /// </summary>
    private static void ParseAddresses(ref int nextState, ref int exitCode, ref int stateKey, ref uint tag, NetworkInterfaceDetails message, ref pb::ParseContext input)
    {
      message.iPAddresses_.AddEntriesFrom(ref input, _repeated_iPAddresses_codec);
      uint readTag = input.ReadTag();
      uint current = readTag;
      tag = current;
      int branch;
      if (readTag == 0u)
        branch = 0;
      else
      {
        branch = 1;
      }
      int state = branch * -18 + 109;
      nextState = state;
    }

    /// <summary>
    /// Resumes the parse loop at 108 without reading anything.
    /// </summary>
    private static void ParseContinue(ref int nextState, ref int exitCode, ref int stateKey, ref uint tag, NetworkInterfaceDetails message, ref pb::ParseContext input)
    {
      nextState = 108;
    }

    /// <summary>
    /// Copies the enabled flag, appends the other's addresses (keeping duplicates), and merges the
    /// unknown fields, finishing the merge in one step.
    /// </summary>
    private static void MergeEnabledAddressesAndUnknownFields(ref int nextState, ref int exitCode, ref int stateKey, NetworkInterfaceDetails other, NetworkInterfaceDetails current)
    {
      current.IsEnabled = other.IsEnabled;
      current.iPAddresses_.Add(other.iPAddresses_);
      current._unknownFields = pb::UnknownFieldSet.MergeFrom(current._unknownFields, other._unknownFields);
      exitCode = 0;
    }

    private static void ParseExit2(ref int nextState, ref int exitCode, ref int stateKey, ref uint tag, NetworkInterfaceDetails message, ref pb::ParseContext input)
    {
      exitCode = 0;
    }

    /// <summary>
    /// A non-empty MAC address gives 53, and an empty one gives 54.
    /// </summary>
    private static void WriteCheckMacAddress(ref int nextState, ref int exitCode, ref int stateKey, NetworkInterfaceDetails message, ref pb::WriteContext output)
    {
      int branch;
      if (message.MacAddress.Length != 0)
        branch = 0;
      else
      {
        branch = 1;
      }
      int state = branch * 1 + 53;
      nextState = state;
    }

    /// <summary>
    /// ReadTag returns 0 at the end of input. A tag of 0 gives 109, and any non-zero tag gives 91;
    /// for example, tag 26 gives 1 * -18 + 109 = 91.
    /// </summary>
    private static void ParseReadTag(ref int nextState, ref int exitCode, ref int stateKey, ref uint tag, NetworkInterfaceDetails message, ref pb::ParseContext input)
    {
      uint readTag = input.ReadTag();
      uint current = readTag;
      tag = current;
      int branch;
      if (readTag == 0u)
        branch = 0;
      else
      {
        branch = 1;
      }
      int state = branch * -18 + 109;
      nextState = state;
    }

    /// <summary>
    /// A non-empty alias gives 68, and an empty one gives 69.
    /// </summary>
    private static int SizeCheckAlias(ref int nextState, ref int exitCode, ref int stateKey, ref int size, NetworkInterfaceDetails message)
    {
      int branch;
      if (message.Alias.Length != 0)
        branch = 0;
      else
      {
        branch = 1;
      }
      int state = branch * 1 + 68;
      nextState = state;
      int result = default;
      return result;
    }

    /// <summary>
    /// Tag 50 gives 1 * 6 + 101 = 107, and any other tag gives 101.
    /// </summary>
    private static void ParseCheckAddressesTag(ref int nextState, ref int exitCode, ref int stateKey, ref uint tag, NetworkInterfaceDetails message, ref pb::ParseContext input)
    {
      int state = ((tag == 50u) ? 1 : 0) * 6 + 101;
      nextState = state;
    }

    private static string GetAlias(ref int nextState, ref int exitCode, ref int stateKey, NetworkInterfaceDetails message)
    {
      string result = message.alias_;
      exitCode = 0;
      return result;
    }

    /// <summary>
    /// A non-empty alias gives 55, and an empty one gives 56.
    /// </summary>
    private static void WriteCheckAlias(ref int nextState, ref int exitCode, ref int stateKey, NetworkInterfaceDetails message, ref pb::WriteContext output)
    {
      int branch;
      if (message.Alias.Length != 0)
        branch = 0;
      else
      {
        branch = 1;
      }
      int state = branch * 1 + 55;
      nextState = state;
    }

    /// <summary>
    /// The as cast turns any argument of another type into null, so such arguments reach the typed
    /// Equals as null.
    /// </summary>
    private static bool EqualsObject(ref int nextState, ref int exitCode, ref int stateKey, NetworkInterfaceDetails message, object other)
    {
      bool result = message.Equals(other as NetworkInterfaceDetails);
      exitCode = 0;
      return result;
    }

    /// <summary>
    /// Adds 1 byte for tag 18 plus ComputeStringSize, which counts the varint length prefix and the
    /// UTF-8 bytes. For example, a 17-character ASCII value adds 1 + 1 + 17 = 19.
    /// </summary>
    private static int SizeAddMacAddress(ref int nextState, ref int exitCode, ref int stateKey, ref int size, NetworkInterfaceDetails message)
    {
      int sum = size + (1 + pb::CodedOutputStream.ComputeStringSize(message.MacAddress));
      size = sum;
      int branch;
      if (message.Alias.Length != 0)
        branch = 0;
      else
      {
        branch = 1;
      }
      int state = branch * 1 + 68;
      nextState = state;
      int result = default;
      return result;
    }

    /// <summary>
    /// XORs the description's hash into the running hash, then a non-empty MAC address gives 38 and
    /// an empty one gives 39.
    /// </summary>
    private static int HashAddDescription(ref int nextState, ref int exitCode, ref int stateKey, ref int hash, ref bool flag, NetworkInterfaceDetails message)
    {
      int combined = hash ^ message.Description.GetHashCode();
      hash = combined;
      int branch;
      if (message.MacAddress.Length != 0)
        branch = 0;
      else
      {
        branch = 1;
      }
      int state = branch * 1 + 38;
      nextState = state;
      int result = default;
      return result;
    }

    /// <summary>
    /// Copies the other's alias, then picks 85 when the other is connected and 86 when it is not.
    /// </summary>
    private static void MergeAlias(ref int nextState, ref int exitCode, ref int stateKey, NetworkInterfaceDetails other, NetworkInterfaceDetails current)
    {
      current.Alias = other.Alias;
      int branch;
      if (other.IsConnected)
        branch = 0;
      else
      {
        branch = 1;
      }
      int state = branch * 1 + 85;
      nextState = state;
    }

    /// <summary>
    /// Stores the flag in the shared flag parameter and XORs in its bool hash, which in .NET is 1
    /// for true and 0 for false.
    /// </summary>
    private static int HashAddIsConnected(ref int nextState, ref int exitCode, ref int stateKey, ref int hash, ref bool flag, NetworkInterfaceDetails message)
    {
      int previous = hash;
      bool value = message.IsConnected;
      flag = value;
      int combined = previous ^ flag.GetHashCode();
      hash = combined;
      int branch;
      if (message.IsEnabled)
        branch = 0;
      else
      {
        branch = 1;
      }
      int state = branch * 1 + 44;
      nextState = state;
      int result = default;
      return result;
    }

    /// <summary>
    /// Reads a varint as a bool into the enabled flag, then resumes at 108.
    /// </summary>
    private static void ParseIsEnabled(ref int nextState, ref int exitCode, ref int stateKey, ref uint tag, NetworkInterfaceDetails message, ref pb::ParseContext input)
    {
      message.IsEnabled = input.ReadBool();
      nextState = 108;
    }

    private static bool ReturnNotEqual3(ref int nextState, ref int exitCode, ref int stateKey, NetworkInterfaceDetails other, NetworkInterfaceDetails current)
    {
      bool result = false;
      exitCode = 0;
      return result;
    }

    /// <summary>
    /// Stores any unrecognized field in _unknownFields. The field is reassigned from the returned
    /// set because that set may be a new one when the field was null. Parsing then resumes at 108.
    /// </summary>
    private static void ParseUnknownField(ref int nextState, ref int exitCode, ref int stateKey, ref uint tag, NetworkInterfaceDetails message, ref pb::ParseContext input)
    {
      message._unknownFields = pb::UnknownFieldSet.MergeFieldFrom(message._unknownFields, ref input);
      nextState = 108;
    }

    /// <summary>
    /// A non-empty alias gives 40, and an empty one gives 41.
    /// </summary>
    private static int HashCheckAlias(ref int nextState, ref int exitCode, ref int stateKey, ref int hash, ref bool flag, NetworkInterfaceDetails message)
    {
      int branch;
      if (message.Alias.Length != 0)
        branch = 0;
      else
      {
        branch = 1;
      }
      int state = branch * 1 + 40;
      nextState = state;
      int result = default;
      return result;
    }

    /// <summary>
    /// Tag 10 (field 1, length-delimited) gives 1 * 7 + 95 = 102, and any other tag gives 95.
    /// </summary>
    private static void ParseCheckDescriptionTag(ref int nextState, ref int exitCode, ref int stateKey, ref uint tag, NetworkInterfaceDetails message, ref pb::ParseContext input)
    {
      int state = ((tag == 10u) ? 1 : 0) * 7 + 95;
      nextState = state;
    }

    /// <summary>
    /// Tag 40 gives 1 * 6 + 100 = 106, and any other tag gives 100.
    /// </summary>
    private static void ParseCheckEnabledTag(ref int nextState, ref int exitCode, ref int stateKey, ref uint tag, NetworkInterfaceDetails message, ref pb::ParseContext input)
    {
      int state = ((tag == 40u) ? 1 : 0) * 6 + 100;
      nextState = state;
    }

    /// <summary>
    /// Returns the running hash without unknown fields mixed in, ending the run.
    /// </summary>
    private static int HashReturn(ref int nextState, ref int exitCode, ref int stateKey, ref int hash, ref bool flag, NetworkInterfaceDetails message)
    {
      int result = hash;
      exitCode = 0;
      return result;
    }

    /// <summary>
    /// XORs the alias's hash into the running hash, then the connected flag set gives 42 and
    /// cleared gives 43.
    /// </summary>
    private static int HashAddAlias(ref int nextState, ref int exitCode, ref int stateKey, ref int hash, ref bool flag, NetworkInterfaceDetails message)
    {
      int combined = hash ^ message.Alias.GetHashCode();
      hash = combined;
      int branch;
      if (message.IsConnected)
        branch = 0;
      else
      {
        branch = 1;
      }
      int state = branch * 1 + 42;
      nextState = state;
      int result = default;
      return result;
    }

    /// <summary>
    /// A non-empty MAC address gives 66, and an empty one gives 67.
    /// </summary>
    private static int SizeCheckMacAddress(ref int nextState, ref int exitCode, ref int stateKey, ref int size, NetworkInterfaceDetails message)
    {
      int branch;
      if (message.MacAddress.Length != 0)
        branch = 0;
      else
      {
        branch = 1;
      }
      int state = branch * 1 + 66;
      nextState = state;
      int result = default;
      return result;
    }

    /// <summary>
    /// Copies the other's MAC address, then a non-empty other alias gives 83 and an empty one gives
    /// 84.
    /// </summary>
    private static void MergeMacAddress(ref int nextState, ref int exitCode, ref int stateKey, NetworkInterfaceDetails other, NetworkInterfaceDetails current)
    {
      current.MacAddress = other.MacAddress;
      int branch;
      if (other.Alias.Length != 0)
        branch = 0;
      else
      {
        branch = 1;
      }
      int state = branch * 1 + 83;
      nextState = state;
    }

    /// <summary>
    /// The connected flag set gives 57, and cleared gives 58.
    /// </summary>
    private static void WriteCheckConnected(ref int nextState, ref int exitCode, ref int stateKey, NetworkInterfaceDetails message, ref pb::WriteContext output)
    {
      int branch;
      if (message.IsConnected)
        branch = 0;
      else
      {
        branch = 1;
      }
      int state = branch * 1 + 57;
      nextState = state;
    }

    /// <summary>
    /// The connected flag set gives 42, and cleared gives 43.
    /// </summary>
    private static int HashCheckConnected(ref int nextState, ref int exitCode, ref int stateKey, ref int hash, ref bool flag, NetworkInterfaceDetails message)
    {
      int branch;
      if (message.IsConnected)
        branch = 0;
      else
      {
        branch = 1;
      }
      int state = branch * 1 + 42;
      nextState = state;
      int result = default;
      return result;
    }

    /// <summary>
    /// Writes tag 10 and the description, then a non-empty MAC address gives 53 and an empty one
    /// gives 54.
    /// </summary>
    private static void WriteDescription(ref int nextState, ref int exitCode, ref int stateKey, NetworkInterfaceDetails message, ref pb::WriteContext output)
    {
      output.WriteRawTag((byte)10);
      output.WriteString(message.Description);
      int branch;
      if (message.MacAddress.Length != 0)
        branch = 0;
      else
      {
        branch = 1;
      }
      int state = branch * 1 + 53;
      nextState = state;
    }

    private static bool ReturnNotEqual4(ref int nextState, ref int exitCode, ref int stateKey, NetworkInterfaceDetails other, NetworkInterfaceDetails current)
    {
      bool result = false;
      exitCode = 0;
      return result;
    }

    /// <summary>
    /// Returns the accumulated size when there are no unknown fields to add.
    /// </summary>
    private static int SizeReturn(ref int nextState, ref int exitCode, ref int stateKey, ref int size, NetworkInterfaceDetails message)
    {
      int result = size;
      exitCode = 0;
      return result;
    }

    /// <summary>
    /// C# string inequality is ordinal, so values differing only in letter case count as different.
    /// Differing values give 25, and equal values give 26.
    /// </summary>
    private static bool EqualsCheckMacAddress(ref int nextState, ref int exitCode, ref int stateKey, NetworkInterfaceDetails other, NetworkInterfaceDetails current)
    {
      int branch;
      if (current.MacAddress != other.MacAddress)
        branch = 0;
      else
      {
        branch = 1;
      }
      int state = branch * 1 + 25;
      nextState = state;
      bool result = default;
      return result;
    }

    /// <summary>
    /// Mixes in the enabled flag's bool hash and then the address list's hash. It then goes to 46
    /// when unknown fields exist, or 47 when they do not.
    /// </summary>
    private static int HashAddEnabledAndAddresses(ref int nextState, ref int exitCode, ref int stateKey, ref int hash, ref bool flag, NetworkInterfaceDetails message)
    {
      int previous = hash;
      bool value = message.IsEnabled;
      flag = value;
      int combined = previous ^ flag.GetHashCode();
      hash = combined;
      combined = hash ^ message.iPAddresses_.GetHashCode();
      hash = combined;
      int branch;
      if (message._unknownFields != null)
        branch = 0;
      else
      {
        branch = 1;
      }
      int state = branch * 1 + 46;
      nextState = state;
      int result = default;
      return result;
    }

    /// <summary>
    /// Terminal merge step.
    /// </summary>
    private static void MergeEnd(ref int nextState, ref int exitCode, ref int stateKey, NetworkInterfaceDetails other, NetworkInterfaceDetails current)
    {
      exitCode = 0;
    }

    /// <summary>
    /// Stores the value directly into the backing field and ends the run.
    /// </summary>
    private static void SetIsConnected(ref int nextState, ref int exitCode, ref int stateKey, NetworkInterfaceDetails message, bool value)
    {
      message.isConnected_ = value;
      exitCode = 0;
    }

    /// <summary>
    /// Differing aliases give 27, and equal aliases give 28.
    /// </summary>
    private static bool EqualsCheckAlias(ref int nextState, ref int exitCode, ref int stateKey, NetworkInterfaceDetails other, NetworkInterfaceDetails current)
    {
      int branch;
      if (current.Alias != other.Alias)
        branch = 0;
      else
      {
        branch = 1;
      }
      int state = branch * 1 + 27;
      nextState = state;
      bool result = default;
      return result;
    }

    /// <summary>
    /// A non-empty MAC address on the other message gives 81, and an empty one gives 82.
    /// </summary>
    private static void MergeCheckMacAddress(ref int nextState, ref int exitCode, ref int stateKey, NetworkInterfaceDetails other, NetworkInterfaceDetails current)
    {
      int branch;
      if (other.MacAddress.Length != 0)
        branch = 0;
      else
      {
        branch = 1;
      }
      int state = branch * 1 + 81;
      nextState = state;
    }

    /// <summary>
    /// Builds the result with the constructor that takes another NetworkInterfaceDetails, then ends
    /// the run.
    /// </summary>
    private static NetworkInterfaceDetails CloneMessage(ref int nextState, ref int exitCode, ref int stateKey, NetworkInterfaceDetails message)
    {
      NetworkInterfaceDetails result = new NetworkInterfaceDetails(message);
      exitCode = 0;
      return result;
    }

    private static bool GetIsConnected(ref int nextState, ref int exitCode, ref int stateKey, NetworkInterfaceDetails message)
    {
      bool result = message.isConnected_;
      exitCode = 0;
      return result;
    }

    /// <summary>
    /// Returns the list field itself rather than a copy, so a caller's edits change this message.
    /// </summary>
    private static pbc::RepeatedField<string> GetIPAddresses(ref int nextState, ref int exitCode, ref int stateKey, NetworkInterfaceDetails message)
    {
      pbc::RepeatedField<string> result = message.iPAddresses_;
      exitCode = 0;
      return result;
    }

    /// <summary>
    /// Returns the shared static parser.
    /// </summary>
    private static pb::MessageParser<NetworkInterfaceDetails> GetParser(ref int nextState, ref int exitCode, ref int stateKey)
    {
      pb::MessageParser<NetworkInterfaceDetails> result = _parser;
      exitCode = 2;
      return result;
    }

    private static bool ReturnNotEqual5(ref int nextState, ref int exitCode, ref int stateKey, NetworkInterfaceDetails other, NetworkInterfaceDetails current)
    {
      bool result = false;
      exitCode = 0;
      return result;
    }

    /// <summary>
    /// Renders the message as JSON diagnostic text through JsonFormatter.
    /// </summary>
    private static string FormatDiagnosticString(ref int nextState, ref int exitCode, ref int stateKey, NetworkInterfaceDetails message)
    {
      string result = pb::JsonFormatter.ToDiagnosticString(message);
      exitCode = 0;
      return result;
    }

    /// <summary>
    /// Jumps to 101, the same state ParseCheckAddressesTag picks for a tag that is not 50.
    /// </summary>
    private static void ParseJump(ref int nextState, ref int exitCode, ref int stateKey, ref uint tag, NetworkInterfaceDetails message, ref pb::ParseContext input)
    {
      nextState = 101;
    }

    private static bool ReturnNotEqual6(ref int nextState, ref int exitCode, ref int stateKey, NetworkInterfaceDetails other, NetworkInterfaceDetails current)
    {
      bool result = false;
      exitCode = 0;
      return result;
    }

    /// <summary>
    /// Seeds the hash with 1 before XORing in field hashes. A non-empty description then gives 36,
    /// and an empty one gives 37.
    /// </summary>
    private static int HashStart(ref int nextState, ref int exitCode, ref int stateKey, ref int hash, ref bool flag, NetworkInterfaceDetails message)
    {
      int initial = 1;
      hash = initial;
      int branch;
      if (message.Description.Length != 0)
        branch = 0;
      else
      {
        branch = 1;
      }
      int state = branch * 1 + 36;
      nextState = state;
      int result = default;
      return result;
    }

    /// <summary>
    /// Writes tag 18 and the MAC address, then a non-empty alias gives 55 and an empty one gives
    /// 56.
    /// </summary>
    private static void WriteMacAddress(ref int nextState, ref int exitCode, ref int stateKey, NetworkInterfaceDetails message, ref pb::WriteContext output)
    {
      output.WriteRawTag((byte)18);
      output.WriteString(message.MacAddress);
      int branch;
      if (message.Alias.Length != 0)
        branch = 0;
      else
      {
        branch = 1;
      }
      int state = branch * 1 + 55;
      nextState = state;
    }

    /// <summary>
    /// A null other gives 19, and a non-null one gives 20.
    /// </summary>
    private static bool EqualsCheckNull(ref int nextState, ref int exitCode, ref int stateKey, NetworkInterfaceDetails other, NetworkInterfaceDetails current)
    {
      int branch;
      if (other == null)
        branch = 0;
      else
      {
        branch = 1;
      }
      int state = branch * 1 + 19;
      nextState = state;
      bool result = default;
      return result;
    }

    /// <summary>
    /// Writes this message through the stream's raw-message path, then ends the run.
    /// </summary>
    private static void WriteToStream(ref int nextState, ref int exitCode, ref int stateKey, pb::CodedOutputStream output, NetworkInterfaceDetails message)
    {
      output.WriteRawMessage(message);
      exitCode = 0;
    }

    /// <summary>
    /// Adds 1 byte for tag 26 plus the alias's length-prefixed size. It then branches on the
    /// connected flag: set gives 70 and cleared gives 71.
    /// </summary>
    private static int SizeAddAlias(ref int nextState, ref int exitCode, ref int stateKey, ref int size, NetworkInterfaceDetails message)
    {
      int sum = size + (1 + pb::CodedOutputStream.ComputeStringSize(message.Alias));
      size = sum;
      int branch;
      if (message.IsConnected)
        branch = 0;
      else
      {
        branch = 1;
      }
      int state = branch * 1 + 70;
      nextState = state;
      int result = default;
      return result;
    }

    /// <summary>
    /// The other's connected flag set gives 85, and cleared gives 86.
    /// </summary>
    private static void MergeCheckConnected(ref int nextState, ref int exitCode, ref int stateKey, NetworkInterfaceDetails other, NetworkInterfaceDetails current)
    {
      int branch;
      if (other.IsConnected)
        branch = 0;
      else
      {
        branch = 1;
      }
      int state = branch * 1 + 85;
      nextState = state;
    }

    /// <summary>
    /// Equal enabled flags give 1 * 1 + 31 = 32, and differing flags give 31.
    /// </summary>
    private static bool EqualsCheckEnabled(ref int nextState, ref int exitCode, ref int stateKey, NetworkInterfaceDetails other, NetworkInterfaceDetails current)
    {
      int state = ((current.IsEnabled == other.IsEnabled) ? 1 : 0) * 1 + 31;
      nextState = state;
      bool result = default;
      return result;
    }

    /// <summary>
    /// The enabled flag set gives 59, and cleared gives 60.
    /// </summary>
    private static void WriteCheckEnabled(ref int nextState, ref int exitCode, ref int stateKey, NetworkInterfaceDetails message, ref pb::WriteContext output)
    {
      int branch;
      if (message.IsEnabled)
        branch = 0;
      else
      {
        branch = 1;
      }
      int state = branch * 1 + 59;
      nextState = state;
    }

    private static bool ReturnNotEqual7(ref int nextState, ref int exitCode, ref int stateKey, NetworkInterfaceDetails other, NetworkInterfaceDetails current)
    {
      bool result = false;
      exitCode = 0;
      return result;
    }

    /// <summary>
    /// Adds 1 byte for tag 10 plus the description's length-prefixed size, then a non-empty MAC
    /// address gives 66 and an empty one gives 67.
    /// </summary>
    private static int SizeAddDescription(ref int nextState, ref int exitCode, ref int stateKey, ref int size, NetworkInterfaceDetails message)
    {
      int sum = size + (1 + pb::CodedOutputStream.ComputeStringSize(message.Description));
      size = sum;
      int branch;
      if (message.MacAddress.Length != 0)
        branch = 0;
      else
      {
        branch = 1;
      }
      int state = branch * 1 + 66;
      nextState = state;
      int result = default;
      return result;
    }

    /// <summary>
    /// Reads fields from the coded input stream straight into the given message, then ends the run.
    /// </summary>
    private static void MergeFromStream(ref int nextState, ref int exitCode, ref int stateKey, pb::CodedInputStream input, NetworkInterfaceDetails message)
    {
      input.ReadRawMessage(message);
      exitCode = 0;
    }

    /// <summary>
    /// A non-empty description gives 51, and an empty one gives 52.
    /// </summary>
    private static void WriteCheckDescription(ref int nextState, ref int exitCode, ref int stateKey, NetworkInterfaceDetails message, ref pb::WriteContext output)
    {
      int branch;
      if (message.Description.Length != 0)
        branch = 0;
      else
      {
        branch = 1;
      }
      int state = branch * 1 + 51;
      nextState = state;
    }

    /// <summary>
    /// Differing descriptions give 23, and equal ones give 24.
    /// </summary>
    private static bool EqualsCheckDescription(ref int nextState, ref int exitCode, ref int stateKey, NetworkInterfaceDetails other, NetworkInterfaceDetails current)
    {
      int branch;
      if (current.Description != other.Description)
        branch = 0;
      else
      {
        branch = 1;
      }
      int state = branch * 1 + 23;
      nextState = state;
      bool result = default;
      return result;
    }

    /// <summary>
    /// Splits tags before the single-value tests. Tags above 26 (fields 4 to 6 and higher) give 98,
    /// and tags of 26 or below give 94. For example, tag 40 gives 1 * 4 + 94 = 98.
    /// </summary>
    private static void ParseCheckTagRange(ref int nextState, ref int exitCode, ref int stateKey, ref uint tag, NetworkInterfaceDetails message, ref pb::ParseContext input)
    {
      int state = ((tag > 26u) ? 1 : 0) * 4 + 94;
      nextState = state;
    }

  }
  #endregion

}

#endregion Designer generated code
