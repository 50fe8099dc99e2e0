namespace ControllerServiceModel.Datastore.Model;

/// <summary>
/// Adds a stream index to the base clock source.
/// </summary>
public class StreamClockSource : ClockSource
{
    private readonly ushort streamIndex;

    public ushort StreamIndex => streamIndex;

    public override bool IsStreamSource => true;
}
