/*
 * Builds the dynamic state of a virtual AVDECC entity: each override of the la.avdecc
 * DefaultedVirtualEntityBuilder fills common information, interface data or one descriptor's
 * dynamic model. Private fields carry results from one override to another, so the output depends
 * on the order in which they are called. FillConfigurationTree sets the name and the redundancy
 * flag that BuildEntityNodeDynamicModel and BuildMilanInfo later report.
 * BuildAudioUnitNodeDynamicModel records the sampling rate that the stream overrides use to pick
 * formats. BuildConfigurationNodeDynamicModel clears the last audio mappings, which
 * FillStreamPortNodeDynamicModel then advances port after port through the streams.
 */
using ControllerServiceModel.Exceptions;
using la.avdecc;
using la.avdecc.controller;
using la.avdecc.controller.model;
using la.avdecc.entity;
using la.avdecc.entity.model;
using StreamFormatHelper = ControllerServiceModel.StreamFormatHelper;
using IAvdeccStream = ControllerServiceModel.Datastore.Model.IAvdeccStream;

namespace DrasaZa;

public partial class EntityBuilder : DefaultedVirtualEntityBuilder
{
    /// <summary>
    /// Supplies a fresh entity ID, a MAC address for each AVB interface and a grandmaster ID for
    /// each interface index.
    /// </summary>
    private readonly EntitiesModelBuilderProvider _entitiesModelBuilderProvider;
    /// <summary>
    /// Appended to the entity name by DeductEntityName to tell entities built together apart.
    /// </summary>
    private readonly int _index;
    /// <summary>
    /// The configuration that FillConfigurationTree reads and that the dynamic models report as
    /// current and active.
    /// </summary>
    private readonly ushort _configIndex;
    /// <summary>
    /// Set by FillConfigurationTree when any stream lists redundant streams; read by
    /// BuildMilanInfo.
    /// </summary>
    private bool _isRedundant;
    /// <summary>
    /// Holds the constructor value until FillConfigurationTree replaces it with the suffixed name
    /// from DeductEntityName.
    /// </summary>
    private string _entityName;

    /// <summary>
    /// The last mappings added to an input or output stream port; the Next*Mapping methods continue
    /// from these, and they are cleared for each configuration.
    /// </summary>
    private AudioMapping? _lastInputMapping;
    private AudioMapping? _lastOutputMapping;
    /// <summary>
    /// Rate picked by the most recent BuildAudioUnitNodeDynamicModel call; the stream Update
    /// methods pass it to FindBestStreamFormat.
    /// </summary>
    private uint _lastAudioUnitSamplingRate;

    public EntityBuilder(EntitiesModelBuilderProvider entitiesModelBuilderProvider, int index, ushort configIndex, string entityName)
    {
        _entitiesModelBuilderProvider = entitiesModelBuilderProvider;
        _index = index;
        _configIndex = configIndex;
        _entityName = entityName;
        // Defaults to empty so the property is not null unless an initializer sets it.
        Namespace = string.Empty;
    }

    /// <summary>
    /// The name of the entity to build: the name asked for, else the model's name, followed by the
    /// entity's number so that the entities built together differ.
    /// </summary>
    private string DeductEntityName(LocalizedStringReference modelNameString, ConfigurationTree configurationTree)
    {
        // Whitespace-only names count as absent. Example: an empty name, a model name string that
        // cannot be found, and index 3 give "Virtual entity 3".
        var baseName = !string.IsNullOrWhiteSpace(_entityName)
            ? _entityName
            : modelNameString.isValid() && configurationTree.localizedStrings.TryGetValue(modelNameString.getValue(), out var modelName)
                ? modelName
                : "Virtual entity";
        return $"{baseName} {_index}";
    }

    public string Namespace { get; init; }

    public bool IsEnabled { get; set; }

    public override EntityNodeDynamicModel BuildEntityNodeDynamicModel()
    {
        // Reports whatever _entityName holds at call time, so the suffixed name appears only after
        // FillConfigurationTree has run.
        return new()
        {
            currentConfiguration = _configIndex,
            entityName = new AvdeccFixedString(_entityName)
        };
    }

