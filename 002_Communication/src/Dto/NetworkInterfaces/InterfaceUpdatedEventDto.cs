using System;
using System.Collections.Generic;
using System.Text;

namespace Communication.Dto.NetworkInterfaces;

public partial record InterfaceUpdatedEventDto
{
    /// <summary>
    /// The order of these fields is the order used by equality, hashing and deconstruction.
    /// Reordering them changes the hash values.
    /// </summary>
    public string interfaceId { get; set; }
    public string description { get; set; }
    public string macAddress { get; set; }
    public string alias { get; set; }
    public bool isConnected { get; set; }
    public bool isEnabled { get; set; }
    /// <summary>
    /// Compared and hashed by list reference, so two different lists with the same addresses are
    /// not equal.
    /// </summary>
    public List<string>? ipAddresses { get; set; }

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
    /// Static per-type table for this record only.
    /// </summary>
    private static nint[]? stateTable;

    /// <summary>
    /// Null right side: 1*8+30 = 38, which leaves the field chain. Non-null right side: 30.
    /// </summary>
    private static bool CheckOtherNotNull(ref int with, ref int state, ref int validator, InterfaceUpdatedEventDto interfaceUpdatedEventDto, InterfaceUpdatedEventDto obj02)
    {
        int place;
        if ((object?)obj02 != null)
        {
            place = 0;
        }
        else
        {
            place = 1;
        }

        // The multiplier is the distance to the exit step, so both targets have to be kept
        // together.
        int num = place * 8 + 30;
        with = num;
        bool result = default(bool);
        return result;
    }

    private static void SetInterfaceId(ref int with, ref int state, ref int validator, InterfaceUpdatedEventDto interfaceUpdatedEventDto, string value)
    {
        interfaceUpdatedEventDto.interfaceId = value;
        state = 0;
    }

    /// <summary>
    /// Alias is the fourth field in order. A match continues at 35 and a mismatch goes to 38.
    /// </summary>
    private static bool CheckAliasEqual(ref int with, ref int state, ref int validator, InterfaceUpdatedEventDto interfaceUpdatedEventDto, InterfaceUpdatedEventDto obj02)
    {
        int place;
        if (EqualityComparer<string>.Default.Equals(interfaceUpdatedEventDto.alias, obj02.alias))
        {
            place = 0;
        }
        else
        {
            place = 1;
        }

        int num = place * 3 + 35;
        with = num;
        bool result = default(bool);
        return result;
    }

    /// <summary>
    /// Third field. A match gives 34 and a mismatch gives 4+34 = 38, the shared unequal exit.
    /// </summary>
    private static bool CheckMacAddressEqual(ref int with, ref int state, ref int validator, InterfaceUpdatedEventDto interfaceUpdatedEventDto, InterfaceUpdatedEventDto obj02)
    {
        int place;
        if (EqualityComparer<string>.Default.Equals(interfaceUpdatedEventDto.macAddress, obj02.macAddress))
        {
            place = 0;
        }
        else
        {
            place = 1;
        }

        // Every field check sends a mismatch to 38, so step 38 must stay the unequal terminal.
        int num = place * 4 + 34;
        with = num;
        bool result = default(bool);
        return result;
    }

    private static Type GetEqualityContract(ref int with, ref int state, ref int validator)
    {
        Type result = typeof(InterfaceUpdatedEventDto);
        state = 0;
        return result;
    }

    /// <summary>
    /// Shallow copy: the clone shares the same ipAddresses list. Changing the list through one
    /// instance is visible through the other.
    /// </summary>
    private static InterfaceUpdatedEventDto CloneRecord(ref int with, ref int state, ref int validator, InterfaceUpdatedEventDto interfaceUpdatedEventDto)
    {
        InterfaceUpdatedEventDto result = new InterfaceUpdatedEventDto(interfaceUpdatedEventDto);
        state = 0;
        return result;
    }

    /// <summary>
    /// Returns the stored reference and may return null. Callers that change it also change this
    /// record.
    /// </summary>
    private static List<string>? GetIpAddresses(ref int with, ref int state, ref int validator, InterfaceUpdatedEventDto interfaceUpdatedEventDto)
    {
        List<string>? result = interfaceUpdatedEventDto.ipAddresses;
        state = 0;
        return result;
    }

    private static void SetAlias(ref int with, ref int state, ref int validator, InterfaceUpdatedEventDto interfaceUpdatedEventDto, string value)
    {
        interfaceUpdatedEventDto.alias = value;
        state = 0;
    }

