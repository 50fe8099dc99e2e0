/*
 * Turns model-level requests (entity ids, stream connections, sampling rates, clock choices) into
 * calls on the controller adapter, mostly by unwrapping EntityId values to raw ids and converting
 * model types to DTOs. Network state moves as raw bytes: it is read from a file for preload,
 * written to a file on export, and passed straight through on submit. Both bind methods raise
 * PreviewBind. Its flag says whether the involved online devices have more than one distinct clock
 * master. Device lists come from the provider at call time, so they reflect the network at that
 * moment.
 */
using Communication;
using Communication.Dto;
using Communication.Dto.Controller;
using Communication.Dto.DynamicMappings;
using Communication.Dto.StreamConnection;
using Communication.Interfaces.Controller;
using Model.Analytics;
using Model.DynamicMappings;
using Model.StreamConnections;
using Model.StreamInfo;
using Model.SamplingRate;
using PflUInt16 = System.UInt16;

namespace Model.Controller
{
    public class ControllerService : IControllerService
    {
        private readonly IControllerAdapter _controllerAdapter;
        private readonly IAnalyticsService _analyticsService;

        /// <summary>
        /// A fresh devices service is taken from this provider on each use, so no device list is
        /// cached between calls.
        /// </summary>
        private readonly IDevicesServiceProvider _devicesServiceFactory;

        /// <summary>
        /// Handlers are invoked synchronously on the caller's thread before the adapter's bind call
        /// is made.
        /// </summary>
        public event EventHandler<PreviewBindEventArgs>? PreviewBind;

        public ControllerService(
            IControllerAdapter controllerAdapter,
            IAnalyticsService analyticsService,
            IDevicesServiceProvider devicesServiceFactory
        )
        {
            _controllerAdapter = controllerAdapter;
            _analyticsService = analyticsService;
            _devicesServiceFactory = devicesServiceFactory;
        }

        public async Task<List<PreloadEntityDto>> PreloadNetworkState(string path)
        {
            // The whole file is held in memory and handed to the adapter, which parses it into
            // entities.
            byte[] bytes = await File.ReadAllBytesAsync(path);

            return await _controllerAdapter.LoadNetworkEntities(bytes);
        }

        public Task SubmitLoadNetworkState(
            byte[] networkState,
            Dictionary<EntityId, EntityId> entityMappings
        )
        {
            // Unwraps both key and value of each mapping into the raw ids the adapter expects,
            // keeping the mapping direction as given.
            var remapped = entityMappings
                .ToDictionary(
                    kvp => kvp.Key.Value,
                    kvp => kvp.Value.Value
                );

            return _controllerAdapter.ApplyNetworkConfigurations(
                networkState,
                remapped
            );
        }

        public async Task ExportNetworkState(string filename, bool binary, CancellationToken cancellationToken = default)
        {
            // The binary flag only selects the dump format in the adapter. The same token can
            // cancel both the dump and the write, and an existing file is overwritten.
            byte[] state = await _controllerAdapter.DumpNetworkEntitiesAsync(binary, cancellationToken);

            await File.WriteAllBytesAsync(filename, state, cancellationToken);
        }

        public Task FirmwareUpgrade(EntityId entityId, byte[] firmwareImage, IProgress<FirmwareUpdateProgressData> progressData, CancellationToken cancellationToken = default)
        {
            // The adapter takes the cancellation token before the progress reporter, the reverse
            // of this method's parameter order.
            return _controllerAdapter.UpgradeFirmware(entityId.Value, firmwareImage, cancellationToken, progressData);
        }

        public Task Identify(EntityId entityId, uint durationMs)
        {
            // The adapter takes the duration first and the entity id second.
            return _controllerAdapter.Identify(durationMs, entityId.Value);
        }

        public Task ResetEntityState(IEnumerable<EntityId> entityIds, bool isFullReset)
        {
            var resetEntityIds = entityIds.AsUlongs();
            return _controllerAdapter.ResetEntityState(resetEntityIds, isFullReset);
        }

        public Task SetListenersSnapshot(
            IEnumerable<EntityId> listeners,
            ISet<StreamConnectionId> listenerStreamIds,
            ISet<ChannelMapping> channelMappings,
            IReadOnlyDictionary<int, StreamingFormat> streamingFormats
        )
        {
            // Only the Format of each StreamingFormat is forwarded, keyed by the slot number cast
            // to uint.
            return _controllerAdapter.SetListenersState(listeners.Select(x => x.Value),
                                                           listenerStreamIds.Select(x => x.ToDto()),
                                                           channelMappings.Select(x => x.ToDto()),
                                                           streamingFormats.ToDictionary(x => (uint)x.Key, x => x.Value.Format));
        }

        public Task RemoveChannelConnections(IEnumerable<EntityId> listenerIds, IEnumerable<uint> channels)
        {
            return _controllerAdapter.RemoveChannelConnections(listenerIds.Select(x => x.Value), channels);
        }