    public override MilanInfo BuildMilanInfo()
    {
        MilanInfo info = new()
        {
            specificationVersion = new MilanVersion(major: 1, minor: 1),
            certificationVersion = new MilanVersion(1, 0),
            protocolVersion = 1,
        };
        // The Redundancy feature flag is only set when FillConfigurationTree found redundant
        // streams.
        if (_isRedundant)
            info.featuresFlags.set(MilanInfoFeaturesFlag.Redundancy);
        return info;
    }

    public override void BuildCompatibilityFlags(CompatibilityFlags compatibilityFlags, MilanVersion milanCompatibilityVersion)
    {
        // Declares both IEEE 1722.1 and Milan compatibility on the flags object passed in.
        compatibilityFlags.set(ControlledEntity.CompatibilityFlag.IEEE17221);
        compatibilityFlags.set(ControlledEntity.CompatibilityFlag.Milan);
        milanCompatibilityVersion.setValue(0x01010000u);
    }

    /// Returns the audio map following the last input audio map defined. Returns null if no audio map can be added (end of the input streams).
    private AudioMapping? NextInputMapping(ControlledEntity controlledEntity, ushort streamPortIndex, ushort audioClusterIndex)
    {
        // The mapping chain runs through stream inputs in descriptor-index order, advancing one
        // channel per call.
        var configurationNode = controlledEntity.getCurrentConfigurationNode();
        var inStreamNodes = configurationNode.streamInputs;
        var lastAudioMap = _lastInputMapping;

        if (lastAudioMap != null)
        {
            // The channel count comes from the format FindBestStreamFormat would pick for the last
            // mapped stream at audio unit 0's current rate. The indexer looks the stream up by
            // descriptor index.
            var channelCount = StreamFormatHelper.GetChannels(
                FindBestStreamFormat(inStreamNodes[lastAudioMap.streamIndex].staticModel.formats,
                        configurationNode.audioUnits[0].dynamicModel.currentSamplingRate.getValue())
                    .getValue());
            // Example: the last mapping is stream 0 channel 6 and that stream has 8 channels, so 7
            // < 8 gives stream 0 channel 7. On the next call 8 < 8 fails, and the search moves on
            // to the next stream.
            if (lastAudioMap.streamChannel + 1 < channelCount)
            {
                return new AudioMapping
                {
                    clusterChannel = 0,
                    clusterOffset = audioClusterIndex,
                    streamIndex = lastAudioMap.streamIndex,
                    streamChannel = (ushort)(lastAudioMap.streamChannel + 1)
                };
            }

            // Picks the first stream in the map's enumeration order with a higher descriptor
            // index, on AVB interface 0 and without any clock reference format. Clock streams and
            // secondary-interface streams are never given audio channels.
            var streamInputNode = inStreamNodes
                .Select(n => n.Value)
                .FirstOrDefault(n => ((EntityModelNode)n).descriptorIndex > lastAudioMap.streamIndex &&
                                     n.staticModel.avbInterfaceIndex == 0 &&
                                     !n.staticModel.formats.Any(f => StreamFormatHelper.IsCRFFormat(f.getValue())), null);
            if (streamInputNode != null)
            {
                return new AudioMapping
                {
                    clusterChannel = 0,
                    clusterOffset = audioClusterIndex,
                    streamIndex = ((EntityModelNode)streamInputNode).descriptorIndex,
                    streamChannel = 0
                };
            }

            // Returning null tells the caller that the streams are used up. Every later call
            // returns null as well, because the last mapping stays unchanged.
            return null;
        }

        // With no earlier mapping in this configuration, the chain starts at channel 0 of the
        // first eligible stream.
        var firstStreamInputNode = inStreamNodes
            .Select(n => n.Value)
            .FirstOrDefault(n => n.staticModel.avbInterfaceIndex == 0 &&
                                 !n.staticModel.formats.Any(f => StreamFormatHelper.IsCRFFormat(f.getValue())), null);
        if (firstStreamInputNode == null)
            return null;

        return new AudioMapping
        {
            clusterChannel = 0,
            clusterOffset = audioClusterIndex,
            streamIndex = ((EntityModelNode)firstStreamInputNode).descriptorIndex,
            streamChannel = 0
        };
    }

