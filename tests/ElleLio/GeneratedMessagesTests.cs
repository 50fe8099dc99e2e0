/*
 * Checks that the generated protobuf classes of each schema file agree with their descriptors. One
 * populated message per file goes through three round trips, each compared for equality with the
 * message it started from. It is packed into Any and unpacked through a type registry. It is
 * serialized to bytes and parsed back. It is formatted to JSON and parsed back. The registry is
 * built once from all twelve file descriptors and shared by the unpack, the JSON formatter and the
 * JSON parser, so nested Any fields such as packed events and notification parameters resolve in
 * every form.
 */
using ElleLio.GRPC;
using Google.Protobuf;
using Google.Protobuf.Reflection;
using Google.Protobuf.WellKnownTypes;
using Xunit;

namespace Tests.GrpcSchema;

/// <summary>
/// One message of each .proto file of ElleLio.GRPC goes through Any.Pack/Unpack, its binary form
/// and its JSON form. The binary form runs the message's own read/write code; the JSON form reads
/// and sets the fields through the file descriptor, so a descriptor that does not fit the class
/// (wrong MessageTypes index, field name or number) fails here.
/// </summary>
public class GeneratedMessagesTests
{
    /// <summary>
    /// Holds every file descriptor so Unpack and the JSON formatter and parser can find any message
    /// type by its full name, including the types packed inside Any fields of other messages.
    /// </summary>
    private static readonly TypeRegistry Registry = TypeRegistry.FromFiles(
        ControllerCommonReflection.Descriptor, ControllerReflection.Descriptor, StreamsInfoReflection.Descriptor,
        AudioClusterReflection.Descriptor, CountersReflection.Descriptor, DynamicMappingsReflection.Descriptor,
        MessageCenterReflection.Descriptor, NetworkInterfacesReflection.Descriptor, SystemIdReflection.Descriptor,
        ControllerNetworkStateReflection.Descriptor, FeatureFlagsReflection.Descriptor, StreamConnectionsReflection.Descriptor);

    /// <summary>
    /// Supplies the theory rows. Each row pairs the expected .proto file name, without its
    /// extension, with a message from that file. The messages are filled so that scalars, enums,
    /// repeated fields, maps, nested messages and Any fields carry non-default values.
    /// </summary>
    public static TheoryData<string, IMessage> OneMessageOfEachProto()
    {
        // One deeply filled entity details message, later packed inside the EntityOnlineEvent of
        // the Controller row, so that row also carries messages from other files such as streams,
        // clusters and system ids.
        var details = new EntityDetails
        {
            Name = "Stage box", Vendor = "Vendor", MilanCompliance = MilanCompliance.Certified,
            SystemId = new DeviceSystemID { IsSupported = true, Id = 7 },
            ClockDomainState = new ClockDomainState { Name = "A", LeaderState = ClockDomainLeaderState.IsGlobalLeader },
            UnsolicitedRegisterState = UnsolicitedRegisterState.Registered, LockingControllerEntityId = 0x0001F2FFFE000001,
        };
        details.AudioInputStreams.Add(new ElleLio.GRPC.Stream { Index = 1, DefaultName = "In 1", StreamFormats = { 0x0205022000406000UL } });
        // Map and repeated fields are read-only properties, so they are filled with Add or
        // collection initializers rather than assigned.
        details.AvbInterfaces.Add(0, new AvbInterface { MacAddress = 0x001122334455, AsPath = { 1, 2 }, ClockIdentity = 9 });
        details.Configurations.Add(0, new Configuration { Name = "Default", IsSelected = true });
        details.AudioUnits.Add(0, new AudioUnit { CurrentSamplingRate = 48000, SupportedSamplingRates = { 44100, 48000 } });
        details.InputAudioClusters.Add(new AudioCluster { Index = 3, DefaultName = "Ch 3", StreamPortIndex = 1 });
        details.ClockDomains.Add(new ClockDomain { Index = 0, ClockSources = { new ClockSource { Type = ClockSourceType.AudioInputStream, Name = "Stream" } } });

        // Parameters is an Any holding another message, so the JSON form of this row must resolve
        // it through the registry. The timestamp is built from a UTC DateTime because
        // Timestamp.FromDateTime accepts only that kind.
        var notification = new MessageCenterNotification
        {
            Timestamp = Timestamp.FromDateTime(new DateTime(2024, 5, 1, 12, 0, 0, DateTimeKind.Utc)),
            LogLevel = MessageCenterNotificationLogLevel.Warning, Type = MessageCenterNotificationType.EntityOffline,
            Parameters = Any.Pack(new MessageCenterParametersStream { EntityId = 42, StreamIndex = 2 }),
            MessageId = "2f6f4d62-0d6f-4c55-9e8d-4a1b3c7d9e10", ClearedMessagesId = { "a", "b" },
        };
        // The map keyed by entity id is filled after construction through Add, mapping 42 to a
        // system with identifier 5.
        var systemIds = new SetSystemIdForEntitiesRequest();
        systemIds.NewSystemIdForEntities.Add(42, new SystemID { Identifier = 5, Name = "Main" });

        // The StreamConnections row is an empty message, which still checks the file name and type
        // URL, and a zero-length binary form.
        return new TheoryData<string, IMessage>
        {
            { "ControllerCommon", new Connection { ListenerEntityId = 1, ListenerStreamIndex = 2, TalkerEntityId = 3, TalkerStreamIndex = 4, Status = ConnectionStatus.TalkerOffline, ConnectionType = ConnectionType.Audio } },
            { "Controller", new EntityDiscoverEvent { Type = EntityDiscoverEventType.EntityOnline, Event = Any.Pack(new EntityOnlineEvent { EntityId = 42, Details = details }) } },
            { "StreamsInfo", new StreamFormatUpdate { EntityId = 42, StreamIndex = 1, Format = 0x0205022000406000UL } },
            { "AudioCluster", new AudioClusterNameUpdated { EntityId = 42, AudioClusterIndex = 3, Name = "Kick" } },
            { "Counters", new EntityCountersChangedEvent { EntityId = 42, CounterValues = { new EntityCounterValue { Key = EntityCounterKey.AecpRetry, Value = 12 } } } },
            { "DynamicMappings", new RemoveDynamicMappingRequest { EntityIdList = { 1, 2 }, Mapping = new ChannelMapping { StreamIndex = 1, StreamChannel = 5, ClusterIndex = 6 } } },
            { "MessageCenter", notification },
            { "NetworkInterfaces", new NetworkInterfacesEvent { Type = NetworkInterfacesEventType.Updated, Event = Any.Pack(new NetworkInterfaceUpdatedEvent { InterfaceId = "eth0", Details = new NetworkInterfaceDetails { Alias = "LAN", IsConnected = true, IPAddresses = { "192.0.2.1" } } }) } },
            { "SystemId", systemIds },
            { "ControllerNetworkState", new CreateOfflineEndpointResponse { Port = 60062 } },
            { "FeatureFlags", new SetFeatureFlagsRequest { FlagStates = { new FeatureFlagStateEntry { Flag = FeatureFlagKind.AemCache, State = true } } } },
            { "StreamConnections", new StreamConnectionsSubscription() },
        };
    }