    /// <summary>
    /// Fifth field. A match gives 36 and a mismatch gives 2+36 = 38.
    /// </summary>
    private static bool CheckIsConnectedEqual(ref int with, ref int state, ref int validator, InterfaceUpdatedEventDto interfaceUpdatedEventDto, InterfaceUpdatedEventDto obj02)
    {
        int place;
        if (EqualityComparer<bool>.Default.Equals(interfaceUpdatedEventDto.isConnected, obj02.isConnected))
        {
            place = 0;
        }
        else
        {
            place = 1;
        }

        int num = place * 2 + 36;
        with = num;
        bool result = default(bool);
        return result;
    }

    /// <summary>
    /// First field after the type check. A match gives 32 and a mismatch gives 6+32 = 38.
    /// </summary>
    private static bool CheckInterfaceIdEqual(ref int with, ref int state, ref int validator, InterfaceUpdatedEventDto interfaceUpdatedEventDto, InterfaceUpdatedEventDto obj02)
    {
        int place;
        if (EqualityComparer<string>.Default.Equals(interfaceUpdatedEventDto.interfaceId, obj02.interfaceId))
        {
            place = 0;
        }
        else
        {
            place = 1;
        }

        int num = place * 6 + 32;
        with = num;
        bool result = default(bool);
        return result;
    }

    /// <summary>
    /// Same reference gives 1*3+22 = 25, the shortcut that skips every field. Otherwise it
    /// continues at 22.
    /// </summary>
    private static bool CheckSameReference(ref int with, ref int state, ref int validator, InterfaceUpdatedEventDto interfaceUpdatedEventDto, InterfaceUpdatedEventDto obj02)
    {
        int place = ((object?)interfaceUpdatedEventDto == obj02) ? 1 : 0;
        int num = place * 3 + 22;
        with = num;
        bool result = default(bool);
        return result;
    }

    private static string GetInterfaceId(ref int with, ref int state, ref int validator, InterfaceUpdatedEventDto interfaceUpdatedEventDto)
    {
        string result = interfaceUpdatedEventDto.interfaceId;
        state = 0;
        return result;
    }

    /// <summary>
    /// Second field. A match gives 33 and a mismatch gives 5+33 = 38.
    /// </summary>
    private static bool CheckDescriptionEqual(ref int with, ref int state, ref int validator, InterfaceUpdatedEventDto interfaceUpdatedEventDto, InterfaceUpdatedEventDto obj02)
    {
        int place;
        if (EqualityComparer<string>.Default.Equals(interfaceUpdatedEventDto.description, obj02.description))
        {
            place = 0;
        }
        else
        {
            place = 1;
        }

        int num = place * 5 + 33;
        with = num;
        bool result = default(bool);
        return result;
    }

    private static string GetMacAddress(ref int with, ref int state, ref int validator, InterfaceUpdatedEventDto interfaceUpdatedEventDto)
    {
        string result = interfaceUpdatedEventDto.macAddress;
        state = 0;
        return result;
    }

    /// <summary>
    /// A change in place after hashing leaves any hash-based collection holding this instance
    /// inconsistent.
    /// </summary>
    private static void SetIsConnected(ref int with, ref int state, ref int validator, InterfaceUpdatedEventDto interfaceUpdatedEventDto, bool value)
    {
        interfaceUpdatedEventDto.isConnected = value;
        state = 0;
    }

    /// <summary>
    /// Unequal terminal: sets state to 0 so the step sequence stops here.
    /// </summary>
    private static bool ReturnFalse(ref int with, ref int state, ref int validator, InterfaceUpdatedEventDto interfaceUpdatedEventDto, InterfaceUpdatedEventDto obj02)
    {
        bool result = false;
        state = 0;
        return result;
    }

    /// <summary>
    /// Any other type becomes null before the typed comparison.
    /// </summary>
    private static bool EqualsObject(ref int with, ref int state, ref int validator, InterfaceUpdatedEventDto interfaceUpdatedEventDto, object? text)
    {
        bool result = interfaceUpdatedEventDto.Equals(text as InterfaceUpdatedEventDto);
        state = 0;
        return result;
    }

