namespace ControllerServiceModel.Datastore.Model;

/// <summary>
/// The descriptors of an entity whose name can change.
/// </summary>
public enum ControlledEntityDescriptorField
{
    Entity,
    Configuration,
    AudioUnit,
    StreamInput,
    StreamOutput,
    AvbInterface,
    ClockSource,
    ClockDomain,
    AudioCluster,
}
