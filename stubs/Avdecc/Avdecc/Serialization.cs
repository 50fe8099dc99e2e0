// Stand-in for the AVDECC bindings' JSON network-state and entity-model files
// (la.avdecc.entity.model.jsonSerializer), a device maker's native library that can't be had here.
// The file format is the stand-in's own plain JSON: a network-state file holds the entities that
// export wrote; an entity-model file holds one EntityTree from which virtual entities are built.
using System.Text.Json;
using System.Text.Json.Serialization;
using la.avdecc.controller.model;
using la.avdecc.entity;
using la.avdecc.entity.model;
using la.avdecc.entity.model.jsonSerializer;

namespace la.avdecc.entity.model.jsonSerializer
{
    /// <summary>
    /// Reads and writes the controller's entities as indented JSON through one shared set of
    /// System.Text.Json options: entity IDs are written as strings and read from numbers, decimal
    /// text or 0x-prefixed hex; wrapper values are written as their plain number or text; bitfields
    /// are written as numbers and enums by name. Loading a network-state file first checks the dump
    /// version, then turns each record into a ControlledEntity and adds it. It stops at the first
    /// failure, or, when continuing on error, returns the last failure. Building from an
    /// entity-model file makes every configuration's nodes first, then the AVB interfaces and
    /// stream ports, which the builder may fill by reading the entity back. It then requires the
    /// builder to have set a valid entity ID. Read failures become access-denied, file-read or
    /// parse errors.
    /// </summary>
    public enum DeserializationError
    {
        NoError = 0,
        AccessDenied = 1,
        FileReadError = 2,
        UnsupportedDumpVersion = 3,
        ParseError = 4,
        MissingKey = 5,
        InvalidKey = 6,
        InvalidValue = 7,
        OtherError = 8,
        DuplicateEntityID = 9,
        NotCompliant = 10,
        Incomplete = 11,
        NotSupported = 98,
        InternalError = 99,
    }

    public enum SerializationError
    {
        NoError = 0,
        AccessDenied = 1,
        FileWriteError = 2,
        UnknownEntity = 3,
        InvalidDescriptorIndex = 4,
        Incomplete = 5,
        NotSupported = 98,
        InternalError = 99,
    }

    public class Tuple_DeserializationError_String
    {
        public Tuple_DeserializationError_String(DeserializationError item1, string item2)
        {
            Item1 = item1;
            Item2 = item2;
        }

        public DeserializationError Item1 { get; }
        public string Item2 { get; }
    }

    public class Tuple_SerializationError_String
    {
        public Tuple_SerializationError_String(SerializationError item1, string item2)
        {
            Item1 = item1;
            Item2 = item2;
        }

        public SerializationError Item1 { get; }
        public string Item2 { get; }
    }

    /// <summary>One entity as a network-state file holds it.</summary>
    public class EntityRecord
    {
        public Entity.CommonInformation common { get; set; } = new();
        public InterfaceInformationMap interfaces { get; set; } = new();
        public EntityNode entityNode { get; set; } = new();
        public MilanInfo? milanInfo { get; set; }
        public uint milanCompatibilityVersion { get; set; }
        public ulong compatibilityFlags { get; set; }
        public MilanDynamicState milanDynamicState { get; set; } = new();
    }

    /// <summary>The content of a network-state file.</summary>
    public class NetworkState
    {
        public int dumpVersion { get; set; } = NetworkStateFile.DumpVersion;
        public string dumpSource { get; set; } = "";
        public List<EntityRecord> entities { get; set; } = new();
    }

    /// <summary>Reads and writes the stand-in's JSON files.</summary>
    public static class NetworkStateFile
    {
        public const int DumpVersion = 1;

        public static readonly JsonSerializerOptions Options = CreateOptions();

