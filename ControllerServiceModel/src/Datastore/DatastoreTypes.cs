/*
 * Holds stream state in thread-safe maps keyed by stream index, plus small payloads reporting a
 * change to one stream of one entity. StreamInfo creates each dictionary once and hands it out
 * directly, so callers add, update and remove entries themselves, and concurrent access relies on
 * ConcurrentDictionary rather than on any lock here. The event types pair an entity id and a
 * stream index with the new name, format or dynamic info.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using ControllerServiceModel.Datastore.Model;

namespace ControllerServiceModel.Datastore
{
    public sealed class StreamInfo
    {
        /// <summary>
        /// These fields are readonly and initialised inline, so the properties below never return
        /// null and always return the same dictionary instance.
        /// </summary>
        private readonly ConcurrentDictionary<ushort, StreamInputDynamicInfo> streamInputDynamicInfo = new();
        private readonly ConcurrentDictionary<ushort, StreamOutputDynamicInfo> streamOutputDynamicInfo = new();

        // Stream Names
        private readonly ConcurrentDictionary<ushort, string> outputStreamNames = new();
        private readonly ConcurrentDictionary<ushort, string> inputStreamNames = new();

        private readonly ConcurrentDictionary<ushort, ulong> outputStreamRegisteredCounts = new();

        private readonly ConcurrentDictionary<ushort, ulong> inputStreamRegisteredCounts = new();

        // Stream running status
        private readonly ConcurrentDictionary<ushort, bool> streamRunningStatus = new();

        /// <summary>
        /// Each inner map is exposed as IReadOnlyDictionary, so changing a stream's signaling info
        /// through this property means storing a new map under that stream index.
        /// </summary>
        public ConcurrentDictionary<ushort, IReadOnlyDictionary<ushort, bool>> OutputStreamSignalingInfo { get; } = new();

        public ConcurrentDictionary<ushort, ulong> InputStreamFormat { get; } = new();

        public ConcurrentDictionary<ushort, ulong> OutputStreamFormat { get; } = new();

        /// <summary>
        /// Keyed by input stream index: whether the stream's MSRP registration failed.
        /// </summary>
        public ConcurrentDictionary<ushort, bool> HasMSRPError { get; } = new();

        public ConcurrentDictionary<ushort, StreamInputDynamicInfo> InputDynamicInfos => streamInputDynamicInfo;

        public ConcurrentDictionary<ushort, StreamOutputDynamicInfo> OutputDynamicInfos => streamOutputDynamicInfo;

        public ConcurrentDictionary<ushort, string> OutputStreamNames => outputStreamNames;

        public ConcurrentDictionary<ushort, string> InputStreamNames => inputStreamNames;

        public ConcurrentDictionary<ushort, ulong> OutputStreamRegisteredCounts => outputStreamRegisteredCounts;

        public ConcurrentDictionary<ushort, ulong> InputStreamRegisteredCounts => inputStreamRegisteredCounts;

        public ConcurrentDictionary<ushort, bool> StreamRunningStatus => streamRunningStatus;
    }

    /// <summary>
    /// The primary-constructor parameters are copied into public readonly fields, so an event's
    /// data is fixed once it is built.
    /// </summary>
    public readonly struct StreamNameChangedEvent(ulong entityId, ushort streamIndex, string name)
    {
        public readonly ulong EntityId = entityId;
        public readonly ushort StreamIndex = streamIndex;
        public readonly string Name = name;
    }

    public readonly struct StreamCurrentFormatChangedEvent(ulong entityId, ushort streamIndex, ulong currentFormat)
    {
        public readonly ulong EntityId = entityId;
        public readonly ushort StreamIndex = streamIndex;
        public readonly ulong CurrentFormat = currentFormat;
    }

    /// <summary>
    /// As positional records, two events compare equal when the entity id, stream index and
    /// DynamicInfo are all equal.
    /// </summary>
    public record StreamInputDynamicInfoChangedEvent(ulong EntityId, ushort StreamIndex, StreamInputDynamicInfo DynamicInfo);
    public record StreamOutputDynamicInfoChangedEvent(ulong EntityId, ushort StreamIndex, StreamOutputDynamicInfo DynamicInfo);
}
