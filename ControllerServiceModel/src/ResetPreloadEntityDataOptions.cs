namespace ControllerServiceModel;

/// <summary>
/// Options to control a reset of preload entity data.
/// </summary>
/// <remarks>
/// Additional options may be defined in future. Clients are encouraged to use
/// named object intializer to set up the structure for resiliency in case future
/// changes require the typed structure to change.
/// </remarks>
public record ResetPreloadEntityDataOptions
{
    /// <summary>
    /// If true, also resets the entity's name. Otherwise the name is not changed.
    /// </summary>
    public bool ResetEntityName { get; init; } = false;
}
