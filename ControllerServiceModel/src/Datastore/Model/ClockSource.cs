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

    protected ClockSource()
    {
    }

    protected ClockSource(ushort index, string name)
    {
        ioIndex = index;
        indexWarningShown = name;
    }

    public string Name => indexWarningShown;

    public ushort Index => ioIndex;

    /// <summary>
    /// An entity that becomes the clock reference can't follow a stream, so only a source that
    /// is no stream source is kept.
    /// </summary>
    public bool KeepWhenSelectingAsMaster => !IsStreamSource;

    public virtual bool IsStreamSource => false;
}
