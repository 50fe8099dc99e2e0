/*
 * Declares nested helper types for the controller: a sealed partial record for pending entity
 * operations and a positional record that groups removed connections, removed mappings and
 * configurations.
 */
using ControllerServiceModel;
using ControllerServiceModel.Datastore.Model;
using System.Collections;
using System.Diagnostics.CodeAnalysis;

namespace ControllerService
{
    /// <summary>
    /// Main interface to archive every controlled AVDECC entity
    /// </summary>
    public partial class RedundantAvdeccEntitiesController
    {
        private sealed partial record EntityPendingOperation;

        /// <summary>
        /// Result bundle whose init-only properties still hold mutable lists and dictionaries;
        /// mappings and configurations are each keyed by a ulong.
        /// </summary>
        private record CalculateChannelsDisconnectedResult(List<IAvdeccConnection> RemovedConnections, IDictionary<ulong, List<ChannelMapping>> RemovedMappings, Dictionary<ulong, IEntityConfiguration> Configurations);
    }
}
