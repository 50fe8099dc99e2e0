namespace ControllerServiceModel.Datastore.Model;

/// <summary>
/// Lock state of an entity as the AVDECC controller reports it.
/// </summary>
public enum LockState
{
    Undefined = 0,
    NotLocked = 1,
    TryLock = 2,
    Locked = 3,
    LockedByOther = 4,
}