        private static JsonSerializerOptions CreateOptions()
        {
            var options = new JsonSerializerOptions
            {
                WriteIndented = true,
                DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
                NumberHandling = JsonNumberHandling.AllowReadingFromString,
            };
            options.Converters.Add(new UniqueIdentifierConverter());
            options.Converters.Add(new ValueConverter<AvdeccFixedString, string>(v => v.toString(), v => new AvdeccFixedString(v)));
            options.Converters.Add(new ValueConverter<StreamFormat, ulong>(v => v.getValue(), v => new StreamFormat(v)));
            options.Converters.Add(new ValueConverter<SamplingRate, uint>(v => v.getValue(), v => new SamplingRate(v)));
            options.Converters.Add(new ValueConverter<LocalizedStringReference, ushort>(v => v.getValue(), v => new LocalizedStringReference(v)));
            options.Converters.Add(new ValueConverter<MilanVersion, uint>(v => v.getValue(), v => new MilanVersion(v)));
            options.Converters.Add(new ValueConverter<MacAddress, string>(v => v.ToString(), v => new MacAddress(v.Length == 0 ? Array.Empty<byte>() : v.Split(':', '-').Select(b => Convert.ToByte(b, 16)))));
            options.Converters.Add(new ValueConverter<std.chrono.nanoseconds, long>(v => v.count(), v => new std.chrono.nanoseconds(v)));
            options.Converters.Add(new BitfieldConverterFactory());
            options.Converters.Add(new JsonStringEnumConverter());
            return options;
        }

        public static T Read<T>(string path)
        {
            using var stream = File.OpenRead(path);
            return JsonSerializer.Deserialize<T>(stream, Options) ?? throw new JsonException("Empty file");
        }

        public static void Write<T>(string path, T value)
        {
            using var stream = File.Create(path);
            JsonSerializer.Serialize(stream, value, Options);
        }

        /// <summary>Maps a failure of reading a file to the error the bindings report.</summary>
        public static Tuple_DeserializationError_String ReadError(Exception exception) => exception switch
        {
            UnauthorizedAccessException => new(DeserializationError.AccessDenied, exception.Message),
            FileNotFoundException or DirectoryNotFoundException or IOException => new(DeserializationError.FileReadError, exception.Message),
            JsonException => new(DeserializationError.ParseError, exception.Message),
            _ => new(DeserializationError.InternalError, exception.Message),
        };
    }

    internal sealed class UniqueIdentifierConverter : JsonConverter<UniqueIdentifier>
    {
        public override UniqueIdentifier Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            if (reader.TokenType == JsonTokenType.Number)
                return new UniqueIdentifier(reader.GetUInt64());
            var text = reader.GetString() ?? "0";
            return new UniqueIdentifier(text.StartsWith("0x", StringComparison.OrdinalIgnoreCase) ? Convert.ToUInt64(text[2..], 16) : ulong.Parse(text));
        }

        public override void Write(Utf8JsonWriter writer, UniqueIdentifier value, JsonSerializerOptions options) => writer.WriteStringValue(value.toString());
    }

    internal sealed class ValueConverter<T, TValue> : JsonConverter<T>
    {
        private readonly Func<T, TValue> _toValue;
        private readonly Func<TValue, T> _fromValue;

        public ValueConverter(Func<T, TValue> toValue, Func<TValue, T> fromValue)
        {
            _toValue = toValue;
            _fromValue = fromValue;
        }

        public override T Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options) =>
            _fromValue(JsonSerializer.Deserialize<TValue>(ref reader, options)!);

        public override void Write(Utf8JsonWriter writer, T value, JsonSerializerOptions options) =>
            JsonSerializer.Serialize(writer, _toValue(value), options);
    }

    /// <summary>Writes every EnumBitfield (capabilities, flags) as its bits.</summary>
    internal sealed class BitfieldConverterFactory : JsonConverterFactory
    {
        public override bool CanConvert(Type typeToConvert)
        {
            for (var type = typeToConvert; type != null; type = type.BaseType)
            {
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(EnumBitfield<>))
                    return true;
            }
            return false;
        }

        public override JsonConverter CreateConverter(Type typeToConvert, JsonSerializerOptions options) =>
            (JsonConverter)Activator.CreateInstance(typeof(BitfieldConverter<>).MakeGenericType(typeToConvert))!;

        private sealed class BitfieldConverter<T> : JsonConverter<T> where T : class, new()
        {
            public override T Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
            {
                var value = new T();
                ((dynamic)value).assign(reader.GetUInt64());
                return value;
            }

            public override void Write(Utf8JsonWriter writer, T value, JsonSerializerOptions options) => writer.WriteNumberValue((ulong)((dynamic)value).value());
        }
    }
}