    /// Returns the audio map following the last output audio map defined. Returns null if no audio map can be added (end of the output streams).
    private AudioMapping? NextOutputMapping(
        ControlledEntity controlledEntity,
        ushort streamPortIndex,
        ushort audioClusterIndex)
    {
        // Same walk as NextInputMapping, but over the stream outputs and _lastOutputMapping.
        var configurationNode = controlledEntity.getCurrentConfigurationNode();
        var outStreamNodes = configurationNode.streamOutputs;
        var lastAudioMap = _lastOutputMapping;
        if (lastAudioMap != null)
        {
            var channelCount = StreamFormatHelper.GetChannels(
                FindBestStreamFormat(outStreamNodes[lastAudioMap.streamIndex].staticModel.formats,
                        configurationNode.audioUnits[0].dynamicModel.currentSamplingRate.getValue())
                    .getValue());
            if (lastAudioMap.streamChannel + 1 < channelCount)
            {
                return new AudioMapping
                {
                    clusterChannel = 0,
                    clusterOffset = audioClusterIndex,
                    streamIndex = lastAudioMap.streamIndex,
                    streamChannel = (ushort)(lastAudioMap.streamChannel + 1)
                };
            }

            var streamOutputNode = outStreamNodes.Select(n => n.Value)
                .FirstOrDefault(n => ((EntityModelNode)n).descriptorIndex > lastAudioMap.streamIndex &&
                                     n.staticModel.avbInterfaceIndex == 0 &&
                                     !n.staticModel.formats.Any(f => StreamFormatHelper.IsCRFFormat(f.getValue())), null);
            if (streamOutputNode != null)
            {
                return new AudioMapping
                {
                    clusterChannel = 0,
                    clusterOffset = audioClusterIndex,
                    streamIndex = ((EntityModelNode)streamOutputNode).descriptorIndex,
                    streamChannel = 0
                };
            }

            return null;
        }

        var firstStreamOutputNode = outStreamNodes.Select(n => n.Value)
            .FirstOrDefault(n => n.staticModel.avbInterfaceIndex == 0 &&
                                 !n.staticModel.formats.Any(f => StreamFormatHelper.IsCRFFormat(f.getValue())), null);
        if (firstStreamOutputNode == null)
            return null;

        return new AudioMapping
        {
            clusterChannel = 0,
            clusterOffset = audioClusterIndex,
            streamIndex = ((EntityModelNode)firstStreamOutputNode).descriptorIndex,
            streamChannel = 0
        };
    }

    public override ConfigurationNodeDynamicModel BuildConfigurationNodeDynamicModel(ushort descriptorIndex)
    {
        var dynamicModel = new ConfigurationNodeDynamicModel
        {
            isActiveConfiguration = descriptorIndex == _configIndex,
            objectName = new AvdeccFixedString()
        };
        // Clearing both chains here makes each configuration start mapping from its first eligible
        // stream instead of continuing from the previous configuration.
        _lastInputMapping = null;
        _lastOutputMapping = null;
        return dynamicModel;
    }