    /// <summary>
    /// Every comparison uses Equals, which for generated messages is value equality over all
    /// fields, so any field lost or altered by one of the forms fails the row.
    /// </summary>
    [Theory]
    [MemberData(nameof(OneMessageOfEachProto))]
    public void Message_RoundTripsThroughAnyBinaryAndJson(string protoFile, IMessage message)
    {
        // Ties the row to the file it names: the descriptor's file name is the .proto name, so
        // "Counters" must give "Counters.proto".
        Assert.Equal(protoFile + ".proto", message.Descriptor.File.Name);
        // The descriptor's CLR type must be exactly this generated class, since the registry and
        // the descriptor's parser build instances of that type.
        Assert.Same(message.GetType(), message.Descriptor.ClrType);

        Any any = Any.Pack(message);
        // The type URL is the standard prefix followed by the full name of the message type, so
        // this check pins the proto package shared by every file.
        Assert.Equal("type.googleapis.com/MilanController.gRPC." + message.Descriptor.Name, any.TypeUrl);
        Assert.True(any.Is(message.Descriptor));
        // Unpack with the registry looks the type up from the URL and parses the packed bytes into
        // the class of the descriptor it finds.
        Assert.Equal(message, any.Unpack(Registry));

        byte[] bytes = message.ToByteArray();
        // Checks the size computation against what was written: the byte count produced must equal
        // CalculateSize.
        Assert.Equal(message.CalculateSize(), bytes.Length);
        Assert.Equal(message, message.Descriptor.Parser.ParseFrom(bytes));

        // The false setting leaves default-valued fields out of the JSON. The registry lets the
        // formatter write each Any field as the JSON of its packed message with an @type member.
        string json = new JsonFormatter(new JsonFormatter.Settings(false, Registry)).Format(message);
        // A recursion limit of 20 allows the nesting of messages inside packed Any values. Parsing
        // goes through the descriptor's field names, so a name that does not fit the class fails
        // the equality.
        Assert.Equal(message, new JsonParser(new JsonParser.Settings(20, Registry)).Parse(json, message.Descriptor));
    }
}
