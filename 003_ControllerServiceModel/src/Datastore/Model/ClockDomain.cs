namespace ControllerServiceModel.Datastore.Model;

/// <summary>
/// The current source id and current source object are set apart; nothing here keeps them in step.
/// </summary>
public class ClockDomain
{
    private readonly ushort clockDomainIndex;
    private ulong currentClockSourceId;
    private readonly List<IClockSource> clockSources;
    private IClockSource? currentClockSource;

    public ushort ClockDomainIndex => clockDomainIndex;

    public ulong CurrentClockSourceId
    {
        get => currentClockSourceId;
        set => currentClockSourceId = value;
    }

    /// <summary>
    /// The list can be replaced only at initialization, though its contents stay mutable.
    /// </summary>
    public List<IClockSource> ClockSources
    {
        get => clockSources;
        init => clockSources = value;
    }

    public IClockSource? CurrentClockSource
    {
        get => currentClockSource;
        set => currentClockSource = value;
    }
}