    public override void FillConfigurationTree(EntityTree entityTree,
        la.avdecc.entity.Entity.CommonInformation commonInformation, InterfaceInformationMap interfacesInformation)
    {
        // Only the configuration chosen at construction is filled; if it is missing, building
        // stops with this exception.
        if (!entityTree.configurationTrees.ContainsKey(_configIndex))
            throw new EntityConfigurationNotFoundException();

        var configurationTree = entityTree.configurationTrees[_configIndex];
        // Controls are dropped at the configuration level and from every audio unit and jack. Each
        // numberOfControls is zeroed so the static counts match the emptied maps.
        configurationTree.controlModels.Clear();

        foreach (var (_, audioUnitTree) in configurationTree.audioUnitTrees)
        {
            audioUnitTree.staticModel.numberOfControls = 0;
            audioUnitTree.controlModels.Clear();
        }

        foreach (var (_, jackTree) in configurationTree.jackInputTrees)
        {
            jackTree.staticModel.numberOfControls = 0;
            jackTree.controlModels.Clear();
        }

        foreach (var (_, jackTree) in configurationTree.jackOutputTrees)
        {
            jackTree.staticModel.numberOfControls = 0;
            jackTree.controlModels.Clear();
        }

        // The name and redundancy are worked out here because the later overrides that report them
        // receive no configuration tree.
        _entityName = DeductEntityName(entityTree.staticModel.modelNameString, configurationTree);
        // One stream input or output with a non-empty redundant stream set is enough to mark the
        // whole entity as redundant.
        _isRedundant = configurationTree.streamInputModels.Any(n => n.Value.staticModel.redundantStreams.Any()) ||
                       configurationTree.streamOutputModels.Any(n => n.Value.staticModel.redundantStreams.Any());

        // Each call asks the provider for a new ID, so building again gives a different entity ID.
        commonInformation.entityID = new UniqueIdentifier(_entitiesModelBuilderProvider.GenerateNewEntityId());
        commonInformation.entityCapabilities = new EntityCapabilities();
        commonInformation.entityCapabilities.set(EntityCapability.AddressAccessSupported);
        commonInformation.entityCapabilities.set(EntityCapability.AemSupported);
        commonInformation.entityCapabilities.set(EntityCapability.VendorUniqueSupported);
        commonInformation.entityCapabilities.set(EntityCapability.ClassASupported);
        commonInformation.entityCapabilities.set(EntityCapability.GptpSupported);
        commonInformation.entityCapabilities.set(EntityCapability.AemInterfaceIndexValid);

        // Counts every stream input, including clock reference ones. The Implemented and AudioSink
        // flags are only set when there is at least one.
        commonInformation.listenerStreamSinks = (ushort)configurationTree.streamInputModels.Count;
        commonInformation.listenerCapabilities = new ListenerCapabilities();
        if (commonInformation.listenerStreamSinks > 0)
        {
            commonInformation.listenerCapabilities.set(ListenerCapability.Implemented);
            commonInformation.listenerCapabilities.set(ListenerCapability.AudioSink);
            // MediaClockSink is added when any input offers a clock reference format; the talker
            // block below mirrors this with MediaClockSource.
            if (configurationTree.streamInputModels.Any(n => n.Value.staticModel.formats.Any(f => StreamFormatHelper.IsCRFFormat(f.getValue()))))
                commonInformation.listenerCapabilities.set(ListenerCapability.MediaClockSink);
        }

        commonInformation.talkerStreamSources = (ushort)configurationTree.streamOutputModels.Count;
        commonInformation.talkerCapabilities = new TalkerCapabilities();
        if (commonInformation.talkerStreamSources > 0)
        {
            commonInformation.talkerCapabilities.set(TalkerCapability.Implemented);
            commonInformation.talkerCapabilities.set(TalkerCapability.AudioSource);
            if (configurationTree.streamOutputModels.Any(n => n.Value.staticModel.formats.Any(f => StreamFormatHelper.IsCRFFormat(f.getValue()))))
                commonInformation.talkerCapabilities.set(TalkerCapability.MediaClockSource);
        }

        // Assigns interface information to indexes 0 through Count-1, with a MAC address taken
        // from the provider for each one.
        for (ushort index = 0; index < configurationTree.avbInterfaceModels.Count; index++)
        {
            interfacesInformation[index] = new la.avdecc.entity.Entity.InterfaceInformation
            {
                availableIndex = 100,
                macAddress = new MacAddress(_entitiesModelBuilderProvider.GetMacAddress()),
                validTime = 10
            };
        }
    }

