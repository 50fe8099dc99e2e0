using JetBrains.Annotations;

namespace ViewModels.Network.Diagram;

public class DiagramCableBox : DiagramItem
{
    /// <summary>
    ///   The constant used to round off the distances in the meter area.
    /// </summary>
    private static readonly double _meterRoundingFactor = 5d;

    /// <summary>
    ///   The constant used to round off the distances in the feet area.
    /// </summary>
    private static readonly double _feetRoundingFactor = 15d;

    private readonly int _lengthFeet;
    private readonly int _lengthMillimeter;

    /// <summary>
    /// The cable length that the propagation delay gives, rounded to 5 m and to 15 ft.
    /// </summary>
    public DiagramCableBox(Model.Controller.PropagationDelay propagationDelay)
    {
        _lengthMillimeter = (int)(Math.Round(propagationDelay.Meters / _meterRoundingFactor) * _meterRoundingFactor * 1000);
        _lengthFeet = (int)(Math.Round(propagationDelay.Feet / _feetRoundingFactor) * _feetRoundingFactor);
    }

    /// <summary>
    /// Read by name from the cable-length box's bindings, so public.
    /// </summary>
    [UsedImplicitly]
    public int LengthMillimeter => _lengthMillimeter;

    [UsedImplicitly]
    public int LengthFeet => _lengthFeet;
}
