namespace ControllerServiceModel.Datastore.Model;

/// <summary>
/// Sources are not stream sources unless a subclass overrides IsStreamSource.
/// </summary>
public abstract class ClockSource : IClockSource
{
    private string indexWarningShown;
    private readonly ushort ioIndex;

    public string IndexWarningShown
    {
        get => indexWarningShown;
        set => indexWarningShown = value;
    }

    public ushort IoIndex => ioIndex;

    public virtual bool IsStreamSource => false;
}