    public override void FillInterfaceInformation(AvbInterfaceNodeDynamicModel avbInterfaceNodeDynamicModel,
        AvbInterfaceNodeStaticModel avbInterfaceNodeStaticModel, ControlledEntity entity, ushort avbInterfaceIndex)
    {
        // The MAC address is read back from the entity's own interface information, so
        // FillConfigurationTree must already have stored it for this interface index.
        var entityMac = entity.getEntity().getInterfaceInformation(avbInterfaceIndex).macAddress;
        var entityMacBytes = entityMac.getBytes();
        // The clock identity is built EUI-64 style by inserting FF FE between the two halves of
        // the MAC address. BitConverter reads these bytes in machine byte order, so on
        // little-endian hosts the bytes are reversed first to keep the network order.
        var entityMacBytesConverted = new byte[] { entityMacBytes[0], entityMacBytes[1], entityMacBytes[2], 0xff, 0xfe, entityMacBytes[3], entityMacBytes[4], entityMacBytes[5] };
        if (BitConverter.IsLittleEndian)
            Array.Reverse(entityMacBytesConverted);
        avbInterfaceNodeDynamicModel.macAddress = entityMac;
        avbInterfaceNodeDynamicModel.clockIdentity = new UniqueIdentifier(BitConverter.ToUInt64(entityMacBytesConverted));
        // The grandmaster is fetched from the provider twice, once for the grandmaster ID and once
        // as the first hop of the path.
        avbInterfaceNodeDynamicModel.gptpGrandmasterID = new UniqueIdentifier(_entitiesModelBuilderProvider.GetGrandmaster(avbInterfaceIndex));
        avbInterfaceNodeDynamicModel.asPath = new AsPath();
        // The path runs from the grandmaster to this interface's own clock identity, so it always
        // holds two entries.
        avbInterfaceNodeDynamicModel.asPath.sequence.Add(new UniqueIdentifier(_entitiesModelBuilderProvider.GetGrandmaster(avbInterfaceIndex)));
        avbInterfaceNodeDynamicModel.asPath.sequence.Add(avbInterfaceNodeDynamicModel.clockIdentity);

        avbInterfaceNodeDynamicModel.avbInterfaceInfo = new AvbInterfaceInfo();
        // The interface is reported as gPTP- and SRP-enabled and AS-capable, with one fixed MSRP
        // mapping.
        avbInterfaceNodeDynamicModel.avbInterfaceInfo.propagationDelay = 20;
        avbInterfaceNodeDynamicModel.avbInterfaceInfo.flags.set(AvbInfoFlag.AsCapable);
        avbInterfaceNodeDynamicModel.avbInterfaceInfo.flags.set(AvbInfoFlag.GptpEnabled);
        avbInterfaceNodeDynamicModel.avbInterfaceInfo.flags.set(AvbInfoFlag.SrpEnabled);
        avbInterfaceNodeDynamicModel.avbInterfaceInfo.mappings.Add(new MsrpMapping
        {
            vlanID = 0x002,
            trafficClass = 6,
            priority = 3
        });
        // The link-up and grandmaster-changed counters start at 1 and link-down at 0.
        avbInterfaceNodeDynamicModel.counters = new AvbInterfaceCounters();
        avbInterfaceNodeDynamicModel.counters[AvbInterfaceCounterValidFlag.LinkUp] = 1;
        avbInterfaceNodeDynamicModel.counters[AvbInterfaceCounterValidFlag.LinkDown] = 0;
        avbInterfaceNodeDynamicModel.counters[AvbInterfaceCounterValidFlag.GptpGmChanged] = 1;
    }

    public override AudioUnitNodeDynamicModel BuildAudioUnitNodeDynamicModel(
        AudioUnitNodeStaticModel audioUnitNodeStaticModel)
    {
        SamplingRate? samplingRate = null;
        // Preference order is 96 kHz, then 48 kHz, then 192 kHz. Example: supported rates {44100,
        // 48000, 192000} have no 96000, so 48000 is chosen.
        foreach (var rate in new[] { 96000u, 48000u, 192000u })
        {
            samplingRate = audioUnitNodeStaticModel.samplingRates.FirstOrDefault(x => x.getValue() == rate);
            if (samplingRate is not null)
                break;
        }

        // If none of the preferred rates is offered, the first rate in the set is used.
        samplingRate ??= audioUnitNodeStaticModel.samplingRates.FirstOrDefault();
        // Remembered for the stream format choice in the Update stream methods.
        _lastAudioUnitSamplingRate = samplingRate.getValue();
        return new AudioUnitNodeDynamicModel
        {
            currentSamplingRate = samplingRate,
            objectName = new AvdeccFixedString()
        };
    }

    public override ClockSourceNodeDynamicModel BuildClockSourceNodeDynamicModel(
        ClockSourceNodeStaticModel clockSourceNodeStaticModel)
    {
        return new ClockSourceNodeDynamicModel { objectName = new AvdeccFixedString() };
    }

