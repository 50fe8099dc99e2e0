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

namespace Communication.Interfaces;

/// <summary>
///     Holds one adapter of each service and the channel that they share.
/// </summary>
public interface IAdaptersManager
{
    /// <summary>
    ///     Opens a channel to the given address and hands it to every adapter that can change channel.
    /// </summary>
    void CreateGrpcChannel(string url);

    /// <summary>
    ///     Hands the online channel to every adapter that can change channel again.
    /// </summary>
    void RefreshGrpcChannel();

    /// <summary>
    ///     The address of the online controller service.
    /// </summary>
    string OnlineAddress { get; }

    INetworkInterfaceAdapter NetworkInterfaceAdapter { get; }
    IControllerNetworkStateAdapter ControllerNetworkStateAdapter { get; }
    IControllerAdapter ControllerAdapter { get; }
    IStreamConnectionsAdapter StreamConnectionsAdapter { get; }
    IStreamInputNameAdapter StreamInputNameAdapter { get; }
    IStreamOutputNameAdapter StreamOutputNameAdapter { get; }
    IStreamInputFormatAdapter StreamInputFormatAdapter { get; }
    IStreamOutputFormatAdapter StreamOutputFormatAdapter { get; }
    IMessageCenterAdapter MessageCenterAdapter { get; }
    IInputAudioClusterAdapter InputAudioClusterAdapter { get; }
    IOutputAudioClusterAdapter OutputAudioClusterAdapter { get; }
    IDynamicInputMappingsAdapter DynamicInputMappingsAdapter { get; }
    IDynamicOutputMappingsAdapter DynamicOutputMappingsAdapter { get; }
    IInputStreamCountersAdapter InputStreamCountersAdapter { get; }
    IOutputStreamSignalingAdapter OutputStreamSignalingAdapter { get; }
    IEntityCountersAdapter EntityCountersAdapter { get; }
    IStreamOutputDynamicInfoAdapter StreamOutputDynamicInfoAdapter { get; }
    IStreamInputDynamicInfoAdapter StreamInputDynamicInfoAdapter { get; }
    IPendingOperationsAdapter PendingOperationsAdapter { get; }
    IRemoteControllersAdapter RemoteControllersAdapter { get; }
    ISystemsIdAdapter SystemsIdAdapter { get; }
    IFeatureFlagsAdapter FeatureFlagsAdapter { get; }
    string CurrentSystemId { get; }
}
