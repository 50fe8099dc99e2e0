/*
 * Carries the reported state of a network interface as a mutable record class: an identifier, a
 * description, a MAC address, an alias, connected and enabled flags, and an optional list of
 * address strings. Its record behaviour is split into static steps. Branch steps compare one
 * thing, write the next step number to nextState and return false as a placeholder; terminal steps
 * set exitState to 0 and return the actual value. The equality tests cover same reference, nulls,
 * the equality contract and each of the six scalar properties, while IpAddressesEqual compares the
 * list and returns its outcome directly. Hashing uses the same eight parts as equality, so
 * changing any property through a setter step changes that instance's hash.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Communication.Dto.NetworkInterfaces;

public partial record InterfaceUpdatedEventDto
{
    public string interfaceId { get; set; }
    public string description { get; set; }
    public string macAddress { get; set; }
    public string alias { get; set; }
    public bool isConnected { get; set; }
    public bool isEnabled { get; set; }
    /// <summary>
    /// May be null. The constructor, SetIpAddresses and GetIpAddresses pass the list reference
    /// through without copying it, so any holder that changes the list changes what this record
    /// contains.
    /// </summary>
    public List<string>? ipAddresses { get; set; }

    /// <summary>
    /// Stores every argument as given, with no null or format checks on the strings.
    /// </summary>
    public InterfaceUpdatedEventDto(string interfaceId, string description, string macAddress, string alias, bool isConnected, bool isEnabled, List<string>? ipAddresses)
    {
        this.interfaceId = interfaceId;
        this.description = description;
        this.macAddress = macAddress;
        this.alias = alias;
        this.isConnected = isConnected;
        this.isEnabled = isEnabled;
        this.ipAddresses = ipAddresses;
    }
    /// <summary>
    /// Static and nullable: one table per type, shared by all instances.
    /// </summary>
    private static nint[]? stateTable;

    private static bool CheckOtherNotNull(ref int nextState, ref int exitState, ref int finallyState, InterfaceUpdatedEventDto interfaceUpdatedEventDto, InterfaceUpdatedEventDto other)
    {
        int branch;
        if ((object?)other != null)
        {
            branch = 0;
        }
        else
        {
            branch = 1;
        }

        // A non-null other gives step 30; a null other gives 1 × 8 + 30 = 38. Every failing test
        // in this type lands on 38, because each multiplier is chosen so that base plus multiplier
        // equals 38.
        int num = branch * 8 + 30;
        nextState = num;
        bool result = default(bool);
        return result;
    }

    private static void SetInterfaceId(ref int nextState, ref int exitState, ref int finallyState, InterfaceUpdatedEventDto interfaceUpdatedEventDto, string value)
    {
        // Changes the instance in place; an instance already used as a key in a hash-based set or
        // dictionary keeps its old hash slot and may no longer be found.
        interfaceUpdatedEventDto.interfaceId = value;
        exitState = 0;
    }

    private static bool CheckAliasEqual(ref int nextState, ref int exitState, ref int finallyState, InterfaceUpdatedEventDto interfaceUpdatedEventDto, InterfaceUpdatedEventDto other)
    {
        int branch;
        if (EqualityComparer<string>.Default.Equals(interfaceUpdatedEventDto.alias, other.alias))
        {
            branch = 0;
        }
        else
        {
            branch = 1;
        }

        // Equal aliases give step 35; otherwise 1 × 3 + 35 = 38.
        int num = branch * 3 + 35;
        nextState = num;
        bool result = default(bool);
        return result;
    }

    private static bool CheckMacAddressEqual(ref int nextState, ref int exitState, ref int finallyState, InterfaceUpdatedEventDto interfaceUpdatedEventDto, InterfaceUpdatedEventDto other)
    {
        int branch;
        // The comparison is ordinal and case-sensitive, so the same MAC address written in a
        // different letter case counts as a mismatch. Equal strings give 34; otherwise 4 + 34 =
        // 38.
        if (EqualityComparer<string>.Default.Equals(interfaceUpdatedEventDto.macAddress, other.macAddress))
        {
            branch = 0;
        }
        else
        {
            branch = 1;
        }

        int num = branch * 4 + 34;
        nextState = num;
        bool result = default(bool);
        return result;
    }

    private static Type GetEqualityContract(ref int nextState, ref int exitState, ref int finallyState)
    {
        // Fixed to this exact type and needs no instance.
        Type result = typeof(InterfaceUpdatedEventDto);
        exitState = 0;
        return result;
    }

    private static InterfaceUpdatedEventDto CloneRecord(ref int nextState, ref int exitState, ref int finallyState, InterfaceUpdatedEventDto interfaceUpdatedEventDto)
    {
        // The copy constructor yields a separate instance, so assigning its properties through
        // setter steps does not change the source.
        InterfaceUpdatedEventDto result = new InterfaceUpdatedEventDto(interfaceUpdatedEventDto);
        exitState = 0;
        return result;
    }

    private static List<string>? GetIpAddresses(ref int nextState, ref int exitState, ref int finallyState, InterfaceUpdatedEventDto interfaceUpdatedEventDto)
    {
        // Can return null, so callers must check before enumerating.
        List<string>? result = interfaceUpdatedEventDto.ipAddresses;
        exitState = 0;
        return result;
    }

    private static void SetAlias(ref int nextState, ref int exitState, ref int finallyState, InterfaceUpdatedEventDto interfaceUpdatedEventDto, string value)
    {
        // Changes the instance in place, with the same effect on its hash as SetInterfaceId.
        interfaceUpdatedEventDto.alias = value;
        exitState = 0;
    }

    private static bool CheckIsConnectedEqual(ref int nextState, ref int exitState, ref int finallyState, InterfaceUpdatedEventDto interfaceUpdatedEventDto, InterfaceUpdatedEventDto other)
    {
        int branch;
        if (EqualityComparer<bool>.Default.Equals(interfaceUpdatedEventDto.isConnected, other.isConnected))
        {
            branch = 0;
        }
        else
        {
            branch = 1;
        }

        // The same flag on both sides gives 36; different flags give 2 + 36 = 38.
        int num = branch * 2 + 36;
        nextState = num;
        bool result = default(bool);
        return result;
    }

    private static bool CheckInterfaceIdEqual(ref int nextState, ref int exitState, ref int finallyState, InterfaceUpdatedEventDto interfaceUpdatedEventDto, InterfaceUpdatedEventDto other)
    {
        int branch;
        // Equal identifiers give step 32; different ones give 6 + 32 = 38.
        if (EqualityComparer<string>.Default.Equals(interfaceUpdatedEventDto.interfaceId, other.interfaceId))
        {
            branch = 0;
        }
        else
        {
            branch = 1;
        }

        int num = branch * 6 + 32;
        nextState = num;
        bool result = default(bool);
        return result;
    }

    private static bool CheckSameReference(ref int nextState, ref int exitState, ref int finallyState, InterfaceUpdatedEventDto interfaceUpdatedEventDto, InterfaceUpdatedEventDto other)
    {
        // The cast to object makes this a reference comparison that bypasses the record's ==
        // operator. The same instance gives 1 × 3 + 22 = 25; distinct instances give 22.
        int branch = ((object?)interfaceUpdatedEventDto == other) ? 1 : 0;
        int num = branch * 3 + 22;
        nextState = num;
        bool result = default(bool);
        return result;
    }

    private static string GetInterfaceId(ref int nextState, ref int exitState, ref int finallyState, InterfaceUpdatedEventDto interfaceUpdatedEventDto)
    {
        string result = interfaceUpdatedEventDto.interfaceId;
        exitState = 0;
        return result;
    }

    private static bool CheckDescriptionEqual(ref int nextState, ref int exitState, ref int finallyState, InterfaceUpdatedEventDto interfaceUpdatedEventDto, InterfaceUpdatedEventDto other)
    {
        int branch;
        // Equal descriptions give 33; different ones give 5 + 33 = 38.
        if (EqualityComparer<string>.Default.Equals(interfaceUpdatedEventDto.description, other.description))
        {
            branch = 0;
        }
        else
        {
            branch = 1;
        }

        int num = branch * 5 + 33;
        nextState = num;
        bool result = default(bool);
        return result;
    }

    private static string GetMacAddress(ref int nextState, ref int exitState, ref int finallyState, InterfaceUpdatedEventDto interfaceUpdatedEventDto)
    {
        string result = interfaceUpdatedEventDto.macAddress;
        exitState = 0;
        return result;
    }

    private static void SetIsConnected(ref int nextState, ref int exitState, ref int finallyState, InterfaceUpdatedEventDto interfaceUpdatedEventDto, bool value)
    {
        // Changes the instance in place, so its hash changes as well.
        interfaceUpdatedEventDto.isConnected = value;
        exitState = 0;
    }

    /// <summary>
    /// Unequal terminal: sets exitState to 0 so the step sequence stops here.
    /// </summary>
    private static bool ReturnFalse(ref int nextState, ref int exitState, ref int finallyState, InterfaceUpdatedEventDto interfaceUpdatedEventDto, InterfaceUpdatedEventDto other)
    {
        bool result = false;
        exitState = 0;
        return result;
    }

    private static bool EqualsObject(ref int nextState, ref int exitState, ref int finallyState, InterfaceUpdatedEventDto interfaceUpdatedEventDto, object? obj)
    {
        // The as cast yields null for a null obj or one of another type, so the typed Equals
        // receives null instead of an exception being thrown.
        bool result = interfaceUpdatedEventDto.Equals(obj as InterfaceUpdatedEventDto);
        exitState = 0;
        return result;
    }

    private static void DeconstructValues(ref int nextState, ref int exitState, ref int finallyState, ref string interfaceId, InterfaceUpdatedEventDto interfaceUpdatedEventDto, ref string description, ref string macAddress, ref string alias, ref bool isConnected, ref bool isEnabled, ref List<string>? ipAddresses)
    {
        // Fills the seven caller variables in constructor order; ipAddresses comes back as the
        // same list reference, not a copy.
        interfaceId = interfaceUpdatedEventDto.interfaceId;
        description = interfaceUpdatedEventDto.description;
        macAddress = interfaceUpdatedEventDto.macAddress;
        alias = interfaceUpdatedEventDto.alias;
        isConnected = interfaceUpdatedEventDto.isConnected;
        isEnabled = interfaceUpdatedEventDto.isEnabled;
        ipAddresses = interfaceUpdatedEventDto.ipAddresses;
        exitState = 0;
    }

    private static bool CheckSameReferenceAlternate(ref int nextState, ref int exitState, ref int finallyState, InterfaceUpdatedEventDto interfaceUpdatedEventDto, InterfaceUpdatedEventDto other)
    {
        int branch = ((object?)interfaceUpdatedEventDto == other) ? 1 : 0;
        // Stride 10: the same instance gives 39, and distinct instances give 29, so neither lands
        // in the 30 to 38 range that the field tests use.
        int num = branch * 10 + 29;
        nextState = num;
        bool result = default(bool);
        return result;
    }

    private static bool ReturnFalseAlternate(ref int nextState, ref int exitState, ref int finallyState, InterfaceUpdatedEventDto interfaceUpdatedEventDto, InterfaceUpdatedEventDto other)
    {
        bool result = false;
        exitState = 0;
        return result;
    }

    private static void SetIpAddresses(ref int nextState, ref int exitState, ref int finallyState, InterfaceUpdatedEventDto interfaceUpdatedEventDto, List<string>? ipAddresses)
    {
        // Stores the reference itself and allows null; the caller can still change the list
        // afterwards.
        interfaceUpdatedEventDto.ipAddresses = ipAddresses;
        exitState = 0;
    }

    private static bool IpAddressesEqual(ref int nextState, ref int exitState, ref int finallyState, InterfaceUpdatedEventDto interfaceUpdatedEventDto, InterfaceUpdatedEventDto other)
    {
        // List<string> does not override Equals, so the default comparer checks reference
        // identity. Two separate lists holding the same addresses are unequal, while two nulls are
        // equal.
        bool result = EqualityComparer<List<string>?>.Default.Equals(interfaceUpdatedEventDto.ipAddresses, other.ipAddresses);
        exitState = 0;
        return result;
    }

    private static void SetDescription(ref int nextState, ref int exitState, ref int finallyState, InterfaceUpdatedEventDto interfaceUpdatedEventDto, string value)
    {
        // Changes the instance in place, so its hash changes as well.
        interfaceUpdatedEventDto.description = value;
        exitState = 0;
    }

    private static string GetDescription(ref int nextState, ref int exitState, ref int finallyState, InterfaceUpdatedEventDto interfaceUpdatedEventDto)
    {
        string result = interfaceUpdatedEventDto.description;
        exitState = 0;
        return result;
    }

    private static bool NotEqual(ref int nextState, ref int exitState, ref int finallyState, InterfaceUpdatedEventDto interfaceUpdatedEventDto, InterfaceUpdatedEventDto other)
    {
        // Negates the record's == operator, so the result always mirrors == for the same pair.
        bool result = !(interfaceUpdatedEventDto == other);
        exitState = 0;
        return result;
    }

    private static void SetIsEnabled(ref int nextState, ref int exitState, ref int finallyState, InterfaceUpdatedEventDto interfaceUpdatedEventDto, bool value)
    {
        // Changes the instance in place, so its hash changes as well.
        interfaceUpdatedEventDto.isEnabled = value;
        exitState = 0;
    }

    private static string CloseMembers(ref int nextState, ref int exitState, ref int finallyState, ref StringBuilder builder, ref object? context, InterfaceUpdatedEventDto interfaceUpdatedEventDto)
    {
        // The space before the brace makes member text end as "... }".
        builder.Append(' ');
        builder.Append('}');
        string result = builder.ToString();
        exitState = 0;
        return result;
    }

    private static bool ReturnTrue(ref int nextState, ref int exitState, ref int finallyState, InterfaceUpdatedEventDto interfaceUpdatedEventDto, InterfaceUpdatedEventDto other)
    {
        bool result = true;
        exitState = 0;
        return result;
    }

    private static void SetMacAddress(ref int nextState, ref int exitState, ref int finallyState, InterfaceUpdatedEventDto interfaceUpdatedEventDto, string value)
    {
        // No format check: any string, including null, is stored.
        interfaceUpdatedEventDto.macAddress = value;
        exitState = 0;
    }

    private static string GetAlias(ref int nextState, ref int exitState, ref int finallyState, InterfaceUpdatedEventDto interfaceUpdatedEventDto)
    {
        string result = interfaceUpdatedEventDto.alias;
        exitState = 0;
        return result;
    }

    private static bool ReturnTrueAlternate(ref int nextState, ref int exitState, ref int finallyState, InterfaceUpdatedEventDto interfaceUpdatedEventDto, InterfaceUpdatedEventDto other)
    {
        bool result = true;
        exitState = 0;
        return result;
    }

    private static bool CheckNotNull(ref int nextState, ref int exitState, ref int finallyState, InterfaceUpdatedEventDto interfaceUpdatedEventDto, InterfaceUpdatedEventDto other)
    {
        int branch;
        // A non-null instance gives step 23; a null one gives 24.
        if ((object?)interfaceUpdatedEventDto != null)
        {
            branch = 0;
        }
        else
        {
            branch = 1;
        }

        int num = branch * 1 + 23;
        nextState = num;
        bool result = default(bool);
        return result;
    }

    private static bool GetIsEnabled(ref int nextState, ref int exitState, ref int finallyState, InterfaceUpdatedEventDto interfaceUpdatedEventDto)
    {
        bool result = interfaceUpdatedEventDto.isEnabled;
        exitState = 0;
        return result;
    }

    private static string CloseBuilder(ref int nextState, ref int exitState, ref int finallyState, ref StringBuilder builder, ref object? context, InterfaceUpdatedEventDto interfaceUpdatedEventDto)
    {
        // Closes with no space before the brace, unlike CloseMembers.
        builder.Append('}');
        string result = builder.ToString();
        exitState = 0;
        return result;
    }

    private static bool GetIsConnected(ref int nextState, ref int exitState, ref int finallyState, InterfaceUpdatedEventDto interfaceUpdatedEventDto)
    {
        bool result = interfaceUpdatedEventDto.isConnected;
        exitState = 0;
        return result;
    }

    private static bool CheckIsEnabledEqual(ref int nextState, ref int exitState, ref int finallyState, InterfaceUpdatedEventDto interfaceUpdatedEventDto, InterfaceUpdatedEventDto other)
    {
        int branch;
        if (EqualityComparer<bool>.Default.Equals(interfaceUpdatedEventDto.isEnabled, other.isEnabled))
        {
            branch = 0;
        }
        else
        {
            branch = 1;
        }

        // Equal flags give 37; different flags give 1 + 37 = 38.
        int num = branch * 1 + 37;
        nextState = num;
        bool result = default(bool);
        return result;
    }

    private static bool CheckEqualityContract(ref int nextState, ref int exitState, ref int finallyState, InterfaceUpdatedEventDto interfaceUpdatedEventDto, InterfaceUpdatedEventDto other)
    {
        int branch;
        if (interfaceUpdatedEventDto.EqualityContract == other.EqualityContract)
        {
            branch = 0;
        }
        else
        {
            branch = 1;
        }

        // Matching contract types give 31. A mismatch gives 7 + 31 = 38, so a type difference ends
        // the same way as a field difference.
        int num = branch * 7 + 31;
        nextState = num;
        bool result = default(bool);
        return result;
    }

    private static bool EqualsTyped(ref int nextState, ref int exitState, ref int finallyState, InterfaceUpdatedEventDto interfaceUpdatedEventDto, InterfaceUpdatedEventDto other)
    {
        bool result = interfaceUpdatedEventDto.Equals(other);
        exitState = 0;
        return result;
    }

    private static int ComputeHashCode(ref int nextState, ref int exitState, ref int finallyState, InterfaceUpdatedEventDto interfaceUpdatedEventDto)
    {
        // Folds eight parts in declaration order, the contract type first and ipAddresses last,
        // multiplying by -1521134295 each time and wrapping on overflow in the default unchecked
        // context. Null strings and a null list contribute 0. The list contributes its reference
        // hash, which matches the reference comparison in IpAddressesEqual, so equal instances
        // still get equal hashes.
        int result = ((((((EqualityComparer<Type>.Default.GetHashCode(interfaceUpdatedEventDto.EqualityContract) * -1521134295 + EqualityComparer<string>.Default.GetHashCode(interfaceUpdatedEventDto.interfaceId)) * -1521134295 + EqualityComparer<string>.Default.GetHashCode(interfaceUpdatedEventDto.description)) * -1521134295 + EqualityComparer<string>.Default.GetHashCode(interfaceUpdatedEventDto.macAddress)) * -1521134295 + EqualityComparer<string>.Default.GetHashCode(interfaceUpdatedEventDto.alias)) * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(interfaceUpdatedEventDto.isConnected)) * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(interfaceUpdatedEventDto.isEnabled)) * -1521134295 + EqualityComparer<List<string>>.Default.GetHashCode(interfaceUpdatedEventDto.ipAddresses!);
        exitState = 0;
        return result;
    }

}
