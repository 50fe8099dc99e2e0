/*
 * Carries one entity discovery event to subscribers as a tagged union. Each constructor records
 * which kind of event it holds (online, updated or offline) and stores only that event's payload,
 * so the other two payload fields stay null. Readers check ProvidedEntityDiscoveryEventType first,
 * then read only the matching property.
 */
using System;
using Communication.Dto.Controller;

namespace Communication.Interfaces.Controller;

/// <summary>
/// Event for discovery
/// </summary>
public class EntityDiscoveryEventReceivedEventArgs : EventArgs
{
    /// <summary>
    /// Names which of the three payload fields below the constructor filled.
    /// </summary>
    private readonly EntityDiscoveryEventType providedEntityDiscoveryEventType;
    private readonly EntityOnlineEventDto? providedEntityOnlineUpdate;
    private readonly EntityUpdatedEventDto? providedEntityUpdated;
    private readonly EntityOfflineEventDto? providedEntityOfflineUpdate;

    /// <summary>
    /// Each constructor sets the tag and one payload. The two payload fields it leaves unassigned
    /// keep their default null.
    /// </summary>
    public EntityDiscoveryEventReceivedEventArgs(EntityOnlineEventDto entityOnline)
    {
        providedEntityDiscoveryEventType = EntityDiscoveryEventType.EntityOnline;
        providedEntityOnlineUpdate = entityOnline;
    }

    public EntityDiscoveryEventReceivedEventArgs(EntityUpdatedEventDto entityUpdated)
    {
        providedEntityDiscoveryEventType = EntityDiscoveryEventType.EntityUpdated;
        providedEntityUpdated = entityUpdated;
    }

    public EntityDiscoveryEventReceivedEventArgs(EntityOfflineEventDto entityOffline)
    {
        providedEntityDiscoveryEventType = EntityDiscoveryEventType.EntityOffline;
        providedEntityOfflineUpdate = entityOffline;
    }

    /// <summary>
    /// Discovery event status
    /// </summary>
    public EntityDiscoveryEventType ProvidedEntityDiscoveryEventType => providedEntityDiscoveryEventType;

    /// <summary>
    /// Discovery event type OnLine
    /// </summary>
    public EntityOnlineEventDto? ProvidedEntityOnlineUpdate => providedEntityOnlineUpdate;

    /// <summary>
    /// Discovery event type Updated
    /// </summary>
    public EntityUpdatedEventDto? ProvidedEntityUpdated => providedEntityUpdated;

    /// <summary>
    /// Discovery event type Offline
    /// </summary>
    public EntityOfflineEventDto? ProvidedEntityOfflineUpdate => providedEntityOfflineUpdate;
}
