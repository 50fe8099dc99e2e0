namespace ControllerServiceModel.Datastore.Model;

/// <summary>
/// The media clock reference and the selected source are set apart; nothing here keeps them in step.
/// </summary>
public class ClockDomain
{
    private readonly ushort clockDomainIndex;
    private ulong currentClockSourceId;
    private readonly List<IClockSource> clockSources;
    private IClockSource? currentClockSource;

    public ClockDomain(ushort clockDomainIndex, IAvdeccEntity device)
    {
        this.clockDomainIndex = clockDomainIndex;
        Device = device;
    }

    /// <summary>
    /// The entity the domain belongs to.
    /// </summary>
    public IAvdeccEntity Device { get; }

    /// <summary>
    /// Whether the domain has been marked as the entity's active clock domain.
    /// </summary>
    public bool IsItselfActiveClockDomain { get; private set; }

    /// <summary>
    /// Marks the domain as the entity's active clock domain; true when that changed the mark.
    /// </summary>
    public bool SetIsItselfActiveClockDomain()
    {
        if (IsItselfActiveClockDomain)
            return false;
        IsItselfActiveClockDomain = true;
        return true;
    }

    public ushort Index
    {
        get => clockDomainIndex;
        init => clockDomainIndex = value;
    }

    /// <summary>
    /// Entity id at the end of the domain's media clock chain.
    /// </summary>
    public ulong MediaClockReference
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

    public IClockSource? SelectedClockSource
    {
        get => currentClockSource;
        set => currentClockSource = value;
    }
}