        public Task UnbindStreams(IEnumerable<ListenerStreamId> listenerStreamIds)
        {
            // Groups stream indexes by listener entity, keeping input order within a group, e.g.
            // (A,0),(B,1),(A,2) gives A:[0,2] and B:[1].
            var x = from y in listenerStreamIds
                    group (PflUInt16)y.StreamIndex by y.EntityId
                      into y
                    select y;

            var list = x.ToDictionary(y => y.Key.Value, y => y.ToList());

            return _controllerAdapter.UnbindStreams(list);
        }

        public Task BindStreams(IEnumerable<StreamConnectionId> streamConnections)
        {
            // Reported once per call, whatever the number of connections, including none.
            _analyticsService.ReportConnectStreamOverviewTab();

            // PreviewBind is raised once per distinct connection text, but the duplicates still go
            // to the adapter below. The sequence is enumerated twice.
            foreach (var streamConnection in streamConnections.DistinctBy(x => x.ToString()))
            {
                PreviewBind?.Invoke(this, CreatePreviewBindEventArgs(
                    new List<EntityId> { streamConnection.Listener.EntityId },
                    streamConnection.Talker.EntityId));
            }

            var streams = streamConnections.Select(x => x.ToDto()).ToList();

            return _controllerAdapter.BindStreams(streams);
        }

        public Task BindFirstCommonStreamOfListeners(List<EntityId> listeners, EntityId talker, PflUInt16 slotIndex)
        {
            PreviewBind?.Invoke(this, CreatePreviewBindEventArgs(listeners, talker));

            // Unlike BindStreams, this path reports the listener count to analytics.
            _analyticsService.ReportConnectStreamRoutingTab(listeners.Count);
            return _controllerAdapter.BindFirstCommonStreamOfListeners(listeners.AsUlongs(), talker.Value, slotIndex);
        }

        public Task RequestExclusiveAccess(EntityId entityId)
        {
            return _controllerAdapter.RequestExclusiveAccess(entityId.Value);
        }

        public Task ReleaseExclusiveAccess(EntityId entityId)
        {
            return _controllerAdapter.ReleaseExclusiveAccess(entityId.Value);
        }

        public Task UnbindStream(EntityId listener, PflUInt16 streamIndex)
        {
            return _controllerAdapter.UnbindStream(listener.Value, streamIndex);
        }

        public Task SelectConfiguration(EntityId entityId, uint sessionIndex)
        {
            return _controllerAdapter.SelectConfiguration(entityId.Value, sessionIndex);
        }

        public Task SetSamplingRate(Freq frequency, IEnumerable<EntityId> entityIds)
        {
            return _controllerAdapter.SetSamplingRate(frequency.Frequency, entityIds.AsUlongs());
        }

        public Task SelectClockDomainLeader(EntityId clockMasterId, Freq frequency)
        {
            // Uses the current-system online filter, unlike the Milan filter used for PreviewBind.
            // The ids of all those devices are sent along with the new leader.
            var devices = _devicesServiceFactory.GetService().CreateFilteredDevicesService(DevicesFilter.OnlineForCurrentSystem).GetDevices();
            // Any frequency divisible by 44100 selects the 44 kHz family, e.g. 88200 % 44100 == 0
            // gives 44 kHz, while 96000 gives 48 kHz. A frequency of 0 also falls into the 44 kHz
            // family.
            return _controllerAdapter.SelectClockDomainReference(clockMasterId.Value,
                                                                 frequency.Frequency % 44100u == 0
                                                                     ? ClockDomainReferenceFrequency.Frequency44Khz
                                                                     : ClockDomainReferenceFrequency.Frequency48Khz,
                                                                 devices.Select(x => x.EntityId.Value));
        }

        public Task SelectClockSource(EntityId entityId, PflUInt16 clockSourceIndex)
        {
            // The second adapter argument is fixed at 0; only the clock source index varies
            // between calls.
            return _controllerAdapter.SelectClockSource(entityId.Value, 0, clockSourceIndex);
        }

        public Task CreateChannelConnections(EntityId talker, IEnumerable<EntityId> listeners, IDictionary<uint, uint> connections)
        {
            return _controllerAdapter.CreateChannelConnections(talker.Value, listeners.Select(x => x.Value), connections);
        }

        public Task SetDeviceName(EntityId id, string name)
        {
            return _controllerAdapter.SetEntityName(id.Value, name);
        }

        private PreviewBindEventArgs CreatePreviewBindEventArgs(List<EntityId> listeners, EntityId talker)
        {
            var devices = _devicesServiceFactory.GetService().CreateFilteredDevicesService(DevicesFilter.OnlineMilan).GetDevices();

            // Keeps only the talker and listeners that have clock domain index 0 and at least one
            // input clock stream. A device whose master is null is counted under its own id. For
            // example, a talker and listener that both report master M collapse into one entry.
            var master = devices.Where(x => listeners.Contains(x.EntityId) || x.EntityId == talker)
                                .Where(x => x.ClockDomains.Any(y => y.Index == 0))
                                .Where(x => x.InputClockStreams.Count != 0)
                                .DistinctBy(x => x.ClockDomains.First(y => y.Index == 0).MasterClockDomain ?? x.EntityId); // Count devices together with their sub devices (sub devices share the same master id)

            // True only when at least two distinct clock masters remain, e.g. a talker under M and
            // a listener under N.
            return new PreviewBindEventArgs(master.Count() > 1);
        }
    }
}
