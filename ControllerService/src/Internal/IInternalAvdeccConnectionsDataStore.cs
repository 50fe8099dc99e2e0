/*
 * Extends the connections data store with internal queries that return connection collections for
 * one listener entity, one talker entity, or one talker stream index; implementations must also be
 * disposable.
 */
using System;
using System.Collections.Generic;
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;

namespace ControllerService.Internal
{
    public interface IInternalAvdeccConnectionsDataStore : IAvdeccConnectionsDataStore, IDisposable
    {
        ICollection<IAvdeccConnection> GetListenerConnections(ulong listenerEntityId);

        ICollection<IAvdeccConnection> GetTalkersStreamConnections(ulong talkerEntityId, ushort streamIndex);

        ICollection<IAvdeccConnection> GetTalkersStreamConnections(ulong talkerEntityId);
    }
}
