/*
 * Record naming a sort column by index and a ListSortDirection, with value equality, hashing,
 * cloning, deconstruction and text output written as numbered steps. Branching steps store the
 * following step in next and return the type's default; terminal steps set done to 0 and return
 * the answer. Equality checks reference identity and nulls, then the equality contract, the index
 * and the direction, and every mismatch lands on the same step.
 */
using ViewModels.Services.Interfaces;

using System.ComponentModel;
using System.Text;

namespace ViewModels.Services.Interfaces;

public partial record SortColumnOption
{
    /// <summary>
    /// Index and direction are both compared, hashed and deconstructed; the setter steps change
    /// them in place.
    /// </summary>
    private int _index;
    private ListSortDirection _direction;
    private static nint[] _steps;

    private static void SetDirectionStep(ref int next, ref int done, ref int spare, SortColumnOption option, ListSortDirection value)
    { option._direction = value; done = 0; }

    private static SortColumnOption CloneStep(ref int next, ref int done, ref int spare, SortColumnOption option)
    { var value = new SortColumnOption(option); done = 0; return value; }

    private static void DeconstructStep(ref int next, ref int done, ref int spare, ref int index, SortColumnOption option, ref ListSortDirection direction)
    { index = option.Index; direction = option.Direction; done = 0; }

    private static int GetHashCodeStep(ref int next, ref int done, ref int spare, SortColumnOption option)
    { var value = (EqualityComparer<Type>.Default.GetHashCode(option.EqualityContract) * -1521134295 + EqualityComparer<int>.Default.GetHashCode(option._index)) * -1521134295 + EqualityComparer<ListSortDirection>.Default.GetHashCode(option._direction); done = 0; return value; }

    private static int GetIndexStep(ref int next, ref int done, ref int spare, SortColumnOption option)
    {
        var value = option._index;
        done = 0;
        return value;
    }

    private static bool CheckSameReferenceStep(ref int next, ref int done, ref int spare, SortColumnOption self, SortColumnOption other)
    { var value = ((object)self == other ? 1 : 0) * 3 + 12; next = value; return default; }

    private static bool CompareIndexStep(ref int next, ref int done, ref int spare, SortColumnOption self, SortColumnOption other)
    { int branch; switch (EqualityComparer<int>.Default.Equals(self._index, other._index)) { case true: branch = 0; break; default: branch = 1; break; } var value = branch * 1 + 22; next = value; return default; }

    private static bool CheckSelfNullStep(ref int next, ref int done, ref int spare, SortColumnOption self, SortColumnOption other)
    { int branch; switch (self) { case null: branch = 1; break; default: branch = 0; break; } var value = branch * 1 + 13; next = value; return default; }

    private static bool EqualsObjectStep(ref int next, ref int done, ref int spare, SortColumnOption self, object other)
    {
        var value = self.Equals(other as SortColumnOption);
        done = 0;
        return value;
    }

    private static string AppendClosingStep(ref int next, ref int done, ref int spare, ref StringBuilder builder, ref object boxed, SortColumnOption option)
    { builder.Append('}'); var value = builder.ToString(); done = 0; return value; }

    private static bool EqualsTrueStep(ref int next, ref int done, ref int spare, SortColumnOption self, SortColumnOption other)
    { var value = true; done = 0; return value; }

    private static bool EqualsTypedStep(ref int next, ref int done, ref int spare, SortColumnOption self, SortColumnOption other)
    {
        var value = self.Equals(other);
        done = 0;
        return value;
    }

    private static bool NotEqualsStep(ref int next, ref int done, ref int spare, SortColumnOption self, SortColumnOption other)
    { var value = !(self == other); done = 0; return value; }

    private static void SetIndexStep(ref int next, ref int done, ref int spare, SortColumnOption option, int value)
    { option._index = value; done = 0; }

    private static string AppendClosingWithSpaceStep(ref int next, ref int done, ref int spare, ref StringBuilder builder, ref object boxed, SortColumnOption option)
    { builder.Append(' '); builder.Append('}'); var value = builder.ToString(); done = 0; return value; }

    private static bool CompareDirectionStep(ref int next, ref int done, ref int spare, SortColumnOption self, SortColumnOption other)
    { var value = EqualityComparer<ListSortDirection>.Default.Equals(self._direction, other._direction); done = 0; return value; }

    private static ListSortDirection GetDirectionStep(ref int next, ref int done, ref int spare, SortColumnOption option)
    { var value = option._direction; done = 0; return value; }

    private static bool CheckOperandReferenceStep(ref int next, ref int done, ref int spare, SortColumnOption self, SortColumnOption other)
    { var value = ((object)self == other ? 1 : 0) * 5 + 19; next = value; return default; }

    private static bool EqualsFalseStep(ref int next, ref int done, ref int spare, SortColumnOption self, SortColumnOption other)
    { var value = false; done = 0; return value; }

    private static bool EqualsSameReferenceStep(ref int next, ref int done, ref int spare, SortColumnOption self, SortColumnOption other)
    { var value = true; done = 0; return value; }

    private static bool EqualsNullStep(ref int next, ref int done, ref int spare, SortColumnOption self, SortColumnOption other)
    { var value = false; done = 0; return value; }

    private static bool CheckOtherNullStep(ref int next, ref int done, ref int spare, SortColumnOption self, SortColumnOption other)
    { int branch; switch (other) { case null: branch = 1; break; default: branch = 0; break; } var value = branch * 3 + 20; next = value; return default; }

    private static bool CompareContractStep(ref int next, ref int done, ref int spare, SortColumnOption self, SortColumnOption other)
    { int branch; switch (self.EqualityContract == other.EqualityContract) { case true: branch = 0; break; default: branch = 1; break; } var value = branch * 2 + 21; next = value; return default; }

    private static Type GetEqualityContractStep(ref int next, ref int done, ref int spare)
    { var value = typeof(SortColumnOption); done = 0; return value; }

}
