/*
 * Builds JSON snapshots of entities: EntityDump copies values out of an IAvdeccEntity and its
 * IEntityConfiguration, wrapping each stream in a StreamDump, and System.Text.Json serializes its
 * public properties. Dump handles one entity, GetDumpDict turns a map of entity and configuration
 * pairs into EntityDump objects keyed by the same ID, and DumpAll serializes that map.
 */
using ControllerServiceModel.Datastore.Model;
using System.Text.Json;

namespace ControllerService.Internal;

internal class EntityDumper
{
    public sealed class StreamDump
    {
        private readonly ushort _association;
        private readonly ICollection<ulong> _streamIdList;
        private readonly ushort _provider;
        private readonly ICollection<ushort> _formatList;
        private readonly ulong _config;

        /// <summary>
        /// The collection fields keep the stream's own collection instances, so later changes to
        /// those lists show in the dump.
        /// </summary>
        public StreamDump(IAvdeccStream s, ulong cfg)
        {
            _association = s.Association;
            _streamIdList = s.StreamIdList;
            _provider = s.Provider;
            _formatList = s.FormatList;
            _config = cfg;
        }

        public ushort getAssociation => _association;
        public ICollection<ulong> getStreamIdList => _streamIdList;
        public ushort getProvider => _provider;
        public ICollection<ushort> getFormatList => _formatList;
        public ulong getConfig => _config;
    }


    public sealed class EntityDump
    {
        public EntityDump(ulong k, IAvdeccEntity e, IEntityConfiguration cfg)
        {
            _key = k;
            // Streams from getAllocationDelta take their config from the talker StreamFormats
            // entry at the stream's Index, so Index 2 reads StreamFormats[2]; streams from getSink
            // get 0 instead.
            _allocationDelta = e.getAllocationDelta
                .Select(s => new StreamDump(s, cfg.TalkerConfiguration.StreamFormats[s.Index]))
                .ToList();
            _sink = e.getSink
                .Select(s => new StreamDump(s, 0))
                .ToList();
            // JSON keys come from the public property names, so getSource's value appears as
            // getNumberOfTalkerStreams and deviceInfo's as getNumberOfListenerStreams.
            _source = e.getSource;
            _deviceInfo = e.deviceInfo;
            _minimumPayload = e.getMinimumPayload;
            _talkerAudioConnections = e.getTalkerAudioConnections;
            _redundantServicesType = e.getRedundantServicesType;
            _isAttached = e.getIsAttached;
        }
        private readonly ulong _key;
        public ulong getEntityID => _key;
        private readonly ICollection<StreamDump> _allocationDelta;
        public ICollection<StreamDump> getOffset => _allocationDelta;
        private readonly ICollection<StreamDump> _sink;
        public ICollection<StreamDump> getStreams => _sink;
        private readonly int _source;
        public int getNumberOfTalkerStreams => _source;
        private readonly int _deviceInfo;
        public int getNumberOfListenerStreams => _deviceInfo;
        private readonly ICollection<IAvdeccConnection> _isAttached;
        public ICollection<IAvdeccConnection> getIsAttached => _isAttached;
        private readonly bool _minimumPayload;
        public bool GetLegacyClockStreamModelStatus => _minimumPayload;
        private readonly ICollection<ChannelMapping> _talkerAudioConnections;
        public ICollection<ChannelMapping> getTalkerAudioConnections => _talkerAudioConnections;
        private readonly ICollection<ChannelMapping> _redundantServicesType;
        public ICollection<ChannelMapping> getRedundantServicesType => _redundantServicesType;

        /// <summary>
        /// Only public properties are written by default, so each private field appears through its
        /// getter.
        /// </summary>
        public override string ToString() => JsonSerializer.Serialize(this);
    }



    public static string Dump(ulong k, IAvdeccEntity e, IEntityConfiguration cfg)
        => new EntityDump(k, e, cfg).ToString();

    public static string DumpAll(Dictionary<ulong, Tuple<IAvdeccEntity, IEntityConfiguration>> d)
        => JsonSerializer.Serialize(GetDumpDict(d));

    public static Dictionary<ulong, EntityDump> GetDumpDict(Dictionary<ulong, Tuple<IAvdeccEntity, IEntityConfiguration>> d)
        => d.Select(kv => new EntityDump(kv.Key, kv.Value.Item1, kv.Value.Item2)).ToDictionary(pair => pair.getEntityID);
}