    /// <summary>
    /// Outputs follow declaration order, from interfaceId through ipAddresses. Positional
    /// deconstruction relies on that order.
    /// </summary>
    private static void DeconstructValues(ref int with, ref int state, ref int validator, ref string interfaceId, InterfaceUpdatedEventDto interfaceUpdatedEventDto, ref string description, ref string macAddress, ref string alias, ref bool isConnected, ref bool isEnabled, ref List<string>? ipAddresses)
    {
        interfaceId = interfaceUpdatedEventDto.interfaceId;
        description = interfaceUpdatedEventDto.description;
        macAddress = interfaceUpdatedEventDto.macAddress;
        alias = interfaceUpdatedEventDto.alias;
        isConnected = interfaceUpdatedEventDto.isConnected;
        isEnabled = interfaceUpdatedEventDto.isEnabled;
        // The list is handed out by reference, not copied.
        ipAddresses = interfaceUpdatedEventDto.ipAddresses;
        state = 0;
    }

    /// <summary>
    /// Same reference gives 1*10+29 = 39. A different reference gives 29, the entry to the null
    /// checks.
    /// </summary>
    private static bool CheckSameReferenceAlternate(ref int with, ref int state, ref int validator, InterfaceUpdatedEventDto interfaceUpdatedEventDto, InterfaceUpdatedEventDto obj02)
    {
        int place = ((object?)interfaceUpdatedEventDto == obj02) ? 1 : 0;
        int num = place * 10 + 29;
        with = num;
        bool result = default(bool);
        return result;
    }

    private static bool ReturnFalseAlternate(ref int with, ref int state, ref int validator, InterfaceUpdatedEventDto interfaceUpdatedEventDto, InterfaceUpdatedEventDto obj02)
    {
        bool result = false;
        state = 0;
        return result;
    }

    /// <summary>
    /// Stores the caller's list as is, so later changes made by the caller show through this
    /// record.
    /// </summary>
    private static void SetIpAddresses(ref int with, ref int state, ref int validator, InterfaceUpdatedEventDto interfaceUpdatedEventDto, List<string>? ipAddresses)
    {
        interfaceUpdatedEventDto.ipAddresses = ipAddresses;
        state = 0;
    }

    /// <summary>
    /// List&lt;string&gt; has no value equality, so this is true only for the same list instance or
    /// for both null.
    /// </summary>
    private static bool IpAddressesEqual(ref int with, ref int state, ref int validator, InterfaceUpdatedEventDto interfaceUpdatedEventDto, InterfaceUpdatedEventDto obj02)
    {
        bool result = EqualityComparer<List<string>?>.Default.Equals(interfaceUpdatedEventDto.ipAddresses, obj02.ipAddresses);
        state = 0;
        return result;
    }

    private static void SetDescription(ref int with, ref int state, ref int validator, InterfaceUpdatedEventDto interfaceUpdatedEventDto, string value)
    {
        interfaceUpdatedEventDto.description = value;
        state = 0;
    }

    private static string GetDescription(ref int with, ref int state, ref int validator, InterfaceUpdatedEventDto interfaceUpdatedEventDto)
    {
        string result = interfaceUpdatedEventDto.description;
        state = 0;
        return result;
    }

    /// <summary>
    /// Uses ==, which handles null operands before any instance member is called.
    /// </summary>
    private static bool NotEqual(ref int with, ref int state, ref int validator, InterfaceUpdatedEventDto interfaceUpdatedEventDto, InterfaceUpdatedEventDto obj02)
    {
        bool result = !(interfaceUpdatedEventDto == obj02);
        state = 0;
        return result;
    }

    private static void SetIsEnabled(ref int with, ref int state, ref int validator, InterfaceUpdatedEventDto interfaceUpdatedEventDto, bool value)
    {
        interfaceUpdatedEventDto.isEnabled = value;
        state = 0;
    }

    /// <summary>
    /// Appends " }" after the listed members.
    /// </summary>
    private static string CloseMembers(ref int with, ref int state, ref int validator, ref StringBuilder builder, ref object? text, InterfaceUpdatedEventDto interfaceUpdatedEventDto)
    {
        builder.Append(' ');
        builder.Append('}');
        string result = builder.ToString();
        state = 0;
        return result;
    }

    private static bool ReturnTrue(ref int with, ref int state, ref int validator, InterfaceUpdatedEventDto interfaceUpdatedEventDto, InterfaceUpdatedEventDto obj02)
    {
        bool result = true;
        state = 0;
        return result;
    }

    private static void SetMacAddress(ref int with, ref int state, ref int validator, InterfaceUpdatedEventDto interfaceUpdatedEventDto, string value)
    {
        interfaceUpdatedEventDto.macAddress = value;
        state = 0;
    }

    private static string GetAlias(ref int with, ref int state, ref int validator, InterfaceUpdatedEventDto interfaceUpdatedEventDto)
    {
        string result = interfaceUpdatedEventDto.alias;
        state = 0;
        return result;
    }

