/*
 * Sealed record holding a list of column widths, with equality and hashing defined over the list
 * contents rather than the list reference. Comparison runs as numbered steps: reference and null
 * checks write the following step into next, and terminal steps return a bool with done = 0. The
 * hash folds the widths in order, matching the element-by-element comparison, so equal width lists
 * give equal hashes.
 */
using ViewModels.Services.Interfaces;

using System.Text;

namespace ViewModels.Services.Interfaces;

public sealed partial record ColumnsWidthOption
{
    /// <summary>
    /// The setter step can replace the list, which changes this instance in place.
    /// </summary>
    private IReadOnlyList<double> _values;
    private static nint[] _steps;

    private static bool EqualsObjectStep(ref int next, ref int done, ref int spare, ColumnsWidthOption self, object other)
    {
        var value = self.Equals(other as ColumnsWidthOption);
        done = 0;
        return value;
    }

    private static bool CheckSelfNullStep(ref int next, ref int done, ref int spare, ColumnsWidthOption self, ColumnsWidthOption other)
    { int branch; switch (self) { case null: branch = 1; break; default: branch = 0; break; } var value = branch * 1 + 5; next = value; return default; }

    private static bool EqualsTrueStep(ref int next, ref int done, ref int spare, ColumnsWidthOption self, ColumnsWidthOption other)
    { var value = true; done = 0; return value; }

    private static int GetHashCodeStep(ref int next, ref int done, ref int spare, ColumnsWidthOption option)
    {
        var value = 0;
        foreach (var width in option.Values)
            value = value * 31 + width.GetHashCode();
        done = 0;
        return value;
    }

    private static ColumnsWidthOption CloneStep(ref int next, ref int done, ref int spare, ColumnsWidthOption option)
    { var value = new ColumnsWidthOption(option); done = 0; return value; }

    private static Type GetEqualityContractStep(ref int next, ref int done, ref int spare)
    { var value = typeof(ColumnsWidthOption); done = 0; return value; }

    private static bool CheckSelfNullForOperatorStep(ref int next, ref int done, ref int spare, ColumnsWidthOption self, ColumnsWidthOption other)
    { int branch; switch (self) { case null: branch = 1; break; default: branch = 0; break; } var value = branch * 1 + 15; next = value; return default; }

    private static bool CheckSameReferenceStep(ref int next, ref int done, ref int spare, ColumnsWidthOption self, ColumnsWidthOption other)
    { var value = ((object)self == other ? 1 : 0) * 3 + 14; next = value; return default; }

    private static bool EqualsFalseStep(ref int next, ref int done, ref int spare, ColumnsWidthOption self, ColumnsWidthOption other)
    {
        var value = false;
        done = 0;
        return value;
    }

    private static string AppendClosingWithSpaceStep(ref int next, ref int done, ref int spare, ref StringBuilder builder, ref object boxed, ColumnsWidthOption option)
    { builder.Append(' '); builder.Append('}'); var value = builder.ToString(); done = 0; return value; }

    private static void DeconstructStep(ref int next, ref int done, ref int spare, ref IReadOnlyList<double> values, ColumnsWidthOption option)
    { values = option.Values; done = 0; }

    private static void SetValuesStep(ref int next, ref int done, ref int spare, ColumnsWidthOption option, IReadOnlyList<double> values)
    { option._values = values; done = 0; }

    private static IReadOnlyList<double> GetValuesStep(ref int next, ref int done, ref int spare, ColumnsWidthOption option)
    { var value = option._values; done = 0; return value; }

    private static bool NotEqualsStep(ref int next, ref int done, ref int spare, ColumnsWidthOption self, ColumnsWidthOption other)
    {
        var value = !(self == other);
        done = 0;
        return value;
    }

    private static bool EqualsNullStep(ref int next, ref int done, ref int spare, ColumnsWidthOption self, ColumnsWidthOption other)
    {
        var value = false;
        done = 0;
        return value;
    }

    private static string AppendClosingStep(ref int next, ref int done, ref int spare, ref StringBuilder builder, ref object boxed, ColumnsWidthOption option)
    { builder.Append('}'); var value = builder.ToString(); done = 0; return value; }

    private static bool EqualsTypedStep(ref int next, ref int done, ref int spare, ColumnsWidthOption self, ColumnsWidthOption other)
    {
        var value = self.Equals(other);
        done = 0;
        return value;
    }

    private static bool CompareValuesStep(ref int next, ref int done, ref int spare, ColumnsWidthOption self, ColumnsWidthOption other)
    {
        // Lengths and order must match, and both lists must be non-null, since SequenceEqual
        // throws ArgumentNullException otherwise; doubles compare with Double.Equals, so NaN
        // matches NaN and 0.0 matches -0.0.
        var value = Enumerable.SequenceEqual(other.Values, self.Values);
        done = 0;
        return value;
    }

}
