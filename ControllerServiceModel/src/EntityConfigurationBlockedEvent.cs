/*
 * Record naming a blocked entity by ID, with the reason and a list of related entity IDs.
 */
using System.Collections.Generic;

namespace ControllerServiceModel
{
    /// <summary>
    /// Record equality compares the list by reference, not its contents.
    /// </summary>
    public record EntityConfigurationBlockedEvent(ulong EntityId, EntityConfigurationBlockedReason Reason, List<ulong> PendingReasonEntities);
}