    private static bool ReturnTrueAlternate(ref int with, ref int state, ref int validator, InterfaceUpdatedEventDto interfaceUpdatedEventDto, InterfaceUpdatedEventDto obj02)
    {
        bool result = true;
        state = 0;
        return result;
    }

    /// <summary>
    /// A non-null left side gives 23 and a null one gives 24.
    /// </summary>
    private static bool CheckNotNull(ref int with, ref int state, ref int validator, InterfaceUpdatedEventDto interfaceUpdatedEventDto, InterfaceUpdatedEventDto obj02)
    {
        int place;
        if ((object?)interfaceUpdatedEventDto != null)
        {
            place = 0;
        }
        else
        {
            place = 1;
        }

        int num = place * 1 + 23;
        with = num;
        bool result = default(bool);
        return result;
    }

    private static bool GetIsEnabled(ref int with, ref int state, ref int validator, InterfaceUpdatedEventDto interfaceUpdatedEventDto)
    {
        bool result = interfaceUpdatedEventDto.isEnabled;
        state = 0;
        return result;
    }

    /// <summary>
    /// Used when no members were written, giving "{}" with no inner space.
    /// </summary>
    private static string CloseBuilder(ref int with, ref int state, ref int validator, ref StringBuilder builder, ref object? text, InterfaceUpdatedEventDto interfaceUpdatedEventDto)
    {
        builder.Append('}');
        string result = builder.ToString();
        state = 0;
        return result;
    }

    private static bool GetIsConnected(ref int with, ref int state, ref int validator, InterfaceUpdatedEventDto interfaceUpdatedEventDto)
    {
        bool result = interfaceUpdatedEventDto.isConnected;
        state = 0;
        return result;
    }

    /// <summary>
    /// Sixth field and the last check before the list. A match continues at 37 and a mismatch gives
    /// 38.
    /// </summary>
    private static bool CheckIsEnabledEqual(ref int with, ref int state, ref int validator, InterfaceUpdatedEventDto interfaceUpdatedEventDto, InterfaceUpdatedEventDto obj02)
    {
        int place;
        if (EqualityComparer<bool>.Default.Equals(interfaceUpdatedEventDto.isEnabled, obj02.isEnabled))
        {
            place = 0;
        }
        else
        {
            place = 1;
        }

        int num = place * 1 + 37;
        with = num;
        bool result = default(bool);
        return result;
    }

    /// <summary>
    /// Exact runtime type match continues at 31. A differing type goes to 7+31 = 38.
    /// </summary>
    private static bool CheckEqualityContract(ref int with, ref int state, ref int validator, InterfaceUpdatedEventDto interfaceUpdatedEventDto, InterfaceUpdatedEventDto obj02)
    {
        int place;
        if (interfaceUpdatedEventDto.EqualityContract == obj02.EqualityContract)
        {
            place = 0;
        }
        else
        {
            place = 1;
        }

        int num = place * 7 + 31;
        with = num;
        bool result = default(bool);
        return result;
    }

    private static bool EqualsTyped(ref int with, ref int state, ref int validator, InterfaceUpdatedEventDto interfaceUpdatedEventDto, InterfaceUpdatedEventDto obj02)
    {
        bool result = interfaceUpdatedEventDto.Equals(obj02);
        state = 0;
        return result;
    }

    /// <summary>
    /// Folds the type and all seven fields with the multiplier -1521134295. The order must match
    /// the field order, or the hash values change.
    /// </summary>
    private static int ComputeHashCode(ref int with, ref int state, ref int validator, InterfaceUpdatedEventDto interfaceUpdatedEventDto)
    {
        // A null list hashes to 0 through the default comparer. A non-null list hashes by
        // identity, not by its contents.
        int result = ((((((EqualityComparer<Type>.Default.GetHashCode(interfaceUpdatedEventDto.EqualityContract) * -1521134295 + EqualityComparer<string>.Default.GetHashCode(interfaceUpdatedEventDto.interfaceId)) * -1521134295 + EqualityComparer<string>.Default.GetHashCode(interfaceUpdatedEventDto.description)) * -1521134295 + EqualityComparer<string>.Default.GetHashCode(interfaceUpdatedEventDto.macAddress)) * -1521134295 + EqualityComparer<string>.Default.GetHashCode(interfaceUpdatedEventDto.alias)) * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(interfaceUpdatedEventDto.isConnected)) * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(interfaceUpdatedEventDto.isEnabled)) * -1521134295 + EqualityComparer<List<string>>.Default.GetHashCode(interfaceUpdatedEventDto.ipAddresses!);
        state = 0;
        return result;
    }

}