    public override ControlNodeDynamicModel BuildControlNodeDynamicModel(ControlNodeStaticModel controlNodeStaticModel)
    {
        return new ControlNodeDynamicModel { objectName = new AvdeccFixedString() };
    }

    public override AudioClusterNodeDynamicModel BuildAudioClusterNodeDynamicModel(AudioClusterNodeStaticModel staticModel)
    {
        return new AudioClusterNodeDynamicModel { objectName = new AvdeccFixedString() };
    }

    public override void FillStreamPortNodeDynamicModel(ControlledEntity controlledEntity,
        StreamPortNodeDynamicModel streamPortNodeDynamicModel, StreamPortNodeStaticModel streamPortNodeStaticModel,
        DescriptorType descriptorType, ushort streamPortIndex)
    {
        // Input ports are only mapped when they declare a dynamic audio map; output ports get no
        // such check.
        if (descriptorType == DescriptorType.StreamPortInput)
        {
            if (!streamPortNodeStaticModel.hasDynamicAudioMap)
                return;

            // Each cluster offset gets the next channel in the chain. Example: 10 clusters over
            // two 8-channel streams 0 and 1 map clusters 0–7 to stream 0 channels 0–7 and clusters
            // 8–9 to stream 1 channels 0–1.
            for (ushort audioMapOffset = 0; audioMapOffset < streamPortNodeStaticModel.numberOfClusters; audioMapOffset++)
            {
                var nextInputMapping = NextInputMapping(controlledEntity, streamPortIndex, audioMapOffset);
                // When the streams run out, the remaining clusters stay unmapped.
                if (nextInputMapping == null)
                    continue;

                // Map the next cluster offset
                streamPortNodeDynamicModel.dynamicAudioMap.Add(nextInputMapping);
                // Stored so that the next cluster, and the next input port, continue from this
                // channel.
                _lastInputMapping = nextInputMapping;
            }
        }
        else if (descriptorType == DescriptorType.StreamPortOutput)
        {
            for (ushort audioMapOffset = 0; audioMapOffset < streamPortNodeStaticModel.numberOfClusters; audioMapOffset++)
            {
                var nextOutputMapping = NextOutputMapping(controlledEntity, streamPortIndex, audioMapOffset);
                if (nextOutputMapping == null)
                    continue;

                // Map the next cluster offset
                streamPortNodeDynamicModel.dynamicAudioMap.Add(nextOutputMapping);
                _lastOutputMapping = nextOutputMapping;
            }
        }
    }

    public override StreamInputNodeDynamicModel UpdateStreamInputNodeDynamicModel(StreamInputNodeDynamicModel dynamicModel, StreamNodeStaticModel staticModel, ushort configurationIndex)
    {
        // The format depends on the rate recorded by the last BuildAudioUnitNodeDynamicModel call,
        // so audio units must be built before streams to reflect their rate.
        dynamicModel.streamFormat = FindBestStreamFormat(staticModel.formats, _lastAudioUnitSamplingRate);
        dynamicModel.objectName = new AvdeccFixedString();

        // Starts with empty connection information; each listed counter is set to zero.
        dynamicModel.connectionInfo = new StreamInputConnectionInfo();
        dynamicModel.counters = new StreamInputCounters();
        dynamicModel.counters[StreamInputCounterValidFlag.MediaLocked] = 0;
        dynamicModel.counters[StreamInputCounterValidFlag.MediaUnlocked] = 0;
        dynamicModel.counters[StreamInputCounterValidFlag.StreamInterrupted] = 0;
        dynamicModel.counters[StreamInputCounterValidFlag.StreamInterrupted] = 0;
        dynamicModel.counters[StreamInputCounterValidFlag.SeqNumMismatch] = 0;
        dynamicModel.counters[StreamInputCounterValidFlag.MediaReset] = 0;
        dynamicModel.counters[StreamInputCounterValidFlag.TimestampUncertain] = 0;
        dynamicModel.counters[StreamInputCounterValidFlag.TimestampValid] = 0;
        dynamicModel.counters[StreamInputCounterValidFlag.TimestampNotValid] = 0;
        dynamicModel.counters[StreamInputCounterValidFlag.UnsupportedFormat] = 0;
        dynamicModel.counters[StreamInputCounterValidFlag.LateTimestamp] = 0;
        dynamicModel.counters[StreamInputCounterValidFlag.EarlyTimestamp] = 0;
        dynamicModel.counters[StreamInputCounterValidFlag.FramesRx] = 0;
        dynamicModel.counters[StreamInputCounterValidFlag.FramesTx] = 0;
        return dynamicModel;
    }

