using la.atdeccAutomation;
using la.avdeccEntityModel;
using ControllerServiceModel.Datastore.Model;

namespace DrasaZa
{
  /// <summary>
  /// Exposes a device clock source read-only; IsWritable is always false, and Type is the raw enum
  /// value.
  /// </summary>
  public class LaClockSource : IClockSource
  {
    ClockSource _clockSource;

    /* IClockSource */
    ClockSource IClockSource.Source => _clockSource;

    string IClockSource.Display => _clockSource.ToString();

    bool IClockSource.IsWritable => false;

    ushort IClockSource.Type => (ushort)_clockSource;
  }
}
