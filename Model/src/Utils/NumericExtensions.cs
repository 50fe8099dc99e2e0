/*
 * Compares doubles using an absolute tolerance, so values differing by no more than the tolerance
 * count as equal, and the strict comparisons reject them.
 */
namespace Model.Utils;

public static class NumericExtensions
{
  /// <summary>
  /// Gap between 1.0 and the next larger double, used as a comparison tolerance.
  /// </summary>
  private static readonly double _doubleEpsilon = 2.220446049250313E-16;
  private static readonly float _floatEpsilon = 1.192092910898726E-07f;

  public static bool IsCloseTo(this double value, double other) => value.IsCloseTo(other, _doubleEpsilon);

  /// <summary>
  /// The bound is inclusive; a NaN operand yields false.
  /// </summary>
  public static bool IsCloseTo(this double value, double other, double tolerance) => Math.Abs(value - other) <= tolerance;

  public static bool IsGreaterThan(this double value, double other) => value > other && !value.IsCloseTo(other);

  /// <summary>
  /// Example: 0.3 versus 0.1 + 0.2 (0.30000000000000004) differ by about 5.6E-17, which is within
  /// the epsilon, so this returns false.
  /// </summary>
  public static bool IsLessThan(this double value, double other) => value < other && !value.IsCloseTo(other);

  public static bool IsGreaterThanOrCloseTo(this double value, double other) => value > other || value.IsCloseTo(other);

  public static bool IsLessThanOrCloseTo(this double value, double other) => value < other || value.IsCloseTo(other);
}
