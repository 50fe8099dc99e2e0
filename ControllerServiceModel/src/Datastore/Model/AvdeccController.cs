namespace ControllerServiceModel.Datastore.Model;

/// <summary>
/// Entity id is fixed; addresses can be set only at initialization.
/// </summary>
public class AvdeccController
{
    private readonly ulong entityId;
    private readonly string ipAddress;
    private readonly string macAddress;

    public AvdeccController(ulong entityId)
    {
        this.entityId = entityId;
    }

    public ulong EntityId => entityId;

    public string? Name { get; init; }

    public string? Group { get; init; }

    /// <summary>
    /// The entities that this remote controller holds (filled by the entities data store).
    /// </summary>
    public List<IAvdeccEntity> Entities { get; } = new();

    public string IpAddress
    {
        get => ipAddress;
        init => ipAddress = value;
    }

    public string MacAddress
    {
        get => macAddress;
        init => macAddress = value;
    }
}
