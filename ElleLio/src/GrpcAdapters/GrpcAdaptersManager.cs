/*
 * Holds one instance of each communication adapter and moves the ones that can change gRPC channel
 * between channels it builds. The constructor stores every adapter and records, in argument order,
 * those that implement IChannelChangableAdapter. CreateGrpcChannel builds a channel on one shared
 * set of options and pushes it to that list, while RefreshGrpcChannel pushes the remembered online
 * channel again. No adapter receives a channel until one of these two methods runs. The read-only
 * properties hand back the exact instances given to the constructor, along with the system
 * identifier.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Net.Http;
using Communication;
using Communication.Interfaces;
using Communication.Interfaces.AudioCluster;
using Communication.Interfaces.Controller;
using Communication.Interfaces.Counters;
using Communication.Interfaces.DynamicMappings;
using Communication.Interfaces.FeatureFlags;
using Communication.Interfaces.MessageCenter;
using Communication.Interfaces.NetworkInterfaces;
using Communication.Interfaces.PendingOperations;
using Communication.Interfaces.StreamConnections;
using Communication.Interfaces.StreamDynamicInfo;
using Communication.Interfaces.StreamFormat;
using Communication.Interfaces.StreamName;
using Communication.Interfaces.StreamSignaling;
using Communication.Interfaces.SystemId;
using Grpc.Net.Client;

namespace GrpcAdapters
{
    /// <summary>
    /// Implements IAdaptersManager by composition: it makes no gRPC calls itself and only controls
    /// which channel each adapter works over.
    /// </summary>
    public class GrpcAdaptersManager : IAdaptersManager
    {
        private readonly IControllerNetworkStateAdapter _controllerNetworkStateAdapter;
        private readonly INetworkInterfaceAdapter _networkInterfaceAdapter;
        private readonly IControllerAdapter _controllerAdapter;
        private readonly IStreamConnectionsAdapter _streamConnectionsAdapter;
        private readonly IStreamInputNameAdapter _streamInputNameAdapter;
        private readonly IStreamOutputNameAdapter _streamOutputNameAdapter;
        private readonly IStreamInputFormatAdapter _streamInputFormatAdapter;
        private readonly IStreamOutputFormatAdapter _streamOutputFormatAdapter;
        private readonly IMessageCenterAdapter _messageCenterAdapter;
        private readonly IInputAudioClusterAdapter _inputAudioClusterAdapter;
        private readonly IOutputAudioClusterAdapter _outputAudioClusterAdapter;
        private readonly IDynamicInputMappingsAdapter _dynamicInputMappingsAdapter;
        private readonly IDynamicOutputMappingsAdapter _dynamicOutputMappingsAdapter;
        private readonly IInputStreamCountersAdapter _inputStreamCountersAdapter;
        private readonly IOutputStreamSignalingAdapter _outputStreamSignalingAdapter;
        private readonly IEntityCountersAdapter _entityCountersAdapter;
        private readonly IStreamOutputDynamicInfoAdapter _streamOutputDynamicInfoAdapter;
        private readonly IStreamInputDynamicInfoAdapter _streamInputDynamicInfoAdapter;
        private readonly IPendingOperationsAdapter _pendingOperationsAdapter;
        private readonly IRemoteControllersAdapter _remoteControllersAdapter;
        private readonly ISystemsIdAdapter _systemsIdAdapter;
        private readonly IFeatureFlagsAdapter _featureFlagsAdapter;
        /// <summary>
        /// Kept exactly as passed, with no check for null or empty; CurrentSystemId returns it
        /// unchanged.
        /// </summary>
        private readonly string _currentSystemId;

        /// <summary>
        /// Null until the first CreateGrpcChannel, then set once and never replaced, so it always
        /// holds the first channel built.
        /// </summary>
        private GrpcChannel? _onlineChannel;
        /// <summary>
        /// Filled only in the constructor and never changed afterwards; its order is the order in
        /// which adapters receive a new channel.
        /// </summary>
        private readonly List<IChannelChangableAdapter> _channelChangableAdapters;
        /// <summary>
        /// Built once in the constructor, so every channel made by CreateGrpcChannel shares the
        /// same HTTP handler instance and therefore the same connection settings.
        /// </summary>
        private readonly GrpcChannelOptions _defaultChannelOptions;

        /// <summary>
        /// Takes twenty-two adapters and the system identifier. Every adapter is stored even if it
        /// cannot change channel, so all of them stay reachable through the properties below.
        /// </summary>
        public GrpcAdaptersManager(IControllerNetworkStateAdapter controllerNetworkStateAdapter,
            INetworkInterfaceAdapter networkInterfaceAdapter,
            IControllerAdapter controllerAdapter,
            IStreamConnectionsAdapter streamConnectionsAdapter,
            IStreamInputNameAdapter streamInputNameAdapter,
            IStreamOutputNameAdapter streamOutputNameAdapter,
            IStreamInputFormatAdapter streamInputFormatAdapter,
            IStreamOutputFormatAdapter streamOutputFormatAdapter,
            IMessageCenterAdapter messageCenterAdapter,
            IInputAudioClusterAdapter inputAudioClusterAdapter,
            IOutputAudioClusterAdapter outputAudioClusterAdapter,
            IDynamicInputMappingsAdapter dynamicInputMappingsAdapter,
            IDynamicOutputMappingsAdapter dynamicOutputMappingsAdapter,
            IInputStreamCountersAdapter inputStreamCountersAdapter,
            IOutputStreamSignalingAdapter outputStreamSignalingAdapter,
            IEntityCountersAdapter entityCountersAdapter,
            IStreamOutputDynamicInfoAdapter streamOutputDynamicInfoAdapter,
            IStreamInputDynamicInfoAdapter streamInputDynamicInfoAdapter,
            IPendingOperationsAdapter pendingOperationsAdapter,
            IRemoteControllersAdapter remoteControllersAdapter,
            ISystemsIdAdapter systemsIdAdapter,
            IFeatureFlagsAdapter featureFlagsAdapter,
            string currentSystemId)
        {
            _controllerNetworkStateAdapter = controllerNetworkStateAdapter;
            _networkInterfaceAdapter = networkInterfaceAdapter;
            _controllerAdapter = controllerAdapter;
            _streamConnectionsAdapter = streamConnectionsAdapter;
            _streamInputNameAdapter = streamInputNameAdapter;
            _streamOutputNameAdapter = streamOutputNameAdapter;
            _streamInputFormatAdapter = streamInputFormatAdapter;
            _streamOutputFormatAdapter = streamOutputFormatAdapter;
            _messageCenterAdapter = messageCenterAdapter;
            _inputAudioClusterAdapter = inputAudioClusterAdapter;
            _outputAudioClusterAdapter = outputAudioClusterAdapter;
            _dynamicInputMappingsAdapter = dynamicInputMappingsAdapter;
            _dynamicOutputMappingsAdapter = dynamicOutputMappingsAdapter;
            _inputStreamCountersAdapter = inputStreamCountersAdapter;
            _outputStreamSignalingAdapter = outputStreamSignalingAdapter;
            _entityCountersAdapter = entityCountersAdapter;
            _streamOutputDynamicInfoAdapter = streamOutputDynamicInfoAdapter;
            _streamInputDynamicInfoAdapter = streamInputDynamicInfoAdapter;
            _pendingOperationsAdapter = pendingOperationsAdapter;
            _remoteControllersAdapter = remoteControllersAdapter;
            _systemsIdAdapter = systemsIdAdapter;
            _featureFlagsAdapter = featureFlagsAdapter;
            _currentSystemId = currentSystemId;

            // Each parameter is tested once, so the list holds at most twenty-two entries. An
            // adapter passed as null fails the type test and is left out. The same instance passed
            // for two parameters is added twice and receives each channel twice.
            _channelChangableAdapters = new List<IChannelChangableAdapter>();
            AddIfChannelChangableAdapter(controllerNetworkStateAdapter);
            AddIfChannelChangableAdapter(networkInterfaceAdapter);
            AddIfChannelChangableAdapter(controllerAdapter);
            AddIfChannelChangableAdapter(streamConnectionsAdapter);
            AddIfChannelChangableAdapter(streamInputNameAdapter);
            AddIfChannelChangableAdapter(streamOutputNameAdapter);
            AddIfChannelChangableAdapter(streamInputFormatAdapter);
            AddIfChannelChangableAdapter(streamOutputFormatAdapter);
            AddIfChannelChangableAdapter(messageCenterAdapter);
            AddIfChannelChangableAdapter(inputAudioClusterAdapter);
            AddIfChannelChangableAdapter(outputAudioClusterAdapter);
            AddIfChannelChangableAdapter(dynamicInputMappingsAdapter);
            AddIfChannelChangableAdapter(dynamicOutputMappingsAdapter);
            AddIfChannelChangableAdapter(inputStreamCountersAdapter);
            AddIfChannelChangableAdapter(outputStreamSignalingAdapter);
            AddIfChannelChangableAdapter(entityCountersAdapter);
            AddIfChannelChangableAdapter(streamOutputDynamicInfoAdapter);
            AddIfChannelChangableAdapter(streamInputDynamicInfoAdapter);
            AddIfChannelChangableAdapter(pendingOperationsAdapter);
            AddIfChannelChangableAdapter(remoteControllersAdapter);
            AddIfChannelChangableAdapter(systemsIdAdapter);
            AddIfChannelChangableAdapter(featureFlagsAdapter);

            // The handler is chosen once, at construction, from the platform's SocketsHttpHandler
            // support, rather than per channel.
            _defaultChannelOptions = new GrpcChannelOptions {HttpHandler = CreateHttpHandler(new Uri("http://localhost"))};
        }

        public void CreateGrpcChannel(string url)
        {
            // Each call builds a new channel on the shared options. The first one is the online
            // channel and its address the online address; later ones (the offline endpoint) are
            // handed to the adapters without replacing it.
            var channel = GrpcChannel.ForAddress(url, _defaultChannelOptions);
            if (_onlineChannel is null)
            {
                _onlineChannel = channel;
                OnlineAddress = url;
            }

            // Runs on every call, including the first, so the adapters switch to the new channel
            // even when the online channel stays the earlier one. Example: calling with address A
            // and then B leaves OnlineAddress at A and the adapters on B, until RefreshGrpcChannel
            // moves them back to A.
            ChangeGrpcChannel(channel);
        }

        public void RefreshGrpcChannel()
        {
            // Before the first CreateGrpcChannel, _onlineChannel is null, and that null is handed
            // to every channel-changeable adapter. Afterwards the online channel is pushed to the
            // adapters again; no new connection is opened.
            ChangeGrpcChannel(_onlineChannel!);
        }

        /// <summary>
        /// If an adapter's SetChannel throws, the adapters after it in the list keep the previous
        /// channel.
        /// </summary>
        private void ChangeGrpcChannel(GrpcChannel channel)
        {
            _channelChangableAdapters.ForEach(adapter => adapter.SetChannel(channel));
        }

        /// <summary>
        /// The address given to the first CreateGrpcChannel: the online controller service.
        /// </summary>
        public string OnlineAddress { get; private set; } = string.Empty;

        /// <summary>
        /// Typed as IBaseAdapter so the constructor can pass any of its adapter interfaces. Only
        /// those whose runtime object also implements IChannelChangableAdapter are kept.
        /// </summary>
        private void AddIfChannelChangableAdapter(IBaseAdapter baseAdapter)
        {
            if (baseAdapter is IChannelChangableAdapter channelAdapter)
            {
                _channelChangableAdapters.Add(channelAdapter);
            }
        }

        private static HttpMessageHandler CreateHttpHandler(Uri address)
        {
            // SocketsHttpHandler.IsSupported is false on platforms such as browser WebAssembly,
            // and there the HttpClientHandler branch below is used instead.
            if (SocketsHttpHandler.IsSupported)
            {
                // EnableMultipleHttp2Connections lets the handler open further HTTP/2 connections
                // to the same server when the streams on an existing one reach the server's
                // concurrent-stream limit, so many simultaneous gRPC calls or streams are not
                // queued behind that limit. UseProxy false sends traffic straight to the endpoint
                // and ignores any system proxy.
                return new SocketsHttpHandler
                {
                    EnableMultipleHttp2Connections = true,
                    UseProxy = false
                };
            }

            // Fallback that also connects directly without a proxy, but lacks the
            // multiple-HTTP/2-connection setting.
            return new HttpClientHandler {UseProxy = false};
        }

        /// <summary>
        /// Each property returns the instance stored by the constructor. A channel switch changes
        /// that instance's channel, not which instance is returned, so callers may keep the
        /// reference across switches.
        /// </summary>
        public INetworkInterfaceAdapter NetworkInterfaceAdapter => _networkInterfaceAdapter;
        public IControllerNetworkStateAdapter ControllerNetworkStateAdapter => _controllerNetworkStateAdapter;
        public IControllerAdapter ControllerAdapter => _controllerAdapter;
        public IStreamConnectionsAdapter StreamConnectionsAdapter => _streamConnectionsAdapter;
        public IStreamInputNameAdapter StreamInputNameAdapter => _streamInputNameAdapter;
        public IStreamOutputNameAdapter StreamOutputNameAdapter => _streamOutputNameAdapter;
        public IStreamInputFormatAdapter StreamInputFormatAdapter => _streamInputFormatAdapter;
        public IStreamOutputFormatAdapter StreamOutputFormatAdapter => _streamOutputFormatAdapter;
        public IMessageCenterAdapter MessageCenterAdapter => _messageCenterAdapter;
        public IInputAudioClusterAdapter InputAudioClusterAdapter => _inputAudioClusterAdapter;
        public IOutputAudioClusterAdapter OutputAudioClusterAdapter => _outputAudioClusterAdapter;
        public IDynamicInputMappingsAdapter DynamicInputMappingsAdapter => _dynamicInputMappingsAdapter;
        public IDynamicOutputMappingsAdapter DynamicOutputMappingsAdapter => _dynamicOutputMappingsAdapter;
        public IInputStreamCountersAdapter InputStreamCountersAdapter => _inputStreamCountersAdapter;
        public IOutputStreamSignalingAdapter OutputStreamSignalingAdapter => _outputStreamSignalingAdapter;
        public IEntityCountersAdapter EntityCountersAdapter => _entityCountersAdapter;
        public IStreamOutputDynamicInfoAdapter StreamOutputDynamicInfoAdapter => _streamOutputDynamicInfoAdapter;
        public IStreamInputDynamicInfoAdapter StreamInputDynamicInfoAdapter => _streamInputDynamicInfoAdapter;
        public IPendingOperationsAdapter PendingOperationsAdapter => _pendingOperationsAdapter;
        public IRemoteControllersAdapter RemoteControllersAdapter => _remoteControllersAdapter;
        public ISystemsIdAdapter SystemsIdAdapter => _systemsIdAdapter;
        public IFeatureFlagsAdapter FeatureFlagsAdapter => _featureFlagsAdapter;
        /// <summary>
        /// Fixed at construction; creating or refreshing channels does not change it.
        /// </summary>
        public string CurrentSystemId => _currentSystemId;
    }
}
