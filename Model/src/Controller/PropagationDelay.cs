/*
 * Wraps a raw delay count and scales it into meters or feet by fixed factors. Ordering and
 * equality use the raw count.
 */
namespace Model.Controller;

public readonly record struct PropagationDelay(uint Value) : IComparable<PropagationDelay>, IEquatable<PropagationDelay>
{
    private static readonly double _metersConvertionFactor = 0.1887;
    private static readonly double _feetConvertionFactor = 0.619;

    /// <summary>
    /// For example, Value 100 gives 18.87 meters and 61.9 feet.
    /// </summary>
    public double Meters => Value * _metersConvertionFactor;

    public double Feet => Value * _feetConvertionFactor;

    public int CompareTo(PropagationDelay other)
    {
        uint thisValue = Value;
        return thisValue.CompareTo(other.Value);
    }
}
