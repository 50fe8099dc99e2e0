/*
 * Converts entity configurations both ways between the datastore model interfaces and the
 * la.atdeccAutomation EntityConfiguration types. The two public Convert overloads are the entry
 * points. Each copies entity-level fields and hands the talker and listener sections to private
 * Convert overloads. Clock sources go through the matching GetClockSource overload. Listener
 * connections become talkerIdentifications keyed by listener stream index, and a disconnected
 * stream is written with talker entity ID 0. Everything is static and stateless, so calls need no
 * order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ControllerServiceModel.Datastore.Model;
using la;
using la.atdeccAutomation;
using la.avdecc;
using la.avdecc.entity.model;
using StreamIdentification = la.avdecc.entity.model.StreamIdentification;

namespace DrasaZa
{
    public static class ConfigurationConverter
    {
        /// <summary>
        /// Maps an automation talker section to the model one, or returns null for a null input.
        /// Every source collection is read without a null check, so each must be present. Each
        /// channel mapping gets a fixed 0 as its third constructor argument. Presentation times
        /// keep only the nanosecond count, narrowed to uint by an explicit cast.
        /// </summary>
        private static ITalkerConfiguration? Convert(la.atdeccAutomation.EntityConfiguration.TalkerConfiguration? toConvert)
        {
            return toConvert == null ? null : new TalkerConfiguration
            {
                ChannelMappings = toConvert.channelMappings.Select(channelMapping => new ControllerServiceModel.Datastore.Model.ChannelMapping(channelMapping.streamIndex, channelMapping.streamChannel, 0, channelMapping.clusterIndex)).ToList(),
                PresentationTimes = toConvert.streamPresentationTimes.ToDictionary(kvp => kvp.Key, kvp => (uint) kvp.Value.count()),
                StreamNames = toConvert.streamNames.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.toString()),
                StreamFormats = toConvert.streamFormats.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.getValue())
            };
        }

        /// <summary>
        /// localEntityId becomes the listener entity of every connection built here. The automation
        /// side holds only the talker end of each stream.
        /// </summary>
        private static IListenerConfiguration? Convert(ulong localEntityId, la.atdeccAutomation.EntityConfiguration.ListenerConfiguration? toConvert)
        {
            if (toConvert == null)
            {
                return null;
            }

            var connections = new List<IAvdeccConnection>();
            // Connections come from the stream name keys. A stream with a talker identification
            // but no name yields no connection, and each named stream yields exactly one.
            foreach (var listenerStreamIndex in toConvert.streamNames.Keys)
            {
                // A connection is built only when an identification exists, is non-null and its
                // entity ID reports valid. Otherwise the stream falls through to the disconnected
                // entry below.
                if (toConvert.talkerIdentifications.TryGetValue(listenerStreamIndex, out var talkerIdentification)
                    && talkerIdentification != null
                    && talkerIdentification.entityID.isValid())
                {
                    connections.Add(new AvdeccConnection(localEntityId, listenerStreamIndex, talkerIdentification.entityID.getValue(), talkerIdentification.streamIndex));
                    continue;
                }

                // A stream with no usable talker is recorded with talker ID 0, talker stream 0 and
                // DISCONNECT status. The reverse conversion relies on that status, not on the
                // zeros.
                connections.Add(new AvdeccConnection(localEntityId, listenerStreamIndex, 0, 0)
                {
                    Status = IAvdeccConnection.AvdeccConnectionStatus.DISCONNECT
                });
            }

            var channelMappings = toConvert.channelMappings.Select(channelMapping => new ControllerServiceModel.Datastore.Model.ChannelMapping(channelMapping.streamIndex, channelMapping.streamChannel, 0, channelMapping.clusterIndex)).ToList();

            return new ListenerConfiguration(connections, channelMappings)
            {
                StreamNames = toConvert.streamNames.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.toString()),
                DisconnectedStreamFormats = toConvert.disconnectedStreamFormats.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.getValue())
            };
        }

        /// <summary>
        /// Builds an automation talker section from the model. A null model collection leaves the
        /// matching field at whatever the new TalkerConfiguration holds by default.
        /// </summary>
        private static la.atdeccAutomation.EntityConfiguration.TalkerConfiguration? Convert(ITalkerConfiguration? toConvert)
        {
            if (toConvert == null)
            {
                return null;
            }

            var talkerConfiguration = new la.atdeccAutomation.EntityConfiguration.TalkerConfiguration();

            if (toConvert.ChannelMappings != null)
            {
                var channelMappings = new ChannelMappings();
                foreach (var channelMapping in toConvert.ChannelMappings)
                {
                    channelMappings.Add(new la.atdeccAutomation.ChannelMapping
                    {
                        clusterIndex = channelMapping.AvbClusterIndex,
                        streamChannel = channelMapping.StreamChannel,
                        streamIndex = channelMapping.StreamIndex
                    });
                }

                talkerConfiguration.channelMappings = channelMappings;
            }

            if (toConvert.PresentationTimes != null)
            {
                var streamPresentationTimes = new StreamPresentationTimes();
                foreach (var (streamIndex, presentationTime) in toConvert.PresentationTimes)
                {
                    // Reverses the uint narrowing in the other direction. For example, 2000000
                    // becomes a 2000000 ns duration, so a value survives a round trip when it fits
                    // in uint.
                    streamPresentationTimes.Add(streamIndex, new std.chrono.nanoseconds((long) presentationTime));
                }

                talkerConfiguration.streamPresentationTimes = streamPresentationTimes;
            }

            if (toConvert.StreamNames != null)
            {
                talkerConfiguration.streamNames = new StreamNames();
                foreach (var (streamIndex, streamName) in toConvert.StreamNames)
                {
                    // Indexer assignment, so a key that repeats simply overwrites. The same holds
                    // for the stream formats below.
                    talkerConfiguration.streamNames[streamIndex] = new AvdeccFixedString(streamName);
                }
            }

            if (toConvert.StreamFormats != null)
            {
                talkerConfiguration.streamFormats = new StreamFormatMap();
                foreach (var (streamIndex, streamFormat) in toConvert.StreamFormats)
                {
                    talkerConfiguration.streamFormats[streamIndex] = new StreamFormat(streamFormat);
                }
            }

            return talkerConfiguration;
        }

        /// <summary>
        /// Rebuilds the automation listener section. Connections is enumerated with no null check,
        /// so the model must always supply a list, even an empty one.
        /// </summary>
        private static la.atdeccAutomation.EntityConfiguration.ListenerConfiguration? Convert(IListenerConfiguration? toConvert)
        {
            if (toConvert == null)
            {
                return null;
            }

            var ListenerConfiguration = new la.atdeccAutomation.EntityConfiguration.ListenerConfiguration();
            foreach (var item in toConvert.Connections)
            {
                if (item.Status == IAvdeccConnection.AvdeccConnectionStatus.DISCONNECT)
                {
                    // TryAdd keeps the first entry for a listener stream index, so later
                    // duplicates are dropped. A DISCONNECT connection writes entity ID 0 and
                    // leaves streamIndex at its default.
                    ListenerConfiguration.talkerIdentifications.TryAdd(item.ListenerStreamIndex, new StreamIdentification { entityID = new UniqueIdentifier(0) });
                }
                else if (item.Status != IAvdeccConnection.AvdeccConnectionStatus.DISCONNECT)
                {
                    // Any status other than DISCONNECT writes the stored talker entity and stream
                    // index. The reverse conversion rebuilds the connection from exactly these two
                    // values.
                    ListenerConfiguration.talkerIdentifications.TryAdd(item.ListenerStreamIndex, new StreamIdentification
                    {
                        entityID = new UniqueIdentifier(item.TalkerEntityId),
                        streamIndex = item.TalkerStreamIndex
                    });
                }
            }

            if (toConvert.ChannelMappings != null)
            {
                ListenerConfiguration.channelMappings = new ChannelMappings();
                foreach (var item in toConvert.ChannelMappings)
                {
                    ListenerConfiguration.channelMappings.Add(new la.atdeccAutomation.ChannelMapping
                    {
                        streamIndex = item.StreamIndex,
                        streamChannel = item.StreamChannel,
                        clusterIndex = item.AvbClusterIndex
                    });
                }
            }

            if (toConvert.StreamNames != null)
            {
                ListenerConfiguration.streamNames = new StreamNames();
                foreach (var (streamNamesKey, streamNamesValue) in toConvert.StreamNames)
                {
                    ListenerConfiguration.streamNames[streamNamesKey] = new AvdeccFixedString(streamNamesValue);
                }
            }

            if (toConvert.DisconnectedStreamFormats != null)
            {
                ListenerConfiguration.disconnectedStreamFormats = new StreamFormatMap();
                foreach (var (disconnectedStreamFormatsKey, disconnectedStreamFormatsValue) in toConvert.DisconnectedStreamFormats)
                {
                    ListenerConfiguration.disconnectedStreamFormats[disconnectedStreamFormatsKey] = new StreamFormat(disconnectedStreamFormatsValue);
                }
            }

            return ListenerConfiguration;
        }

        /// <summary>
        /// Entry point from model to automation. Entity name and cluster names are copied only when
        /// non-null. The clock source is always assigned, even when it maps to null.
        /// </summary>
        public static la.atdeccAutomation.EntityConfiguration Convert(IEntityConfiguration toConvert)
        {
            var entityConfiguration = new la.atdeccAutomation.EntityConfiguration();
            if (toConvert.EntityName != null)
            {
                entityConfiguration.entityName = new AvdeccFixedString(toConvert.EntityName);
            }

            entityConfiguration.clockSource = GetClockSource(toConvert.ClockSource);

            if (toConvert.ClusterNames != null)
            {
                entityConfiguration.clusterNames = new StreamNames();
                foreach (var (clusterIndex, clusterName) in toConvert.ClusterNames)
                {
                    entityConfiguration.clusterNames[clusterIndex] = new AvdeccFixedString(clusterName);
                }
            }

            // The system ID is sent only when supported and known; an entity in no system sends none.
            if (toConvert.DeviceSystemId?.IsSupported == true && toConvert.DeviceSystemId.SystemId.HasValue)
            {
                // Pairs the system ID with its name. Name is passed to AvdeccFixedString as is,
                // even when it is null.
                entityConfiguration.systemUniqueInfo = new SystemUniqueInfo(new UniqueIdentifier(toConvert.DeviceSystemId.SystemId.Value), new AvdeccFixedString(toConvert.DeviceSystemId.Name));
            }

            // The talker and listener sections may each come back null when the model has none.
            entityConfiguration.talkerConfiguration = Convert(toConvert.TalkerConfiguration);
            entityConfiguration.listenerConfiguration = Convert(toConvert.ListenerConfiguration);
            return entityConfiguration;
        }

        /// <summary>
        /// Entry point from automation to model. localEntityID is passed to the listener conversion
        /// because the automation listener section does not carry its own entity ID. ClusterNames
        /// starts empty and is filled below.
        /// </summary>
        public static IEntityConfiguration Convert(ulong localEntityID, la.atdeccAutomation.EntityConfiguration EntityConfigurationHandler)
        {
            var entityConfiguration =
                new ControllerServiceModel.Datastore.Model.EntityConfiguration(Convert(localEntityID, EntityConfigurationHandler.listenerConfiguration), Convert(EntityConfigurationHandler.talkerConfiguration))
                {
                    EntityName = EntityConfigurationHandler.entityName?.toString(),
                    ClockSource = GetClockSource(EntityConfigurationHandler.clockSource),
                    ClusterNames = new Dictionary<ushort, string>(),
                };

            // When the automation side has no systemUniqueInfo, DeviceSystemId stays unset. When
            // present, it is marked supported (true), mirroring the supported-and-known check on
            // the way out.
            if (EntityConfigurationHandler.systemUniqueInfo != null)
            {
                entityConfiguration.DeviceSystemId = new ControllerService.Datastore.Model.DeviceSystemId(true, EntityConfigurationHandler.systemUniqueInfo.first.getValue(), EntityConfigurationHandler.systemUniqueInfo.second.str());
            }

            // clusterNames is enumerated without a null check, so the automation configuration
            // must always provide it.
            foreach (var (clusterNamesKey, clusterNamesValue) in EntityConfigurationHandler.clusterNames)
            {
                entityConfiguration.ClusterNames[clusterNamesKey] = clusterNamesValue.toString();
            }

            return entityConfiguration;
        }

        /// <summary>
        /// Maps a model clock source to the automation enum. A stream clock source becomes 20 plus
        /// its index, so StreamIndex 3 gives 23. LaClockSource passes its stored Base through
        /// unchanged. The switch has no discard arm, so any other IClockSource type throws
        /// SwitchExpressionException at runtime.
        /// </summary>
        private static la.atdeccAutomation.ClockSource? GetClockSource(IClockSource? clockSource)
        {
            return clockSource switch
            {
                null => null,
                StreamClockSource streamClockSource => (la.atdeccAutomation.ClockSource) (20 + streamClockSource.StreamIndex),
                InternalClockSource => la.atdeccAutomation.ClockSource.Internal,
                ExternalClockSource => la.atdeccAutomation.ClockSource.External,
                LaClockSource laClockSource => laClockSource.Base,
            };
        }

        /// <summary>
        /// Always wraps a present value in LaClockSource rather than rebuilding Stream, Internal or
        /// External sources. A model value read back here and later converted again returns the
        /// same enum value through the LaClockSource arm above.
        /// </summary>
        private static IClockSource? GetClockSource(la.atdeccAutomation.ClockSource? clockSource)
        {
            return clockSource.HasValue ? new LaClockSource(clockSource.Value) : null;
        }
    }
}
