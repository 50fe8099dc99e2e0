/*
 * Event arguments that carry an entity ID, a forced flag and a list of connections, all read-only
 * through properties; the list is the caller's own instance, not a copy.
 */
using ControllerServiceModel.Datastore.Model;

namespace ControllerService.Internal;
#pragma warning disable 1591, 1734
public class ConnectionDataStoreEntityOfflineEventArgs(ulong entityId, bool forced, List<AvdeccConnection> connections)
    : EventArgs
{
    private readonly ulong _entityId = entityId;
    private readonly bool _forced = forced;
    private readonly List<AvdeccConnection> _data = connections;
    public ulong GetEntityId => _entityId;
    public bool GetForced => _forced;
    public List<AvdeccConnection> Connections => _data;
}
#pragma warning restore 1591, 1734
