using la.atdeccAutomation;
using ControllerServiceModel.Datastore.Model;
using ClockSource = la.atdeccAutomation.ClockSource;

namespace DrasaZa
{
  /// <summary>
  /// Exposes a device clock source read-only; IsWritable is always false, and Type is the raw enum
  /// value.
  /// </summary>
  public class LaClockSource : IClockSource
  {
    ClockSource _clockSource;

    public LaClockSource(ClockSource clockSource)
    {
      _clockSource = clockSource;
    }

    /// <summary>The clock source as the automation layer names it.</summary>
    public ClockSource Base => _clockSource;

    public ClockSource Source => _clockSource;

    public string Display => _clockSource.ToString();

    public bool IsWritable => false;

    public ushort Type => (ushort)_clockSource;

    /* IClockSource */
    string IClockSource.Name => Display;

    ushort IClockSource.Index => Type;

    /// <summary>A clock source that follows an input stream is not kept when the entity becomes the leader.</summary>
    bool IClockSource.KeepWhenSelectingAsMaster => _clockSource < ClockSource.InputStream;
  }
}