namespace la.avdecc.controller
{
    /// <summary>What to take from a file when loading it.</summary>
    public enum Flag
    {
        ProcessADP = 0,
        ProcessCompatibility = 1,
        ProcessDynamicModel = 2,
        ProcessMilan = 3,
        ProcessState = 4,
        ProcessStaticModel = 5,
        ProcessStatistics = 6,
        ProcessDiagnostics = 7,
        BinaryFormat = 8,
        OptionMilanInfo = 9,
        OptionStaticModel = 10,
        OptionDynamicModel = 11,
        OptionDynamicInfo = 12,
        OptionInformation = 13,
        OptionStatistics = 14,
        SerializeLocalizedStrings = 15,
        ExcludeStreamIdentification = 16,
    }

    public class Flags
    {
        private readonly HashSet<Flag> _flags = new();

        public void set(Flag flag) => _flags.Add(flag);

        public void reset(Flag flag) => _flags.Remove(flag);

        public bool test(Flag flag) => _flags.Contains(flag);
    }

    /// <summary>
    /// Builds the dynamic part of a virtual entity from an entity model; each step can be
    /// overridden, the default gives empty values.
    /// </summary>
    public abstract class DefaultedVirtualEntityBuilder
    {
        public virtual void FillConfigurationTree(EntityTree entityTree, Entity.CommonInformation commonInformation, InterfaceInformationMap interfacesInformation) { }
        public virtual EntityNodeDynamicModel BuildEntityNodeDynamicModel() => new();
        public virtual MilanInfo BuildMilanInfo() => new();
        public virtual void BuildCompatibilityFlags(CompatibilityFlags compatibilityFlags, MilanVersion milanCompatibilityVersion) { }
        public virtual ConfigurationNodeDynamicModel BuildConfigurationNodeDynamicModel(ushort descriptorIndex) => new();
        public virtual AudioUnitNodeDynamicModel BuildAudioUnitNodeDynamicModel(AudioUnitNodeStaticModel audioUnitNodeStaticModel) => new() { currentSamplingRate = audioUnitNodeStaticModel.samplingRates.FirstOrDefault() ?? new SamplingRate() };
        public virtual StreamInputNodeDynamicModel UpdateStreamInputNodeDynamicModel(StreamInputNodeDynamicModel dynamicModel, StreamNodeStaticModel staticModel, ushort configurationIndex) => dynamicModel;
        public virtual StreamOutputNodeDynamicModel UpdateStreamOutputNodeDynamicModel(StreamOutputNodeDynamicModel dynamicModel, StreamNodeStaticModel staticModel, ushort configurationIndex) => dynamicModel;
        public virtual void FillInterfaceInformation(AvbInterfaceNodeDynamicModel avbInterfaceNodeDynamicModel, AvbInterfaceNodeStaticModel avbInterfaceNodeStaticModel, ControlledEntity entity, ushort avbInterfaceIndex) { }
        public virtual ClockSourceNodeDynamicModel BuildClockSourceNodeDynamicModel(ClockSourceNodeStaticModel clockSourceNodeStaticModel) => new();
        public virtual ControlNodeDynamicModel BuildControlNodeDynamicModel(ControlNodeStaticModel controlNodeStaticModel) => new();
        public virtual AudioClusterNodeDynamicModel BuildAudioClusterNodeDynamicModel(AudioClusterNodeStaticModel staticModel) => new();
        public virtual void FillStreamPortNodeDynamicModel(ControlledEntity controlledEntity, StreamPortNodeDynamicModel streamPortNodeDynamicModel, StreamPortNodeStaticModel streamPortNodeStaticModel, DescriptorType descriptorType, ushort streamPortIndex) { }
    }

