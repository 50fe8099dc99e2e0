using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Communication;
using Communication.Dto.Controller;
using Model.DynamicMappings;
using Model.SamplingRate;
using Model.StreamConnections;
using Model.StreamInfo;
using Communication.Interfaces.Controller;

namespace Model.Controller
{
    // Services managing and storing the current network state and providing access to the [IDevice]s within it.
    public interface IControllerService
    {
        /// <summary>
        /// Raised before streams are bound so listeners can see the pending binding; handlers run
        /// on the caller's path.
        /// </summary>
        event EventHandler<PreviewBindEventArgs> PreviewBind;

        /// <summary>
        /// Binds every listener in the list to the single talker stream at talkerStreamIndex, each
        /// through the first listener stream the two share.
        /// </summary>
        Task BindFirstCommonStreamOfListeners(List<EntityId> listenersEntityId, EntityId talkerEntityId,
            ushort talkerStreamIndex);

        Task BindStreams(IEnumerable<StreamConnectionId> connections);

        /// <summary>
        /// When binary is false the state is written in a readable form; the token can stop the
        /// export partway.
        /// </summary>
        Task ExportNetworkState(string filename, bool binary, CancellationToken cancellationToken = default);

        /// <summary>
        /// Progress is reported through progressHandler while the image bytes are sent; cancelling
        /// can leave the device partway through the upgrade.
        /// </summary>
        Task FirmwareUpgrade(EntityId entityId, byte[] bytes, IProgress<FirmwareUpdateProgressData> progressHandler,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// durationMs is in milliseconds, so 3000 asks the device to identify itself for three
        /// seconds.
        /// </summary>
        Task Identify(EntityId entityId, uint durationMs);

        /// <summary>
        /// Reads a saved state file and returns its entities so the caller can choose
        /// configurations before it is submitted.
        /// </summary>
        Task<List<PreloadEntityDto>> PreloadNetworkState(
            string path);

        /// <summary>
        /// Gives back the lock taken by RequestExclusiveAccess; each request is expected to be
        /// matched by a release.
        /// </summary>
        Task ReleaseExclusiveAccess(EntityId entityId);

        Task RequestExclusiveAccess(EntityId entityId);

        /// <summary>
        /// Makes the entity the leader of its clock domain at the given frequency.
        /// </summary>
        Task SelectClockDomainLeader(EntityId entityId, Freq frequency);

        Task SelectClockSource(EntityId entityId, ushort index);

        Task SelectConfiguration(EntityId entityId, uint configurationIndex);

        Task SetDeviceName(EntityId entityId, string name);

        /// <summary>
        /// Applies the one rate to every entity listed; an empty list changes nothing.
        /// </summary>
        Task SetSamplingRate(Freq samplingRate, IEnumerable<EntityId> entityIdList);

        /// <summary>
        /// Takes bytes already read by PreloadNetworkState; the dictionary keys each entity to the
        /// entity whose configuration it should get.
        /// </summary>
        Task SubmitLoadNetworkState(byte[] bytes, Dictionary<EntityId, EntityId> entityIdToConfiguration);

        /// <summary>
        /// Clears the binding of a single listener stream; the talker side is found from the
        /// listener.
        /// </summary>
        Task UnbindStream(EntityId listenerEntityId, ushort listenerStreamIndex);

        Task UnbindStreams(IEnumerable<ListenerStreamId> connectionDatas);

        /// <summary>
        /// Resets specified entities to their factory state.
        /// </summary>
        /// <param name="entityIds">The list of entities to reset</param>
        /// <param name="resetName">If true, resets the entity names as well</param>
        Task ResetEntityState(IEnumerable<EntityId> entityIds, bool resetName);

        /// <summary>
        /// Creates bindings between a talker and a list of listeners.
        /// All specified listeners will get subscribed to all specified talker clusters and mapped to the specified
        /// listener clusters.
        /// </summary>
        /// <param name="talker">The talker device</param>
        /// <param name="listeners">The list of listener devices</param>
        /// <param name="listenerClusterToTalkerClusterConnections">A dictionary containing the mapping between
        /// listener cluster indexes and talker cluster index.
        /// The talker cluster must exist in the talker talker streams and the listener cluster must have a compatible
        /// number of channels with the talker cluster.
        /// </param>
        Task CreateChannelConnections(EntityId talker, IEnumerable<EntityId> listeners,
            IDictionary<uint, uint> listenerClusterToTalkerClusterConnections);

        /// <summary>
        /// Removes every listed cluster index from every listener, so the result is the cross
        /// product of the two lists.
        /// </summary>
        Task RemoveChannelConnections(IEnumerable<EntityId> listeners, IEnumerable<uint> clusterIndexes);

        /// <summary>
        /// Compares the current situation with the one required and makes the necessary changes
        /// to comply with the snapshot.
        /// First, the bindings which are different will be removed. Then the correct ones will be created.
        /// The advanced channel mode will also be ensured.
        /// </summary>
        /// <param name="listeners">The set of listeners that are relevant in this operation. All the listeners of these
        /// entities will be affected</param>
        /// <param name="streamConnections">The list of full stream connections that should be present at the end. This
        /// includes the format</param>
        /// <param name="channelMappings">The list of channel mappings that should be present.
        /// Channel mappings are used to map the advanced input/output mapped channels to the actual cluster channels</param>
        /// <param name="notConnectedStreamFormats">The stream formats for the listeners that are not connected. These
        /// are different from the ones that are connected (the format is the same and can be determined later since the
        /// the connection is not active).</param>
        Task SetListenersSnapshot(IEnumerable<EntityId> listeners, ISet<StreamConnectionId> streamConnections,
            ISet<ChannelMapping> channelMappings,
            IReadOnlyDictionary<int, StreamingFormat> notConnectedStreamFormats);
    }
}