    public override StreamOutputNodeDynamicModel UpdateStreamOutputNodeDynamicModel(StreamOutputNodeDynamicModel dynamicModel, StreamNodeStaticModel staticModel, ushort configurationIndex)
    {
        // Uses the same format choice as the input side. The accumulated latency is a fixed value,
        // and the connection set starts empty.
        dynamicModel.streamFormat = FindBestStreamFormat(staticModel.formats, _lastAudioUnitSamplingRate);
        dynamicModel.streamDynamicInfo = new StreamDynamicInfo();
        dynamicModel.streamDynamicInfo.msrpAccumulatedLatency = 2000000;
        dynamicModel.connections = new StreamIdentificationSet();
        dynamicModel.objectName = new AvdeccFixedString();

        // The list holds one element, the four Milan 1.2 counter flags combined with OR.
        List<StreamOutputCounterValidFlagMilan12> validCounters =
        [
            StreamOutputCounterValidFlagMilan12.StreamStart | StreamOutputCounterValidFlagMilan12.StreamStop |
            StreamOutputCounterValidFlagMilan12.MediaReset | StreamOutputCounterValidFlagMilan12.TimestampUncertain
        ];
        var counters = new DescriptorCounterArray();
        foreach (var counter in validCounters)
            counters[(int)counter] = 0;

        // The valid-counters mask is the sum of the list, which here equals that OR combination.
        dynamicModel.counters = new StreamOutputCounters(StreamOutputCounters.CounterType.Milan12,
            validCounters.Select(x => (uint)x).Aggregate(0u, (f, u) => f + u), counters);
        return dynamicModel;
    }

    /// <summary>
    /// Returns a single format from the set: clock reference first, then AAF at the given rate with
    /// the most channels. A format value of 0 is treated as "not found" at each step.
    /// </summary>
    private static StreamFormat FindBestStreamFormat(StreamFormatSet streamFormats, uint samplingRate)
    {
        var formats = StreamFormatHelper.ExpandFormats(streamFormats.Select(x => x.getValue()));

        // Any clock reference format wins over audio formats, and the 48 kHz clock reference
        // format is preferred over the first one found.
        var format = formats.FirstOrDefault(x => StreamFormatHelper.IsCRFFormat(x));
        if (formats.Contains(StreamFormatHelper.CRF_48_0KHZ_FORMAT))
            format = StreamFormatHelper.CRF_48_0KHZ_FORMAT;
        if (format != 0)
            return new StreamFormat(format);

        // Channel counts are tried from 8 down to 1 at the requested rate. Example: offered AAF 2
        // channels at 48 kHz and 8 channels at 96 kHz, with a 48000 rate, return the 2-channel
        // format.
        foreach (var channel in new[] { 8u, 4u, 2u, 1u })
        {
            format = formats.FirstOrDefault(x =>
                StreamFormatHelper.StreamFormatSubtype(x) == IAvdeccStream.AAF_SUBTYPE &&
                StreamFormatHelper.GetChannels(x) == channel &&
                StreamFormatHelper.GetFrequency(x) == samplingRate);
            if (format != 0)
                return new StreamFormat(format);
        }

        // The fallbacks relax the rules in steps: any AAF channel count at the rate, then any AAF
        // format at all.
        format = formats.FirstOrDefault(x =>
            StreamFormatHelper.StreamFormatSubtype(x) == IAvdeccStream.AAF_SUBTYPE &&
            StreamFormatHelper.GetFrequency(x) == samplingRate);
        if (format != 0)
            return new StreamFormat(format);

        format = formats.FirstOrDefault(x => StreamFormatHelper.StreamFormatSubtype(x) == IAvdeccStream.AAF_SUBTYPE);
        if (format != 0)
            return new StreamFormat(format);

        // With no AAF format, the first expanded format is used; an empty set yields the default
        // value 0.
        return new StreamFormat(formats.FirstOrDefault());
    }
}