    public partial class Controller
    {
        /// <summary>Loads every entity of a network-state file as a virtual entity.</summary>
        public Tuple_DeserializationError_String loadVirtualEntitiesFromJsonNetworkState(string filePath, Flags flags, bool continueOnError)
        {
            // The flags argument is never read in this stub, so every record is restored whole,
            // whereas in the AVDECC library the flags choose which parts of the state are loaded.
            NetworkState state;
            try
            {
                state = NetworkStateFile.Read<NetworkState>(filePath);
            }
            catch (Exception e) when (e is IOException or UnauthorizedAccessException or JsonException)
            {
                return NetworkStateFile.ReadError(e);
            }
            if (state.dumpVersion != NetworkStateFile.DumpVersion)
                return new(DeserializationError.UnsupportedDumpVersion, $"Unsupported dump version {state.dumpVersion}");
            var result = new Tuple_DeserializationError_String(DeserializationError.NoError, "");
            foreach (var record in state.entities)
            {
                var error = Load(record);
                if (error.Item1 == DeserializationError.NoError)
                    continue;
                if (!continueOnError)
                    return error;
                result = error;
            }
            return result;
        }

        /// <summary>Loads the one entity of an entity file as a virtual entity.</summary>
        public Tuple_DeserializationError_String loadVirtualEntityFromJson(string filePath, Flags flags)
        {
            EntityRecord record;
            try
            {
                record = NetworkStateFile.Read<EntityRecord>(filePath);
            }
            catch (Exception e) when (e is IOException or UnauthorizedAccessException or JsonException)
            {
                return NetworkStateFile.ReadError(e);
            }
            return Load(record);
        }

        /// <summary>Writes every entity the controller knows to a network-state file.</summary>
        public Tuple_SerializationError_String serializeAllControlledEntitiesAsJson(string filePath, Flags flags, string dumpSource, bool continueOnError)
        {
            // The flags and continueOnError arguments are never read in this stub: every
            // controlled entity is written in full, and only the file write can fail, unlike the
            // AVDECC library, where the flags choose which parts are serialized.
            var state = new NetworkState { dumpSource = dumpSource };
            foreach (var entity in getControlledEntities())
                state.entities.Add(ToRecord(entity));
            try
            {
                NetworkStateFile.Write(filePath, state);
            }
            catch (UnauthorizedAccessException e)
            {
                return new(SerializationError.AccessDenied, e.Message);
            }
            catch (IOException e)
            {
                return new(SerializationError.FileWriteError, e.Message);
            }
            return new(SerializationError.NoError, "");
        }

        /// <summary>Reads an entity-model file and builds from it a virtual entity through the builder.</summary>
        public Tuple_DeserializationError_String createVirtualEntityFromEntityModelFile(string filePath, DefaultedVirtualEntityBuilder builder, bool isBinaryFormat)
        {
            // isBinaryFormat is never read in this stub, so the file is always parsed as this
            // stub's JSON, whereas the AVDECC library reads a binary entity-model file when it is
            // set.
            EntityTree tree;
            try
            {
                tree = readEntityModelFile(filePath);
            }
            catch (Exception e) when (e is IOException or UnauthorizedAccessException or JsonException)
            {
                return NetworkStateFile.ReadError(e);
            }
            ControlledEntity entity;
            try
            {
                entity = Build(tree, builder);
            }
            catch (ControlledEntityException e)
            {
                return new(DeserializationError.InvalidValue, e.Message);
            }
            return AddEntity(entity)
                ? new(DeserializationError.NoError, "")
                : new(DeserializationError.DuplicateEntityID, $"Duplicate entity {entity.getEntity().getEntityID()}");
        }

        /// <summary>Reads an entity-model file.</summary>
        public static EntityTree readEntityModelFile(string filePath) => NetworkStateFile.Read<EntityTree>(filePath);

