namespace ControllerServiceModel;

/// <summary>
/// Represents a system among entities. This can be used to define which entities can be connected with each other or
/// used with each other e.g. mixers and their preview outputs.
/// </summary>
/// <param name="id">
/// A numeric entity ID. If two systems have the same ID, they are considered equal. IDs are used when querying for
/// items that can be used with each other across a set of systems. E.g. searching the data store for mixers that may
/// work with a particular preview channel. IDs are also useful to implement more complex searches. For example to
/// list all unique systems in a console (i.e. the console is not listed multiple times for each of its processing
/// boards), one approach could be to group the list of systems by their IDs.
/// </param>
/// <param name="name">User-presentable name for the system. This should be displayed to user instead of the ID as the
/// ID is difficult to interpret for the user.</param>
public record struct SystemId(ulong id, string name)
{
}

/// <summary>
/// Event arguments for the SystemIdAdded event in DataStore.
/// </summary>
/// <param name="systemId">The ID for the system that was added</param>
/// <param name="systemName">User-presentable name of the system that was added</param>
public class SystemIdAddedEventArgs(ulong systemId, string systemName) : EventArgs
{
    /// <summary>
    /// Captured once at construction, so a handler always sees the id and name that were current
    /// when the system was added, even if the data store changes them later.
    /// </summary>
    private readonly ulong m_systemId = systemId;
    /// <summary>
    /// Not checked for null or empty; a handler that shows this name to the user should allow for
    /// either.
    /// </summary>
    private readonly string m_systemName = systemName;

    /// <summary>
    /// The ID for the system that was added.
    /// </summary>
    public ulong SystemId => m_systemId;

    /// <summary>
    /// User-presentable name of the system that was added.
    /// </summary>
    public string SystemName => m_systemName;
}

/// <summary>
/// Event arguments for the systemIdRemoved event in Datastore.
/// </summary>
/// <param name="systemId">The ID for the system that was removed</param>
/// <param name="systemName">User-presentable name of the system that was removed</param>
public class SystemIdRemovedEventArgs(ulong systemId, string systemName) : EventArgs
{
    /// <summary>
    /// Stays separate from the added-event type so a handler can subscribe to removals alone. The
    /// fields are read-only, so the values cannot change after the event is raised.
    /// </summary>
    private readonly ulong m_systemId = systemId;
    /// <summary>
    /// Holds the name the system had when it was removed, because the system may no longer be found
    /// in the data store by the time the handler runs.
    /// </summary>
    private readonly string m_systemName = systemName;

    /// <summary>
    /// The ID for the system that was removed.
    /// </summary>
    public ulong SystemId => m_systemId;

    /// <summary>
    /// User-presentable name of the system that was removed.
    /// </summary>
    public string SystemName => m_systemName;
}
