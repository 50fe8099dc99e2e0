/*
 * Holds a named configuration entry with a selection flag, and splits its record behaviour
 * (equality, hashing, text output, copying, deconstruction and property access) into small static
 * steps. Every step takes the same three ref ints first. Branch steps write a step number into
 * nextState, computed from a 0 or 1 outcome, and the bool they return is always false and carries
 * no result. Terminal steps set exitState to 0 and return the real value. Equality is split into
 * separate tests for same reference, nulls, equality contract and name, each of which only picks a
 * step number, plus terminal steps that compare isSelected or return a fixed true or false.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Communication.Dto.Controller;

public partial record ConfigurationDto
{
    public string name { get; set; }
    public bool isSelected { get; set; }

    /// <summary>
    /// Both values are stored as given with no null check, so name can hold null despite its
    /// non-nullable type.
    /// </summary>
    public ConfigurationDto(string name, bool isSelected)
    {
        this.name = name;
        this.isSelected = isSelected;
    }
    /// <summary>
    /// Static and nullable: one array of native-sized integers shared by every instance, and
    /// possibly null until something assigns it.
    /// </summary>
    private static nint[]? stateTable;

    /// <summary>
    /// Terminal step: reports equal and sets exitState to 0, which ends the step sequence.
    /// </summary>
    private static bool ReturnTrue(ref int nextState, ref int exitState, ref int finallyState, ConfigurationDto configurationDto, ConfigurationDto other)
    {
        bool result = true;
        exitState = 0;
        return result;
    }

    private static string CloseMembers(ref int nextState, ref int exitState, ref int finallyState, ref StringBuilder builder, ref object? context, ConfigurationDto configurationDto)
    {
        // Adds a space before the closing brace, so member text ends as "... }"; CloseBuilder is
        // the variant that adds no space. The finished text is returned whole.
        builder.Append(' ');
        builder.Append('}');
        string result = builder.ToString();
        exitState = 0;
        return result;
    }

    private static int ComputeHashCode(ref int nextState, ref int exitState, ref int finallyState, ConfigurationDto configurationDto)
    {
        // Folds the contract type, name and isSelected in that order, multiplying the running
        // value by -1521134295 before each addition. In C#'s default unchecked context the
        // products wrap instead of throwing. A null name contributes 0 through the default
        // comparer. The same three parts decide equality, so equal instances get equal hashes, and
        // reordering the terms changes every hash value.
        int result = (EqualityComparer<Type>.Default.GetHashCode(configurationDto.EqualityContract) * -1521134295 + EqualityComparer<string>.Default.GetHashCode(configurationDto.name)) * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(configurationDto.isSelected);
        exitState = 0;
        return result;
    }

    private static bool CheckNameEqual(ref int nextState, ref int exitState, ref int finallyState, ConfigurationDto configurationDto, ConfigurationDto other)
    {
        int branch;
        // The default string comparer is ordinal and case-sensitive, so "A" and "a" differ, while
        // two null names match.
        if (EqualityComparer<string>.Default.Equals(configurationDto.name, other.name))
        {
            branch = 0;
        }
        else
        {
            branch = 1;
        }

        // The step numbers 22 and 23 must stay in step with the table that dispatches on "nextState".
        int num = branch * 1 + 22;
        // Equal names give branch 0 and step 22; different names give branch 1 and step 23, the
        // same number that a contract mismatch or a null other produces.
        nextState = num;
        bool result = default(bool);
        return result;
    }

    private static void SetIsSelected(ref int nextState, ref int exitState, ref int finallyState, ConfigurationDto configurationDto, bool value)
    {
        // Changes the shared instance in place, so every holder of the reference sees it, and its
        // hash changes too; an instance already used as a key in a hash-based collection then sits
        // under a stale hash.
        configurationDto.isSelected = value;
        exitState = 0;
    }

    private static bool CheckSameReference(ref int nextState, ref int exitState, ref int finallyState, ConfigurationDto configurationDto, ConfigurationDto other)
    {
        // The cast to object makes this a reference comparison that bypasses the record's ==
        // operator. The same instance gives branch 1 and 1 × 3 + 12 = 15; distinct instances give
        // 12.
        int branch = ((object?)configurationDto == other) ? 1 : 0;
        int num = branch * 3 + 12;
        nextState = num;
        bool result = default(bool);
        return result;
    }

    private static string GetName(ref int nextState, ref int exitState, ref int finallyState, ConfigurationDto configurationDto)
    {
        string result = configurationDto.name;
        exitState = 0;
        return result;
    }

    /// <summary>
    /// Terminal step for the unequal outcome. It sets exitState to 0 so that no further step runs.
    /// </summary>
    private static bool ReturnFalse(ref int nextState, ref int exitState, ref int finallyState, ConfigurationDto configurationDto, ConfigurationDto other)
    {
        bool result = false;
        exitState = 0;
        return result;
    }

    private static string CloseBuilder(ref int nextState, ref int exitState, ref int finallyState, ref StringBuilder builder, ref object? context, ConfigurationDto configurationDto)
    {
        builder.Append('}');
        string result = builder.ToString();
        exitState = 0;
        return result;
    }

    private static bool CheckNotNull(ref int nextState, ref int exitState, ref int finallyState, ConfigurationDto configurationDto, ConfigurationDto other)
    {
        int branch;
        // A non-null instance gives step 13; a null one gives 14.
        if ((object?)configurationDto != null)
        {
            branch = 0;
        }
        else
        {
            branch = 1;
        }

        int num = branch * 1 + 13;
        nextState = num;
        bool result = default(bool);
        return result;
    }

    private static bool CheckEqualityContract(ref int nextState, ref int exitState, ref int finallyState, ConfigurationDto configurationDto, ConfigurationDto other)
    {
        int branch;
        // Matching contract types give step 21. A mismatch gives 1 × 2 + 21 = 23, so a type
        // difference is routed exactly like a differing name.
        if (configurationDto.EqualityContract == other.EqualityContract)
        {
            branch = 0;
        }
        else
        {
            branch = 1;
        }

        int num = branch * 2 + 21;
        nextState = num;
        bool result = default(bool);
        return result;
    }

    private static bool CheckSameReferenceAlternate(ref int nextState, ref int exitState, ref int finallyState, ConfigurationDto configurationDto, ConfigurationDto other)
    {
        // Same reference test as CheckSameReference but with stride 5: the same instance gives 24,
        // and distinct instances give 19.
        int branch = ((object?)configurationDto == other) ? 1 : 0;
        int num = branch * 5 + 19;
        nextState = num;
        bool result = default(bool);
        return result;
    }

    private static bool GetIsSelected(ref int nextState, ref int exitState, ref int finallyState, ConfigurationDto configurationDto)
    {
        bool result = configurationDto.isSelected;
        exitState = 0;
        return result;
    }

    private static bool NotEqual(ref int nextState, ref int exitState, ref int finallyState, ConfigurationDto configurationDto, ConfigurationDto other)
    {
        // Negates the record's == operator, so the result is always the opposite of what ==
        // decides for the same pair.
        bool result = !(configurationDto == other);
        exitState = 0;
        return result;
    }

    private static bool EqualsTyped(ref int nextState, ref int exitState, ref int finallyState, ConfigurationDto configurationDto, ConfigurationDto other)
    {
        bool result = configurationDto.Equals(other);
        exitState = 0;
        return result;
    }

    private static bool ReturnTrueAlternate(ref int nextState, ref int exitState, ref int finallyState, ConfigurationDto configurationDto, ConfigurationDto other)
    {
        bool result = true;
        exitState = 0;
        return result;
    }

    private static Type GetEqualityContract(ref int nextState, ref int exitState, ref int finallyState)
    {
        // Fixed to this exact type and needs no instance.
        Type result = typeof(ConfigurationDto);
        exitState = 0;
        return result;
    }

    private static bool IsSelectedEqual(ref int nextState, ref int exitState, ref int finallyState, ConfigurationDto configurationDto, ConfigurationDto other)
    {
        // The last field test: it returns the comparison itself instead of writing a step number.
        bool result = EqualityComparer<bool>.Default.Equals(configurationDto.isSelected, other.isSelected);
        exitState = 0;
        return result;
    }

    private static bool ReturnFalseAlternate(ref int nextState, ref int exitState, ref int finallyState, ConfigurationDto configurationDto, ConfigurationDto other)
    {
        bool result = false;
        exitState = 0;
        return result;
    }

    private static void DeconstructValues(ref int nextState, ref int exitState, ref int finallyState, ref string name, ConfigurationDto configurationDto, ref bool isSelected)
    {
        // Fills the caller's variables in the constructor's parameter order, name first.
        name = configurationDto.name;
        isSelected = configurationDto.isSelected;
        exitState = 0;
    }

    private static bool CheckOtherNotNull(ref int nextState, ref int exitState, ref int finallyState, ConfigurationDto configurationDto, ConfigurationDto other)
    {
        int branch;
        // A non-null other gives step 20; a null other gives 1 × 3 + 20 = 23, the shared unequal
        // step.
        if ((object?)other != null)
        {
            branch = 0;
        }
        else
        {
            branch = 1;
        }

        int num = branch * 3 + 20;
        nextState = num;
        bool result = default(bool);
        return result;
    }

    private static ConfigurationDto CloneRecord(ref int nextState, ref int exitState, ref int finallyState, ConfigurationDto configurationDto)
    {
        // The copy constructor yields a separate instance, so later SetName or SetIsSelected calls
        // on it leave the source untouched.
        ConfigurationDto result = new ConfigurationDto(configurationDto);
        exitState = 0;
        return result;
    }

    private static bool EqualsObject(ref int nextState, ref int exitState, ref int finallyState, ConfigurationDto configurationDto, object? obj)
    {
        // The as cast yields null both for a null obj and for an object of another type, so both
        // reach the typed Equals with null instead of throwing.
        bool result = configurationDto.Equals(obj as ConfigurationDto);
        exitState = 0;
        return result;
    }

    private static void SetName(ref int nextState, ref int exitState, ref int finallyState, ConfigurationDto configurationDto, string value)
    {
        // No null check: a null name is stored and later hashes to 0.
        configurationDto.name = value;
        exitState = 0;
    }

}