        private Tuple_DeserializationError_String Load(EntityRecord record)
        {
            if (!record.common.entityID.isValid())
                return new(DeserializationError.InvalidValue, "Invalid entity ID");
            var entity = new ControlledEntity(new Entity(record.common, record.interfaces), record.entityNode, true)
            {
                milanInfo = record.milanInfo,
                milanCompatibilityVersion = new MilanVersion(record.milanCompatibilityVersion),
                compatibilityFlags = new ControlledEntity.CompatibilityFlags(record.compatibilityFlags),
                milanDynamicState = record.milanDynamicState,
            };
            if (!entity.getEntityNode().configurations.ContainsKey(entity.getCurrentConfigurationIndex()))
                return new(DeserializationError.InvalidValue, $"Entity {record.common.entityID}: no configuration {entity.getCurrentConfigurationIndex()}");
            return AddEntity(entity)
                ? new(DeserializationError.NoError, "")
                : new(DeserializationError.DuplicateEntityID, $"Duplicate entity {record.common.entityID}");
        }

        private static EntityRecord ToRecord(ControlledEntity entity) => new()
        {
            common = entity.getEntity().common,
            interfaces = entity.getEntity().interfaces,
            entityNode = entity.getEntityNode(),
            milanInfo = entity.getMilanInfo(),
            milanCompatibilityVersion = entity.getMilanCompatibilityVersion().getValue(),
            compatibilityFlags = entity.getCompatibilityFlags().value(),
            milanDynamicState = entity.getMilanDynamicState(),
        };

