namespace Model.Utils;

public static class NumericExtensions
{
  /// <summary>
  /// Gap between 1.0 and the next larger double, used as a comparison tolerance.
  /// </summary>
  private static readonly double _doubleEpsilon = 2.220446049250313E-16;
  private static readonly float _floatEpsilon = 1.192092910898726E-07f;
}