        private static ControlledEntity Build(EntityTree tree, DefaultedVirtualEntityBuilder builder)
        {
            var common = new Entity.CommonInformation();
            var interfaces = new InterfaceInformationMap();
            builder.FillConfigurationTree(tree, common, interfaces);

            var entityNode = new EntityNode
            {
                descriptorType = DescriptorType.Entity,
                staticModel = tree.staticModel,
                dynamicModel = builder.BuildEntityNodeDynamicModel(),
            };
            var entity = new ControlledEntity(new Entity(common, interfaces), entityNode, true);

            foreach (var (configurationIndex, configurationTree) in tree.configurationTrees)
            {
                var configuration = new ConfigurationNode
                {
                    descriptorType = DescriptorType.Configuration,
                    descriptorIndex = configurationIndex,
                    staticModel = configurationTree.staticModel,
                    dynamicModel = builder.BuildConfigurationNodeDynamicModel(configurationIndex),
                    localizedStrings = configurationTree.localizedStrings,
                };
                entityNode.configurations[configurationIndex] = configuration;

                foreach (var (index, audioUnitTree) in configurationTree.audioUnitTrees)
                {
                    var audioUnit = new AudioUnitNode
                    {
                        descriptorType = DescriptorType.AudioUnit,
                        descriptorIndex = index,
                        staticModel = audioUnitTree.staticModel,
                        dynamicModel = builder.BuildAudioUnitNodeDynamicModel(audioUnitTree.staticModel),
                    };
                    configuration.audioUnits[index] = audioUnit;
                }
                foreach (var (index, model) in configurationTree.streamInputModels)
                {
                    configuration.streamInputs[index] = new StreamInputNode
                    {
                        descriptorType = DescriptorType.StreamInput,
                        descriptorIndex = index,
                        staticModel = model.staticModel,
                        dynamicModel = builder.UpdateStreamInputNodeDynamicModel(new StreamInputNodeDynamicModel(), model.staticModel, configurationIndex),
                    };
                }
                foreach (var (index, model) in configurationTree.streamOutputModels)
                {
                    var dynamicModel = builder.UpdateStreamOutputNodeDynamicModel(new StreamOutputNodeDynamicModel(), model.staticModel, configurationIndex);
                    // A talker's presentation time is the accumulated latency its output stream reports.
                    if (dynamicModel.presentationTimeOffset is null && dynamicModel.streamDynamicInfo?.msrpAccumulatedLatency is { } latency)
                        dynamicModel.presentationTimeOffset = new std.chrono.nanoseconds(latency);
                    configuration.streamOutputs[index] = new StreamOutputNode
                    {
                        descriptorType = DescriptorType.StreamOutput,
                        descriptorIndex = index,
                        staticModel = model.staticModel,
                        dynamicModel = dynamicModel,
                    };
                }
                foreach (var (index, model) in configurationTree.clockSourceModels)
                {
                    configuration.clockSources[index] = new ClockSourceNode
                    {
                        descriptorType = DescriptorType.ClockSource,
                        descriptorIndex = index,
                        staticModel = model.staticModel,
                        dynamicModel = builder.BuildClockSourceNodeDynamicModel(model.staticModel),
                    };
                }
                foreach (var (index, model) in configurationTree.clockDomainModels)
                {
                    configuration.clockDomains[index] = new ClockDomainNode
                    {
                        descriptorType = DescriptorType.ClockDomain,
                        descriptorIndex = index,
                        staticModel = model.staticModel,
                        dynamicModel = new ClockDomainNodeDynamicModel { clockSourceIndex = model.staticModel.clockSources.FirstOrDefault() },
                    };
                }
                foreach (var (index, model) in configurationTree.controlModels)
                {
                    configuration.controls[index] = new ControlNode
                    {
                        descriptorType = DescriptorType.Control,
                        descriptorIndex = index,
                        staticModel = model.staticModel,
                        dynamicModel = builder.BuildControlNodeDynamicModel(model.staticModel),
                    };
                }
            }

            // The parts that read the entity back (interfaces, stream ports) come once its
            // configurations, streams and audio units stand.
            foreach (var (configurationIndex, configurationTree) in tree.configurationTrees)
            {
                var configuration = entityNode.configurations[configurationIndex];
                foreach (var (index, model) in configurationTree.avbInterfaceModels)
                {
                    var dynamicModel = new AvbInterfaceNodeDynamicModel();
                    builder.FillInterfaceInformation(dynamicModel, model.staticModel, entity, index);
                    configuration.avbInterfaces[index] = new AvbInterfaceNode
                    {
                        descriptorType = DescriptorType.AvbInterface,
                        descriptorIndex = index,
                        staticModel = model.staticModel,
                        dynamicModel = dynamicModel,
                    };
                }
                var isCurrent = configurationIndex == entity.getCurrentConfigurationIndex();
                foreach (var (audioUnitIndex, audioUnitTree) in configurationTree.audioUnitTrees)
                {
                    var audioUnit = configuration.audioUnits[audioUnitIndex];
                    AddStreamPorts(entity, builder, audioUnitTree.streamPortInputTrees, audioUnit.streamPortInputs, DescriptorType.StreamPortInput, isCurrent);
                    AddStreamPorts(entity, builder, audioUnitTree.streamPortOutputTrees, audioUnit.streamPortOutputs, DescriptorType.StreamPortOutput, isCurrent);
                }
            }

            entity.milanInfo = builder.BuildMilanInfo();
            builder.BuildCompatibilityFlags(entity.compatibilityFlags, entity.milanCompatibilityVersion);
            if (!common.entityID.isValid())
                throw new ControlledEntityException("The builder gave no entity ID");
            return entity;
        }

        private static void AddStreamPorts(ControlledEntity entity, DefaultedVirtualEntityBuilder builder, SortedDictionary<ushort, StreamPortTree> trees, StreamPortNodeMap ports, DescriptorType descriptorType, bool fillDynamicModel)
        {
            foreach (var (index, tree) in trees)
            {
                var port = new StreamPortNode
                {
                    descriptorType = descriptorType,
                    descriptorIndex = index,
                    staticModel = tree.staticModel,
                    dynamicModel = new StreamPortNodeDynamicModel { dynamicAudioMap = new AudioMappingVector(tree.dynamicModel.dynamicAudioMap) },
                };
                foreach (var (clusterIndex, cluster) in tree.audioClusterModels)
                {
                    port.audioClusters[clusterIndex] = new AudioClusterNode
                    {
                        descriptorType = DescriptorType.AudioCluster,
                        descriptorIndex = clusterIndex,
                        staticModel = cluster.staticModel,
                        dynamicModel = builder.BuildAudioClusterNodeDynamicModel(cluster.staticModel),
                    };
                }
                ports[index] = port;
                if (fillDynamicModel)
                    builder.FillStreamPortNodeDynamicModel(entity, port.dynamicModel, port.staticModel, descriptorType, index);
            }
        }
    }
}
