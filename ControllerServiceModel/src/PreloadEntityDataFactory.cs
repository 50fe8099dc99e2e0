/*
 * Builds the data for preloading an entity in a reset state: a preview of the entity and an entity
 * configuration with default names, an internal clock source, disconnected listener streams and a
 * mapping of one channel to one cluster, in order. GetResetPreloadEntityData fills the preview and
 * passes its sampling rate to GetResetEntityConfiguration, which calls
 * GetResetListenerConfiguration and GetResetTalkerConfiguration as needed. Each step is a private
 * static method that works on the caller's locals through ref parameters and reports a follow-up
 * code in nextState. The driver methods read some of these codes to pick a branch. The listener
 * and talker paths each keep a small closure object for values their lambdas and later steps read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ControllerService.Datastore.Model;
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;

namespace ControllerServiceModel
{
    public partial class PreloadEntityDataFactory
    {
	#region Get Reset Entity Configuration
	/// <summary>
	/// Fills a PreloadEntityPreview from the entity, builds the reset configuration at the
	/// preview's sampling rate, and wraps both with the callback in a PreloadedEntityData. The
	/// selected configuration pair, the preview and the configuration are also written back through
	/// ref parameters into the caller's locals. The result is the only value the public driver
	/// hands on.
	/// </summary>
	private static ControllerServiceModel.Datastore.Model.PreloadedEntityData CreateResetPreloadedEntityData(
	        ref int nextState,
	        ref int exitKind,
	        ref int leaveTarget,
	        ref System.Collections.Generic.KeyValuePair<ushort, ControllerServiceModel.Datastore.Model.IConfiguration>
	            selectedConfiguration,
	        ref ControllerServiceModel.Datastore.Model.PreloadEntityPreview preview,
	        ref ControllerServiceModel.Datastore.Model.IEntityConfiguration resetConfiguration,
	        ControllerServiceModel.Datastore.Model.IAvdeccEntity entity, ResetPreloadEntityDataOptions options,
	        ControllerServiceModel.Datastore.IAudioClusterDataStore audioClusterDataStore,
	        System.Action appliedCallback)
        {
	        // The preview starts with only the entity id. The sampling rate must be filled in
	        // before GetResetEntityConfiguration is called, because that call reads
	        // preview.CurrentSamplingRate.
	        var preloadEntityPreview = new ControllerServiceModel.Datastore.Model.PreloadEntityPreview
		{
			EntityId = entity.EntityId
		};
		var value = preloadEntityPreview;
		// If no configuration has IsSelected set, FirstOrDefault yields the default pair, whose
		// Key is 0, so the preview reports index 0. If several are selected, the first one in the
		// collection's enumeration order wins. The lambda never sees the default pair, so its null
		// Value is not dereferenced.
		var keyValuePair = entity.Configurations.FirstOrDefault(
			(
				KeyValuePair<ushort, ControllerServiceModel.Datastore.Model.IConfiguration> x
			) => x.Value.IsSelected
		);
		selectedConfiguration = keyValuePair;
		value.CurrentConfigurationIndex = selectedConfiguration.Key;
		// Prefers 96000. If audio unit 0 lists 96000 among its sample rates the preview uses it,
		// otherwise it keeps that unit's current frequency. Example: rates {48000, 96000} with
		// current 48000 give 96000; rates {44100, 48000} with current 44100 give 44100. Only the
		// AudioUnits entry at 0 is consulted.
		preloadEntityPreview.CurrentSamplingRate = (
			!entity.AudioUnits[0].SampleRates.Contains(96000u)
				? entity.AudioUnits[0].CurrentFrequency
				: (uint)96000
		);
		preloadEntityPreview.EntityModelId = entity.EntityModelId;
		// Any nonzero Milan value counts as compliant; only zero gives false.
		preloadEntityPreview.IsMilanCompilant = (int)entity.Milan != 0;
		preloadEntityPreview.Name = entity.Name;
		preloadEntityPreview.IsRedundant = entity.IsRedundant;
		preloadEntityPreview.VendorName = entity.Vendor;
		preloadEntityPreview.ModelType = entity.ModelType;
		// The MAC address is taken from the AvbInterfaces entry at 0 only.
		preloadEntityPreview.MacAddress = entity.AvbInterfaces[0].MacAddress;
		var preloadEntityPreview2 = preloadEntityPreview;
		preview = preloadEntityPreview2;
		// The configuration is built for the preview's sampling rate, so the stream formats chosen
		// in it match the rate the preview shows.
		var entityConfiguration = GetResetEntityConfiguration(entity, options, preview.CurrentSamplingRate, audioClusterDataStore);
		resetConfiguration = entityConfiguration;
		// The data object is constructed from the preview. The configuration and the callback are
		// attached afterwards as properties.
		var preloadedEntityData = new ControllerServiceModel.Datastore.Model.PreloadedEntityData(
			preview
		);
		preloadedEntityData.EntityConfiguration = resetConfiguration;
		// The callback is only stored here; this method does not invoke it.
		preloadedEntityData.EntityConfigurationAppliedCallback = appliedCallback;
		// exitKind 1 marks the normal end of this step in the caller's local.
		exitKind = 1;
		return preloadedEntityData;
        }
	/// <summary>
	/// Final step of the entity path. It hands back the configuration that the earlier steps left
	/// in the ref local, including a DeviceSystemId changed in place, and sets exitKind 0. It
	/// returns null if no create step has run, because the caller's local starts out null.
	/// </summary>
	private static ControllerServiceModel.Datastore.Model.EntityConfiguration ReturnEntityConfiguration(
		ref int nextState, ref int exitKind, ref int leaveTarget,
		ref ControllerServiceModel.Datastore.Model.TalkerConfiguration talkerConfiguration,
		ref ControllerServiceModel.Datastore.Model.EntityConfiguration configuration,
		ref System.Runtime.CompilerServices.DefaultInterpolatedStringHandler interpolatedName,
		ref object boxedValue,
		ref System.Collections.Generic.KeyValuePair<ushort, ControllerServiceModel.Datastore.Model.IAvbInterface> avbInterface,
		ControllerServiceModel.Datastore.Model.IAvdeccEntity entity, uint samplingRate,
		ControllerServiceModel.Datastore.IAudioClusterDataStore audioClusterDataStore,
		ResetPreloadEntityDataOptions options)
        {
	        var value = configuration;
	        exitKind = 0;

	        return value;
        }
	/// <summary>
	/// Moves to the next channel of the current listener stream. It reports 27 while channelIndex
	/// stays below channelCount and 32 once the stream's channels are used up. Example:
	/// channelCount 2 and channelIndex 0 give index 1, 1 &lt; 2, so 1*-5+32 = 27; the next call
	/// gives index 2, 2 &lt; 2 is false, so 32. The increment is done in ushort, so 65535 wraps to
	/// 0.
	/// </summary>
	private static ControllerServiceModel.Datastore.Model.ListenerConfiguration AdvanceListenerChannelIndex(
		ref int nextState, ref int exitKind, ref int leaveTarget, System.Exception exception,
		ref PreloadEntityDataFactory.ListenerClosure closure,
		ref System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.ChannelMapping> channelMappings,
		ref ushort clusterIndex,
		ref bool clustersExhausted,
		ref System.Collections.Generic.Dictionary<ushort, uint>.Enumerator channelEnumerator,
		ref System.Collections.Generic.KeyValuePair<ushort, uint> currentEntry,
		ref ushort entryStreamIndex,
		ref uint entryChannelCount,
		ref ushort streamIndex,
		ref uint channelCount,
		ref ushort channelIndex,
		ref ControllerServiceModel.Datastore.Model.AudioClusterDynamic cluster,
		ControllerServiceModel.Datastore.Model.IAvdeccEntity entity, uint samplingRate,
		ControllerServiceModel.Datastore.IAudioClusterDataStore audioClusterDataStore)
        {
	        var value = channelIndex;
	        channelIndex = (ushort)(value + 1);
	        var value2 = (
		        channelIndex < channelCount
			        ? 1
			        : 0
	        ) * -5 + 32;
	        nextState = value2;
	        return default(ControllerServiceModel.Datastore.Model.ListenerConfiguration);
        }
	/// <summary>
	/// Talker counterpart of AdvanceListenerChannelIndex. It increments channelIndex and reports 13
	/// (1*-5+18) while more channels of the stream remain, or 18 once channelIndex reaches
	/// channelCount. Example: channelCount 8 and index 7 give 8, 8 &lt; 8 is false, so 18.
	/// </summary>
	private static ControllerServiceModel.Datastore.Model.TalkerConfiguration AdvanceTalkerChannelIndex(
		ref int nextState, ref int exitKind, ref int leaveTarget, System.Exception exception,
		ref PreloadEntityDataFactory.TalkerClosure closure,
		ref System.Collections.Generic.Dictionary<ushort, uint> channelCounts,
		ref System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.ChannelMapping> channelMappings,
		ref ushort clusterIndex,
		ref bool clustersExhausted,
		ref System.Collections.Generic.Dictionary<ushort, uint>.Enumerator channelEnumerator,
		ref System.Collections.Generic.KeyValuePair<ushort, uint> currentEntry,
		ref ushort entryStreamIndex,
		ref uint entryChannelCount,
		ref ushort streamIndex,
		ref uint channelCount,
		ref ushort channelIndex,
		ref ControllerServiceModel.Datastore.Model.AudioClusterDynamic cluster,
		uint samplingRate, ControllerServiceModel.Datastore.Model.IAvdeccEntity entity,
		ControllerServiceModel.Datastore.IAudioClusterDataStore audioClusterDataStore)
        {
	        var value = channelIndex;
	        channelIndex = (ushort)(value + 1);
	        var value2 = (
		        channelIndex < channelCount
			        ? 1
			        : 0
	        ) * -5 + 18;
	        nextState = value2;
	        return default(ControllerServiceModel.Datastore.Model.TalkerConfiguration);
        }
	/// <summary>
	/// Releases the talker dictionary enumerator and sets exitKind 3.
	/// Dictionary&lt;,&gt;.Enumerator is a struct, so the ref parameter makes Dispose act on the
	/// caller's own instance rather than on a copy.
	/// </summary>
	private static ControllerServiceModel.Datastore.Model.TalkerConfiguration DisposeTalkerChannelEnumerator(
		ref int nextState, ref int exitKind, ref int leaveTarget, System.Exception exception,
		ref PreloadEntityDataFactory.TalkerClosure closure,
		ref System.Collections.Generic.Dictionary<ushort, uint> channelCounts,
		ref System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.ChannelMapping> channelMappings,
		ref ushort clusterIndex,
		ref bool clustersExhausted,
		ref System.Collections.Generic.Dictionary<ushort, uint>.Enumerator channelEnumerator,
		ref System.Collections.Generic.KeyValuePair<ushort, uint> currentEntry,
		ref ushort entryStreamIndex,
		ref uint entryChannelCount,
		ref ushort streamIndex,
		ref uint channelCount,
		ref ushort channelIndex,
		ref ControllerServiceModel.Datastore.Model.AudioClusterDynamic cluster,
		uint samplingRate, ControllerServiceModel.Datastore.Model.IAvdeccEntity entity,
		ControllerServiceModel.Datastore.IAudioClusterDataStore audioClusterDataStore)
        {
	        channelEnumerator.Dispose();
	        exitKind = 3;

	        return default(ControllerServiceModel.Datastore.Model.TalkerConfiguration);
        }
	/// <summary>
	/// Only sets nextState to 20, the same code CheckTalkerClustersExhausted reports while output
	/// clusters remain.
	/// </summary>
	private static ControllerServiceModel.Datastore.Model.TalkerConfiguration ContinueTalkerChannelLoop(
		ref int nextState, ref int exitKind, ref int leaveTarget, System.Exception exception,
		ref PreloadEntityDataFactory.TalkerClosure closure,
		ref System.Collections.Generic.Dictionary<ushort, uint> channelCounts,
		ref System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.ChannelMapping> channelMappings,
		ref ushort clusterIndex,
		ref bool clustersExhausted,
		ref System.Collections.Generic.Dictionary<ushort, uint>.Enumerator channelEnumerator,
		ref System.Collections.Generic.KeyValuePair<ushort, uint> currentEntry,
		ref ushort entryStreamIndex,
		ref uint entryChannelCount,
		ref ushort streamIndex,
		ref uint channelCount,
		ref ushort channelIndex,
		ref ControllerServiceModel.Datastore.Model.AudioClusterDynamic cluster,
		uint samplingRate, ControllerServiceModel.Datastore.Model.IAvdeccEntity entity,
		ControllerServiceModel.Datastore.IAudioClusterDataStore audioClusterDataStore)
        {
	        nextState = 20;
	        return default(ControllerServiceModel.Datastore.Model.TalkerConfiguration);
        }
	/// <summary>
	/// Reports leaving the talker loop: exitKind 4 with leaveTarget 23. 23 is also the code for
	/// which GetResetTalkerConfiguration goes straight on to CreateTalkerConfiguration.
	/// </summary>
	private static ControllerServiceModel.Datastore.Model.TalkerConfiguration LeaveTalkerChannelLoop(
		ref int nextState, ref int exitKind, ref int leaveTarget, System.Exception exception,
		ref PreloadEntityDataFactory.TalkerClosure closure,
		ref System.Collections.Generic.Dictionary<ushort, uint> channelCounts,
		ref System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.ChannelMapping> channelMappings,
		ref ushort clusterIndex,
		ref bool clustersExhausted,
		ref System.Collections.Generic.Dictionary<ushort, uint>.Enumerator channelEnumerator,
		ref System.Collections.Generic.KeyValuePair<ushort, uint> currentEntry,
		ref ushort entryStreamIndex,
		ref uint entryChannelCount,
		ref ushort streamIndex,
		ref uint channelCount,
		ref ushort channelIndex,
		ref ControllerServiceModel.Datastore.Model.AudioClusterDynamic cluster,
		uint samplingRate, ControllerServiceModel.Datastore.Model.IAvdeccEntity entity,
		ControllerServiceModel.Datastore.IAudioClusterDataStore audioClusterDataStore)
        {
	        exitKind = 4;
	        leaveTarget = 23;
	        return default(ControllerServiceModel.Datastore.Model.TalkerConfiguration);
        }
	/// <summary>
	/// Takes the enumerator's current entry, copies its stream index and channel count into
	/// streamIndex and channelCount, and restarts channelIndex at 0 for the new stream. It reports
	/// 17. clusterIndex is not reset, so clusters keep counting on across streams. The driver calls
	/// this only after MoveNext returned true.
	/// </summary>
	private static ControllerServiceModel.Datastore.Model.TalkerConfiguration ReadTalkerChannelEntry(
		ref int nextState, ref int exitKind, ref int leaveTarget, System.Exception exception,
		ref PreloadEntityDataFactory.TalkerClosure closure,
		ref System.Collections.Generic.Dictionary<ushort, uint> channelCounts,
		ref System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.ChannelMapping> channelMappings,
		ref ushort clusterIndex,
		ref bool clustersExhausted,
		ref System.Collections.Generic.Dictionary<ushort, uint>.Enumerator channelEnumerator,
		ref System.Collections.Generic.KeyValuePair<ushort, uint> currentEntry,
		ref ushort entryStreamIndex,
		ref uint entryChannelCount,
		ref ushort streamIndex,
		ref uint channelCount,
		ref ushort channelIndex,
		ref ControllerServiceModel.Datastore.Model.AudioClusterDynamic cluster,
		uint samplingRate, ControllerServiceModel.Datastore.Model.IAvdeccEntity entity,
		ControllerServiceModel.Datastore.IAudioClusterDataStore audioClusterDataStore)
        {
	        var current = channelEnumerator.Current;
	        currentEntry = current;
	        // Splits the pair into its key, the stream index, and its value, the channel count
	        // chosen for that stream.
	        currentEntry.Deconstruct(out entryStreamIndex, out entryChannelCount);
	        var value = entryStreamIndex;
	        streamIndex = value;
	        var value2 = entryChannelCount;
	        channelCount = value2;
	        var value3 = (ushort)0;
	        channelIndex = value3;
	        nextState = 17;
	        return default(ControllerServiceModel.Datastore.Model.TalkerConfiguration);
        }
	/// <summary>
	/// Reports 33 when clustersExhausted is set and 34 while input clusters remain; the flag is
	/// only read here, not recomputed.
	/// </summary>
	private static ControllerServiceModel.Datastore.Model.ListenerConfiguration CheckListenerClustersExhausted(
		ref int nextState, ref int exitKind, ref int leaveTarget, System.Exception exception,
		ref PreloadEntityDataFactory.ListenerClosure closure,
		ref System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.ChannelMapping> channelMappings,
		ref ushort clusterIndex,
		ref bool clustersExhausted,
		ref System.Collections.Generic.Dictionary<ushort, uint>.Enumerator channelEnumerator,
		ref System.Collections.Generic.KeyValuePair<ushort, uint> currentEntry,
		ref ushort entryStreamIndex,
		ref uint entryChannelCount,
		ref ushort streamIndex,
		ref uint channelCount,
		ref ushort channelIndex,
		ref ControllerServiceModel.Datastore.Model.AudioClusterDynamic cluster,
		ControllerServiceModel.Datastore.Model.IAvdeccEntity entity, uint samplingRate,
		ControllerServiceModel.Datastore.IAudioClusterDataStore audioClusterDataStore)
        {
	        int value;
	        if (clustersExhausted)
	        {
		        value = 0;
	        }
	        else
	        {
		        value = 1;
	        }
			var value2 = value * 1 + 33;
	        nextState = value2;
	        return default(ControllerServiceModel.Datastore.Model.ListenerConfiguration);
        }
	/// <summary>
	/// Records that channel channelIndex of stream streamIndex goes to the cluster at global index
	/// clusterIndex, tagged with that cluster's AvbIndex from the store, then moves to the next
	/// cluster. It reports 18 once clusterIndex reaches the output cluster count and 16 otherwise.
	/// Example: with 3 output clusters, adding the mapping for cluster 2 makes clusterIndex 3, 3
	/// &gt;= 3 sets clustersExhausted, and both driver loops stop.
	/// </summary>
	private static ControllerServiceModel.Datastore.Model.TalkerConfiguration AddTalkerChannelMapping(
		ref int nextState, ref int exitKind, ref int leaveTarget, System.Exception exception,
		ref PreloadEntityDataFactory.TalkerClosure closure,
		ref System.Collections.Generic.Dictionary<ushort, uint> channelCounts,
		ref System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.ChannelMapping> channelMappings,
		ref ushort clusterIndex,
		ref bool clustersExhausted,
		ref System.Collections.Generic.Dictionary<ushort, uint>.Enumerator channelEnumerator,
		ref System.Collections.Generic.KeyValuePair<ushort, uint> currentEntry,
		ref ushort entryStreamIndex,
		ref uint entryChannelCount,
		ref ushort streamIndex,
		ref uint channelCount,
		ref ushort channelIndex,
		ref ControllerServiceModel.Datastore.Model.AudioClusterDynamic cluster,
		uint samplingRate, ControllerServiceModel.Datastore.Model.IAvdeccEntity entity,
		ControllerServiceModel.Datastore.IAudioClusterDataStore audioClusterDataStore)
        {
	        channelMappings.Add(
		        new ControllerServiceModel.Datastore.Model.ChannelMapping(
			        new ControllerServiceModel.Datastore.Model.RelativeChannelMapping(streamIndex, channelIndex, clusterIndex), cluster.AvbIndex));
	        var value = (ushort)(clusterIndex + 1);
	        clusterIndex = value;
	        // Setting clustersExhausted here is what ends the driver's loops. Without it, later
	        // channels would keep asking the store for indexes past the cluster count.
	        var value2 = clusterIndex >= entity.OutputAudioClusters.Count;
	        clustersExhausted = value2;
	        var value3 = (
		        clustersExhausted
			        ? 1
			        : 0
	        ) * 2 + 16;
	        nextState = value3;
	        return default(ControllerServiceModel.Datastore.Model.TalkerConfiguration);
        }
	/// <summary>
	/// Builds the talker closure and two maps keyed by output stream index. formats holds, for each
	/// output stream, the format that FindStreamFormatMatchingSampleRate picks for the sampling
	/// rate. channelCounts holds the channel count of that chosen format for audio streams on AVB
	/// interface 0. It also creates the empty mapping list, and reports 10 when the entity supports
	/// dynamic output mapping and 23 when it does not.
	/// </summary>
	private static ControllerServiceModel.Datastore.Model.TalkerConfiguration PrepareTalkerStreams(
		ref int nextState, ref int exitKind, ref int leaveTarget, System.Exception exception,
		ref PreloadEntityDataFactory.TalkerClosure closure,
		ref System.Collections.Generic.Dictionary<ushort, uint> channelCounts,
		ref System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.ChannelMapping> channelMappings,
		ref ushort clusterIndex,
		ref bool clustersExhausted,
		ref System.Collections.Generic.Dictionary<ushort, uint>.Enumerator channelEnumerator,
		ref System.Collections.Generic.KeyValuePair<ushort, uint> currentEntry,
		ref ushort entryStreamIndex,
		ref uint entryChannelCount,
		ref ushort streamIndex,
		ref uint channelCount,
		ref ushort channelIndex,
		ref ControllerServiceModel.Datastore.Model.AudioClusterDynamic cluster,
		uint samplingRate, ControllerServiceModel.Datastore.Model.IAvdeccEntity entity,
		ControllerServiceModel.Datastore.IAudioClusterDataStore audioClusterDataStore)
        {
	        // The lambdas below capture state, which is the same object as closure. samplingRate
	        // must therefore be stored before ToDictionary runs them, and ToDictionary runs them
	        // immediately.
	        var state = new PreloadEntityDataFactory.TalkerClosure();
	        closure = state;
			closure.samplingRate = samplingRate;
	        // Every output stream gets an entry here, whatever its interface or kind. ToDictionary
	        // throws ArgumentException if two output streams share an Index.
	        closure.formats =
		        entity.OutputStreams.ToDictionary(
			        (ControllerServiceModel.Datastore.Model.IAvdeccStream x) => x.Index,
			        (ControllerServiceModel.Datastore.Model.IAvdeccStream x) =>
				        StreamFormatHelper.FindStreamFormatMatchingSampleRate(x.Formats, state.samplingRate, 0uL)
		        );
	        // Only audio streams on interface 0 get a channel count. The lookup
	        // state.formats[x.Index] finds each key, since formats covers all output streams and
	        // is assigned before this query runs. Example: an audio stream 0 whose chosen format
	        // GetChannels reports as 8, plus a non-audio stream 1, give channelCounts {0: 8}.
	        var value = entity.OutputStreams.Where(
			        (ControllerServiceModel.Datastore.Model.IAvdeccStream x)
			        => x.AvbInterfaceIndex == 0 && StreamFormatHelper.IsAudioStream(x)
		        )
		        .ToDictionary(
			        (ControllerServiceModel.Datastore.Model.IAvdeccStream x) => x.Index,
			        (ControllerServiceModel.Datastore.Model.IAvdeccStream x)
			        => StreamFormatHelper.GetChannels(state.formats[x.Index]));
	        channelCounts = value;
	        var list = new System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.ChannelMapping>();
	        channelMappings = list;
	        int value3;
	        if (entity.DynamicOutputMappingSupported)
	        {
		        value3 = 0;
	        }
	        else
	        {
		        value3 = 1;
	        }
	        // A supported dynamic output mapping gives 0*13+10 = 10; otherwise 1*13+10 = 23.
	        var value4 = value3 * 13 + 10;
	        nextState = value4;
	        return default(ControllerServiceModel.Datastore.Model.TalkerConfiguration);
        }
	/// <summary>
	/// Releases the listener dictionary enumerator and sets exitKind 3. As on the talker side, the
	/// struct enumerator is passed by ref so the caller's instance is the one disposed.
	/// </summary>
	private static ControllerServiceModel.Datastore.Model.ListenerConfiguration DisposeListenerChannelEnumerator(
		ref int nextState, ref int exitKind, ref int leaveTarget, System.Exception exception,
		ref PreloadEntityDataFactory.ListenerClosure closure,
		ref System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.ChannelMapping> channelMappings,
		ref ushort clusterIndex,
		ref bool clustersExhausted,
		ref System.Collections.Generic.Dictionary<ushort, uint>.Enumerator channelEnumerator,
		ref System.Collections.Generic.KeyValuePair<ushort, uint> currentEntry,
		ref ushort entryStreamIndex,
		ref uint entryChannelCount,
		ref ushort streamIndex,
		ref uint channelCount,
		ref ushort channelIndex,
		ref ControllerServiceModel.Datastore.Model.AudioClusterDynamic cluster,
		ControllerServiceModel.Datastore.Model.IAvdeccEntity entity, uint samplingRate,
		ControllerServiceModel.Datastore.IAudioClusterDataStore audioClusterDataStore)
        {
	        channelEnumerator.Dispose();
	        exitKind = 3;

	        return default(ControllerServiceModel.Datastore.Model.ListenerConfiguration);
        }
	/// <summary>
	/// Builds the listener part from the closure: one connection per input stream, the channel
	/// mappings gathered by the loop, stream names, and a format per stream for the disconnected
	/// state. It reads closure.entity and closure.samplingRate, so PrepareListenerStreams must have
	/// run first or the closure is null. It sets exitKind 0.
	/// </summary>
	private static ControllerServiceModel.Datastore.Model.ListenerConfiguration CreateListenerConfiguration(
		ref int nextState, ref int exitKind, ref int leaveTarget, System.Exception exception,
		ref PreloadEntityDataFactory.ListenerClosure closure,
		ref System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.ChannelMapping> channelMappings,
		ref ushort clusterIndex,
		ref bool clustersExhausted,
		ref System.Collections.Generic.Dictionary<ushort, uint>.Enumerator channelEnumerator,
		ref System.Collections.Generic.KeyValuePair<ushort, uint> currentEntry,
		ref ushort entryStreamIndex,
		ref uint entryChannelCount,
		ref ushort streamIndex,
		ref uint channelCount,
		ref ushort channelIndex,
		ref ControllerServiceModel.Datastore.Model.AudioClusterDynamic cluster,
		ControllerServiceModel.Datastore.Model.IAvdeccEntity entity, uint samplingRate,
		ControllerServiceModel.Datastore.IAudioClusterDataStore audioClusterDataStore)
        {
	        var state = closure;
	        var listenerConfiguration = new ControllerServiceModel.Datastore.Model.ListenerConfiguration(
		        state.entity.InputStreams.Select(
			        (ControllerServiceModel.Datastore.Model.IAvdeccStream x) =>
			        {
				        // Each connection refers to this entity's id and the stream's own index.
				        // Status is set in the initializer, so every listener stream starts
				        // disconnected with connection type Unknown.
				        ControllerServiceModel.Datastore.Model.IAvdeccConnection connection =
					        new ControllerServiceModel.Datastore.Model.AvdeccConnection(
						        state.entity.EntityId, x.Index, 0uL, 0,
						        ControllerServiceModel.Datastore.Model.AvdeccConnectionType.Unknown)
					        {
						        Status = ControllerServiceModel.Datastore.Model.IAvdeccConnection.AvdeccConnectionStatus.DISCONNECT
					        };
				        return connection;
			        }).ToList(), channelMappings);
	        // Names are 1-based: stream index 0 becomes "Stream 1" and index 3 becomes "Stream 4".
	        // Duplicate stream indexes make ToDictionary throw.
	        listenerConfiguration.StreamNames =
		        state.entity.InputStreams.Select((ControllerServiceModel.Datastore.Model.IAvdeccStream x) => x.Index)
			        .ToDictionary(
				        (ushort x) => x,
				        (ushort x) => $"Stream {x + 1}"
			        );
	        // Every input stream gets a format here, not only the audio streams that were mapped.
	        // The format is chosen by FindStreamFormatMatchingChannels from the stream's formats
	        // with 8u and the closure's sampling rate.
	        listenerConfiguration.DisconnectedStreamFormats =
		        state.entity.InputStreams.ToDictionary(
			        (ControllerServiceModel.Datastore.Model.IAvdeccStream x) => x.Index,
			        (ControllerServiceModel.Datastore.Model.IAvdeccStream x)
			        => StreamFormatHelper.FindStreamFormatMatchingChannels(x.Formats, 8u, state.samplingRate)
		        );
	        exitKind = 0;

	        return listenerConfiguration;
        }
	#endregion

	#region Get Reset Entity Configuration

	/// <summary>
	/// Sets the configuration's DeviceSystemId back to DeviceSystemId.Default, then reports 6 for a
	/// virtual entity and 8 otherwise. It writes to the object already held in configuration, so a
	/// create step has to run first. If configuration were still null, the property access would
	/// throw.
	/// </summary>
	private static ControllerServiceModel.Datastore.Model.EntityConfiguration ResetDeviceSystemId(
		ref int nextState, ref int exitKind, ref int leaveTarget,
		ref ControllerServiceModel.Datastore.Model.TalkerConfiguration talkerConfiguration,
		ref ControllerServiceModel.Datastore.Model.EntityConfiguration configuration,
		ref System.Runtime.CompilerServices.DefaultInterpolatedStringHandler interpolatedName,
		ref object boxedValue,
		ref System.Collections.Generic.KeyValuePair<ushort, ControllerServiceModel.Datastore.Model.IAvbInterface> avbInterface,
		ControllerServiceModel.Datastore.Model.IAvdeccEntity entity, uint samplingRate,
		ControllerServiceModel.Datastore.IAudioClusterDataStore audioClusterDataStore,
		ResetPreloadEntityDataOptions options)
        {
	        configuration.DeviceSystemId = ControllerService.Datastore.Model.DeviceSystemId.Default;
	        var value = entity.IsVirtual ? 0 : 1;
	        var value2 = value * 2 + 6;
	        nextState = value2;

	        return default(ControllerServiceModel.Datastore.Model.EntityConfiguration);
        }
	/// <summary>
	/// Builds the configuration for an entity that listens. It holds the reset listener part, plus
	/// a talker part only when IsTalker is set, otherwise null. It then applies the shared resets:
	/// entity name, cluster names and clock source. It reports 4 when the entity supports a system
	/// id and 5 when it does not.
	/// </summary>
	private static ControllerServiceModel.Datastore.Model.EntityConfiguration CreateListenerTalkerEntityConfiguration(
		ref int nextState, ref int exitKind, ref int leaveTarget,
		ref ControllerServiceModel.Datastore.Model.TalkerConfiguration talkerConfiguration,
		ref ControllerServiceModel.Datastore.Model.EntityConfiguration configuration,
		ref System.Runtime.CompilerServices.DefaultInterpolatedStringHandler interpolatedName,
		ref object boxedValue,
		ref System.Collections.Generic.KeyValuePair<ushort, ControllerServiceModel.Datastore.Model.IAvbInterface> avbInterface,
		ControllerServiceModel.Datastore.Model.IAvdeccEntity entity, uint samplingRate,
		ControllerServiceModel.Datastore.IAudioClusterDataStore audioClusterDataStore,
		ResetPreloadEntityDataOptions options)
        {
	        // Both parts are built from the same sampling rate, the one chosen for the preview.
	        // The listener part is built before the talker part.
	        var resetListenerConfiguration = GetResetListenerConfiguration(entity, samplingRate, audioClusterDataStore);
	        var value = entity.IsTalker ? GetResetTalkerConfiguration(entity, samplingRate, audioClusterDataStore) : null;
	        talkerConfiguration = value;
	        var entityConfiguration =
		        new ControllerServiceModel.Datastore.Model.EntityConfiguration(resetListenerConfiguration, talkerConfiguration);
	        // ResetEntityName true gives an empty name; false leaves EntityName null.
	        entityConfiguration.EntityName = options.ResetEntityName ? string.Empty : null;
	        var value2 = entityConfiguration;
	        var list = new System.Collections.Generic.List<ushort>();
	        // AvbIndex values of input and output clusters are pooled. The HashSet drops values
	        // that appear on both sides, which ToDictionary would otherwise reject as duplicate
	        // keys. Example: inputs {0, 1} and outputs {0, 2} give "Cluster 1", "Cluster 2" and
	        // "Cluster 3" for 0, 1 and 2.
	        list.AddRange(from x in entity.InputAudioClusters select x.AvbIndex);
	        list.AddRange(from x in entity.OutputAudioClusters select x.AvbIndex);
	        value2.ClusterNames =
		        new System.Collections.Generic.List<ushort>(new HashSet<ushort>(list))
			        .ToDictionary(
				        (ushort x) => x,
				        (ushort x) => $"Cluster {x + 1}"
			        );
	        var entityConfiguration2 = entityConfiguration;
	        // Looks in the clock domain with Index 0 for its first InternalClockSource. The ?.
	        // leaves ClockSource null when there is no domain 0, and FirstOrDefault leaves it null
	        // when that domain has no internal source.
	        var clockDomain = entity.ClockDomains.FirstOrDefault((ControllerServiceModel.Datastore.Model.ClockDomain x) => x.Index == 0);
	        entityConfiguration2.ClockSource = clockDomain?.ClockSources.FirstOrDefault((ControllerServiceModel.Datastore.Model.IClockSource x) => x is ControllerServiceModel.Datastore.Model.InternalClockSource);
	        var value3 = entityConfiguration;
	        configuration = value3;
	        // value4 is true when the system id is unsupported, giving 1*1+4 = 5. A supported
	        // system id gives 0*1+4 = 4, and the driver then resets DeviceSystemId.
	        var value4 = !entity.SystemId.IsSupported;
	        int value5;
	        if (!value4)
	        {
		        value5 = 0;
	        }
	        else
	        {
		        value5 = 1;
	        }
	        var value6 = value5 * 1 + 4;
	        nextState = value6;

	        return default(ControllerServiceModel.Datastore.Model.EntityConfiguration);
        }
	/// <summary>
	/// Applies the same test that ends ResetDeviceSystemId, without touching the system id.
	/// IsVirtual true gives 0*2+6 = 6; false gives 1*2+6 = 8.
	/// </summary>
	private static ControllerServiceModel.Datastore.Model.EntityConfiguration CheckEntityIsVirtual(
		ref int nextState, ref int exitKind, ref int leaveTarget,
		ref ControllerServiceModel.Datastore.Model.TalkerConfiguration talkerConfiguration,
		ref ControllerServiceModel.Datastore.Model.EntityConfiguration configuration,
		ref System.Runtime.CompilerServices.DefaultInterpolatedStringHandler interpolatedName,
		ref object boxedValue,
		ref System.Collections.Generic.KeyValuePair<ushort, ControllerServiceModel.Datastore.Model.IAvbInterface> avbInterface,
		ControllerServiceModel.Datastore.Model.IAvdeccEntity entity, uint samplingRate,
		ControllerServiceModel.Datastore.IAudioClusterDataStore audioClusterDataStore,
		ResetPreloadEntityDataOptions options)
        {
	        var value = entity.IsVirtual ? 0 : 1;
	        var value2 = value * 2 + 6;
	        nextState = value2;

	        return default(ControllerServiceModel.Datastore.Model.EntityConfiguration);
        }
	/// <summary>
	/// Reports 7 when the options ask for the entity name to be reset and 8 otherwise (0*1+7 or
	/// 1*1+7). It does not change the configuration.
	/// </summary>
	private static ControllerServiceModel.Datastore.Model.EntityConfiguration CheckResetEntityName(
		ref int nextState, ref int exitKind, ref int leaveTarget,
		ref ControllerServiceModel.Datastore.Model.TalkerConfiguration talkerConfiguration,
		ref ControllerServiceModel.Datastore.Model.EntityConfiguration configuration,
		ref System.Runtime.CompilerServices.DefaultInterpolatedStringHandler interpolatedName,
		ref object boxedValue,
		ref System.Collections.Generic.KeyValuePair<ushort, ControllerServiceModel.Datastore.Model.IAvbInterface> avbInterface,
		ControllerServiceModel.Datastore.Model.IAvdeccEntity entity, uint samplingRate,
		ControllerServiceModel.Datastore.IAudioClusterDataStore audioClusterDataStore,
		ResetPreloadEntityDataOptions options)
        {
	        var value = options.ResetEntityName ? 0 : 1;
	        var value2 = value * 1 + 7;
	        nextState = value2;

	        return default(ControllerServiceModel.Datastore.Model.EntityConfiguration);
        }
	/// <summary>
	/// Advances the talker enumerator. It reports 12 (1*-9+21) when another stream entry is
	/// available and 21 when the channel-count map is used up.
	/// </summary>
	private static ControllerServiceModel.Datastore.Model.TalkerConfiguration MoveNextTalkerChannelEntry(
		ref int nextState, ref int exitKind, ref int leaveTarget, System.Exception exception,
		ref PreloadEntityDataFactory.TalkerClosure closure,
		ref System.Collections.Generic.Dictionary<ushort, uint> channelCounts,
		ref System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.ChannelMapping> channelMappings,
		ref ushort clusterIndex,
		ref bool clustersExhausted,
		ref System.Collections.Generic.Dictionary<ushort, uint>.Enumerator channelEnumerator,
		ref System.Collections.Generic.KeyValuePair<ushort, uint> currentEntry,
		ref ushort entryStreamIndex,
		ref uint entryChannelCount,
		ref ushort streamIndex,
		ref uint channelCount,
		ref ushort channelIndex,
		ref ControllerServiceModel.Datastore.Model.AudioClusterDynamic cluster,
		uint samplingRate, ControllerServiceModel.Datastore.Model.IAvdeccEntity entity,
		ControllerServiceModel.Datastore.IAudioClusterDataStore audioClusterDataStore)
        {
	        var value = channelEnumerator.MoveNext();
	        var value2 = (
		        value
			        ? 1
			        : 0
	        ) * -9 + 21;
	        nextState = value2;

	        return default(ControllerServiceModel.Datastore.Model.TalkerConfiguration);
        }
	/// <summary>
	/// Compares without moving: 27 while channelIndex is below channelCount, 32 otherwise. A stream
	/// with channelCount 0 gives 32 at once, since 0 &lt; 0 is false.
	/// </summary>
	private static ControllerServiceModel.Datastore.Model.ListenerConfiguration CompareListenerChannelIndex(
		ref int nextState, ref int exitKind, ref int leaveTarget, System.Exception exception,
		ref PreloadEntityDataFactory.ListenerClosure closure,
		ref System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.ChannelMapping> channelMappings,
		ref ushort clusterIndex,
		ref bool clustersExhausted,
		ref System.Collections.Generic.Dictionary<ushort, uint>.Enumerator channelEnumerator,
		ref System.Collections.Generic.KeyValuePair<ushort, uint> currentEntry,
		ref ushort entryStreamIndex,
		ref uint entryChannelCount,
		ref ushort streamIndex,
		ref uint channelCount,
		ref ushort channelIndex,
		ref ControllerServiceModel.Datastore.Model.AudioClusterDynamic cluster,
		ControllerServiceModel.Datastore.Model.IAvdeccEntity entity, uint samplingRate,
		ControllerServiceModel.Datastore.IAudioClusterDataStore audioClusterDataStore)
        {
	        var value = (
		        channelIndex < channelCount
			        ? 1
			        : 0
	        ) * -5 + 32;
	        nextState = value;
	        return default(ControllerServiceModel.Datastore.Model.ListenerConfiguration);
        }
	/// <summary>
	/// Reports leaving the listener loop: exitKind 4 with leaveTarget 37.
	/// </summary>
	private static ControllerServiceModel.Datastore.Model.ListenerConfiguration LeaveListenerChannelLoop(
		ref int nextState, ref int exitKind, ref int leaveTarget, System.Exception exception,
		ref PreloadEntityDataFactory.ListenerClosure closure,
		ref System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.ChannelMapping> channelMappings,
		ref ushort clusterIndex,
		ref bool clustersExhausted,
		ref System.Collections.Generic.Dictionary<ushort, uint>.Enumerator channelEnumerator,
		ref System.Collections.Generic.KeyValuePair<ushort, uint> currentEntry,
		ref ushort entryStreamIndex,
		ref uint entryChannelCount,
		ref ushort streamIndex,
		ref uint channelCount,
		ref ushort channelIndex,
		ref ControllerServiceModel.Datastore.Model.AudioClusterDynamic cluster,
		ControllerServiceModel.Datastore.Model.IAvdeccEntity entity, uint samplingRate,
		ControllerServiceModel.Datastore.IAudioClusterDataStore audioClusterDataStore)
        {
	        exitKind = 4;
	        leaveTarget = 37;

	        return default(ControllerServiceModel.Datastore.Model.ListenerConfiguration);
        }
	/// <summary>
	/// Asks the store for this entity's output cluster at global index clusterIndex and keeps it in
	/// cluster for AddTalkerChannelMapping. It reports 15 when the store returns null and 14 when a
	/// cluster is found.
	/// </summary>
	private static ControllerServiceModel.Datastore.Model.TalkerConfiguration GetTalkerAudioCluster(
		ref int nextState, ref int exitKind, ref int leaveTarget, System.Exception exception,
		ref PreloadEntityDataFactory.TalkerClosure closure,
		ref System.Collections.Generic.Dictionary<ushort, uint> channelCounts,
		ref System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.ChannelMapping> channelMappings,
		ref ushort clusterIndex,
		ref bool clustersExhausted,
		ref System.Collections.Generic.Dictionary<ushort, uint>.Enumerator channelEnumerator,
		ref System.Collections.Generic.KeyValuePair<ushort, uint> currentEntry,
		ref ushort entryStreamIndex,
		ref uint entryChannelCount,
		ref ushort streamIndex,
		ref uint channelCount,
		ref ushort channelIndex,
		ref ControllerServiceModel.Datastore.Model.AudioClusterDynamic cluster,
		uint samplingRate, ControllerServiceModel.Datastore.Model.IAvdeccEntity entity,
		ControllerServiceModel.Datastore.IAudioClusterDataStore audioClusterDataStore)
        {
	        var value = audioClusterDataStore.GetOutputAudioClusterByGlobalIndex(entity.EntityId, clusterIndex);
	        cluster = value;
	        var value2 = cluster is null;
	        int value3;
	        if (!value2)
	        {
		        value3 = 0;
	        }
	        else
	        {
		        value3 = 1;
	        }
	        var value4 = value3 * 1 + 14;
	        nextState = value4;

	        return default(ControllerServiceModel.Datastore.Model.TalkerConfiguration);
        }
	/// <summary>
	/// Assembles the talker part from the closure's formats and the collected mappings. The mapping
	/// list is empty when dynamic output mapping is unsupported or no cluster was found. Names,
	/// presentation times and formats cover every output stream, while the mappings cover only
	/// audio streams on interface 0.
	/// </summary>
	private static ControllerServiceModel.Datastore.Model.TalkerConfiguration CreateTalkerConfiguration(
		ref int nextState, ref int exitKind, ref int leaveTarget, System.Exception exception,
		ref PreloadEntityDataFactory.TalkerClosure closure,
		ref System.Collections.Generic.Dictionary<ushort, uint> channelCounts,
		ref System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.ChannelMapping> channelMappings,
		ref ushort clusterIndex,
		ref bool clustersExhausted,
		ref System.Collections.Generic.Dictionary<ushort, uint>.Enumerator channelEnumerator,
		ref System.Collections.Generic.KeyValuePair<ushort, uint> currentEntry,
		ref ushort entryStreamIndex,
		ref uint entryChannelCount,
		ref ushort streamIndex,
		ref uint channelCount,
		ref ushort channelIndex,
		ref ControllerServiceModel.Datastore.Model.AudioClusterDynamic cluster,
		uint samplingRate, ControllerServiceModel.Datastore.Model.IAvdeccEntity entity,
		ControllerServiceModel.Datastore.IAudioClusterDataStore audioClusterDataStore)
        {
	        var talkerConfiguration = new ControllerServiceModel.Datastore.Model.TalkerConfiguration();
	        // Names are 1-based like the listener's: output index 0 becomes "Stream 1". Duplicate
	        // indexes make ToDictionary throw.
	        talkerConfiguration.StreamNames =
		        entity.OutputStreams.Select((ControllerServiceModel.Datastore.Model.IAvdeccStream x) => x.Index)
			        .ToDictionary(
				        (ushort x) => x,
				        (ushort x) => $"Stream {x + 1}"
			        );
	        talkerConfiguration.PresentationTimes =
		        entity.OutputStreams.Select((ControllerServiceModel.Datastore.Model.IAvdeccStream x) => x.Index)
			        .ToDictionary(
				        (ushort x) => x,
				        (ushort x) => 2000000u
			        );
	        talkerConfiguration.StreamFormats = closure.formats;
	        talkerConfiguration.ChannelMappings = channelMappings;
	        exitKind = 0;

	        return talkerConfiguration;
        }
	/// <summary>
	/// Reports 19 when clustersExhausted is set and 20 while output clusters remain; the flag is
	/// only read, not recomputed.
	/// </summary>
	private static ControllerServiceModel.Datastore.Model.TalkerConfiguration CheckTalkerClustersExhausted(
		ref int nextState, ref int exitKind, ref int leaveTarget, System.Exception exception,
		ref PreloadEntityDataFactory.TalkerClosure closure,
		ref System.Collections.Generic.Dictionary<ushort, uint> channelCounts,
		ref System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.ChannelMapping> channelMappings,
		ref ushort clusterIndex,
		ref bool clustersExhausted,
		ref System.Collections.Generic.Dictionary<ushort, uint>.Enumerator channelEnumerator,
		ref System.Collections.Generic.KeyValuePair<ushort, uint> currentEntry,
		ref ushort entryStreamIndex,
		ref uint entryChannelCount,
		ref ushort streamIndex,
		ref uint channelCount,
		ref ushort channelIndex,
		ref ControllerServiceModel.Datastore.Model.AudioClusterDynamic cluster,
		uint samplingRate, ControllerServiceModel.Datastore.Model.IAvdeccEntity entity,
		ControllerServiceModel.Datastore.IAudioClusterDataStore audioClusterDataStore)
        {
	        int value;
	        if (clustersExhausted)
	        {
		        value = 0;
	        }
	        else
	        {
		        value = 1;
	        }
	        var value2 = value * 1 + 19;
	        nextState = value2;

	        return default(ControllerServiceModel.Datastore.Model.TalkerConfiguration);
        }
	/// <summary>
	/// Listener counterpart of ReadTalkerChannelEntry. It loads stream index and channel count from
	/// the current entry, restarts channelIndex at 0, and reports 31. clusterIndex carries on from
	/// the previous stream.
	/// </summary>
	private static ControllerServiceModel.Datastore.Model.ListenerConfiguration ReadListenerChannelEntry(
		ref int nextState, ref int exitKind, ref int leaveTarget, System.Exception exception,
		ref PreloadEntityDataFactory.ListenerClosure closure,
		ref System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.ChannelMapping> channelMappings,
		ref ushort clusterIndex,
		ref bool clustersExhausted,
		ref System.Collections.Generic.Dictionary<ushort, uint>.Enumerator channelEnumerator,
		ref System.Collections.Generic.KeyValuePair<ushort, uint> currentEntry,
		ref ushort entryStreamIndex,
		ref uint entryChannelCount,
		ref ushort streamIndex,
		ref uint channelCount,
		ref ushort channelIndex,
		ref ControllerServiceModel.Datastore.Model.AudioClusterDynamic cluster,
		ControllerServiceModel.Datastore.Model.IAvdeccEntity entity, uint samplingRate,
		ControllerServiceModel.Datastore.IAudioClusterDataStore audioClusterDataStore)
        {
	        var current = channelEnumerator.Current;
	        currentEntry = current;
	        currentEntry.Deconstruct(out entryStreamIndex, out entryChannelCount);
	        var value = entryStreamIndex;
	        streamIndex = value;
	        var value2 = entryChannelCount;
	        channelCount = value2;
	        var value3 = (ushort)0;
	        channelIndex = value3;
	        nextState = 31;

	        return default(ControllerServiceModel.Datastore.Model.ListenerConfiguration);
        }
	/// <summary>
	/// Adds the mapping of channel channelIndex of stream streamIndex to the input cluster at
	/// global index clusterIndex, with that cluster's AvbIndex, then advances clusterIndex. It
	/// reports 32 once clusterIndex reaches the input cluster count of closure.entity and 30
	/// otherwise. Example: 4 input clusters and clusterIndex 3 become 4, 4 &gt;= 4, so 32.
	/// </summary>
	private static ControllerServiceModel.Datastore.Model.ListenerConfiguration AddListenerChannelMapping(
		ref int nextState, ref int exitKind, ref int leaveTarget, System.Exception exception,
		ref PreloadEntityDataFactory.ListenerClosure closure,
		ref System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.ChannelMapping> channelMappings,
		ref ushort clusterIndex,
		ref bool clustersExhausted,
		ref System.Collections.Generic.Dictionary<ushort, uint>.Enumerator channelEnumerator,
		ref System.Collections.Generic.KeyValuePair<ushort, uint> currentEntry,
		ref ushort entryStreamIndex,
		ref uint entryChannelCount,
		ref ushort streamIndex,
		ref uint channelCount,
		ref ushort channelIndex,
		ref ControllerServiceModel.Datastore.Model.AudioClusterDynamic cluster,
		ControllerServiceModel.Datastore.Model.IAvdeccEntity entity, uint samplingRate,
		ControllerServiceModel.Datastore.IAudioClusterDataStore audioClusterDataStore)
        {
	        channelMappings.Add(
		        new ControllerServiceModel.Datastore.Model.ChannelMapping(
			        new ControllerServiceModel.Datastore.Model.RelativeChannelMapping(streamIndex, channelIndex, clusterIndex), cluster.AvbIndex));
	        var value = (ushort)(clusterIndex + 1);
	        clusterIndex = value;
	        var value2 = clusterIndex >= closure.entity.InputAudioClusters.Count;
	        clustersExhausted = value2;
	        var value3 = (
		        clustersExhausted
			        ? 1
			        : 0
	        ) * 2 + 30;
	        nextState = value3;

	        return default(ControllerServiceModel.Datastore.Model.ListenerConfiguration);
        }
	/// <summary>
	/// Only sets nextState to 34, the code CheckListenerClustersExhausted reports while input
	/// clusters remain.
	/// </summary>
	private static ControllerServiceModel.Datastore.Model.ListenerConfiguration ContinueListenerChannelLoop(
		ref int nextState, ref int exitKind, ref int leaveTarget, System.Exception exception,
		ref PreloadEntityDataFactory.ListenerClosure closure,
		ref System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.ChannelMapping> channelMappings,
		ref ushort clusterIndex,
		ref bool clustersExhausted,
		ref System.Collections.Generic.Dictionary<ushort, uint>.Enumerator channelEnumerator,
		ref System.Collections.Generic.KeyValuePair<ushort, uint> currentEntry,
		ref ushort entryStreamIndex,
		ref uint entryChannelCount,
		ref ushort streamIndex,
		ref uint channelCount,
		ref ushort channelIndex,
		ref ControllerServiceModel.Datastore.Model.AudioClusterDynamic cluster,
		ControllerServiceModel.Datastore.Model.IAvdeccEntity entity, uint samplingRate,
		ControllerServiceModel.Datastore.IAudioClusterDataStore audioClusterDataStore)
        {
	        nextState = 34;

	        return default(ControllerServiceModel.Datastore.Model.ListenerConfiguration);
        }
	/// <summary>
	/// Same effect as LeaveListenerChannelLoop: exitKind 4 and leaveTarget 37.
	/// </summary>
	private static ControllerServiceModel.Datastore.Model.ListenerConfiguration ExitListenerChannelLoop(
		ref int nextState, ref int exitKind, ref int leaveTarget, System.Exception exception,
		ref PreloadEntityDataFactory.ListenerClosure closure,
		ref System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.ChannelMapping> channelMappings,
		ref ushort clusterIndex,
		ref bool clustersExhausted,
		ref System.Collections.Generic.Dictionary<ushort, uint>.Enumerator channelEnumerator,
		ref System.Collections.Generic.KeyValuePair<ushort, uint> currentEntry,
		ref ushort entryStreamIndex,
		ref uint entryChannelCount,
		ref ushort streamIndex,
		ref uint channelCount,
		ref ushort channelIndex,
		ref ControllerServiceModel.Datastore.Model.AudioClusterDynamic cluster,
		ControllerServiceModel.Datastore.Model.IAvdeccEntity entity, uint samplingRate,
		ControllerServiceModel.Datastore.IAudioClusterDataStore audioClusterDataStore)
        {
	        exitKind = 4;
	        leaveTarget = 37;

	        return default(ControllerServiceModel.Datastore.Model.ListenerConfiguration);
        }
	/// <summary>
	/// Used for an entity that does not listen. The listener part is null, and the talker part is
	/// built only when IsTalker is set, so an entity that is neither gets both parts null. Cluster
	/// names still pool input and output clusters. Entity name, clock source and the 4/5 system id
	/// code follow the same rules as in CreateListenerTalkerEntityConfiguration.
	/// </summary>
	private static ControllerServiceModel.Datastore.Model.EntityConfiguration CreateTalkerOnlyEntityConfiguration(
		ref int nextState, ref int exitKind, ref int leaveTarget,
		ref ControllerServiceModel.Datastore.Model.TalkerConfiguration talkerConfiguration,
		ref ControllerServiceModel.Datastore.Model.EntityConfiguration configuration,
		ref System.Runtime.CompilerServices.DefaultInterpolatedStringHandler interpolatedName,
		ref object boxedValue,
		ref System.Collections.Generic.KeyValuePair<ushort, ControllerServiceModel.Datastore.Model.IAvbInterface> avbInterface,
		ControllerServiceModel.Datastore.Model.IAvdeccEntity entity, uint samplingRate,
		ControllerServiceModel.Datastore.IAudioClusterDataStore audioClusterDataStore,
		ResetPreloadEntityDataOptions options)
        {
	        var value = entity.IsTalker ? GetResetTalkerConfiguration(entity, samplingRate, audioClusterDataStore) : null;
	        talkerConfiguration = value;
	        var entityConfiguration =
		        new ControllerServiceModel.Datastore.Model.EntityConfiguration(null, talkerConfiguration);
	        entityConfiguration.EntityName = options.ResetEntityName ? string.Empty : null;
	        var value2 = entityConfiguration;
	        var list = new System.Collections.Generic.List<ushort>();
	        list.AddRange(from x in entity.InputAudioClusters select x.AvbIndex);
	        list.AddRange(from x in entity.OutputAudioClusters select x.AvbIndex);
	        value2.ClusterNames =
		        new System.Collections.Generic.List<ushort>(new HashSet<ushort>(list))
			        .ToDictionary(
				        (ushort x) => x,
				        (ushort x) => $"Cluster {x + 1}"
			        );
	        var entityConfiguration2 = entityConfiguration;
	        var clockDomain = entity.ClockDomains.FirstOrDefault((ControllerServiceModel.Datastore.Model.ClockDomain x) => x.Index == 0);
	        entityConfiguration2.ClockSource = clockDomain?.ClockSources.FirstOrDefault((ControllerServiceModel.Datastore.Model.IClockSource x) => x is ControllerServiceModel.Datastore.Model.InternalClockSource);
	        var value3 = entityConfiguration;
	        configuration = value3;
	        var value4 = !entity.SystemId.IsSupported;
	        int value5;
	        if (!value4)
	        {
		        value5 = 0;
	        }
	        else
	        {
		        value5 = 1;
	        }
	        var value6 = value5 * 1 + 4;
	        nextState = value6;

	        return default(ControllerServiceModel.Datastore.Model.EntityConfiguration);
        }
	/// <summary>
	/// Recomputes clustersExhausted from the output cluster count. It reports 18 when exhausted and
	/// 16 otherwise. Example: an entity with no output clusters gives 0 &gt;= 0, so 18.
	/// </summary>
	private static ControllerServiceModel.Datastore.Model.TalkerConfiguration CompareTalkerClusterIndex(
		ref int nextState, ref int exitKind, ref int leaveTarget, System.Exception exception,
		ref PreloadEntityDataFactory.TalkerClosure closure,
		ref System.Collections.Generic.Dictionary<ushort, uint> channelCounts,
		ref System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.ChannelMapping> channelMappings,
		ref ushort clusterIndex,
		ref bool clustersExhausted,
		ref System.Collections.Generic.Dictionary<ushort, uint>.Enumerator channelEnumerator,
		ref System.Collections.Generic.KeyValuePair<ushort, uint> currentEntry,
		ref ushort entryStreamIndex,
		ref uint entryChannelCount,
		ref ushort streamIndex,
		ref uint channelCount,
		ref ushort channelIndex,
		ref ControllerServiceModel.Datastore.Model.AudioClusterDynamic cluster,
		uint samplingRate, ControllerServiceModel.Datastore.Model.IAvdeccEntity entity,
		ControllerServiceModel.Datastore.IAudioClusterDataStore audioClusterDataStore)
        {
	        var value = clusterIndex >= entity.OutputAudioClusters.Count;
	        clustersExhausted = value;
	        var value2 = (
		        clustersExhausted
			        ? 1
			        : 0
	        ) * 2 + 16;
	        nextState = value2;

	        return default(ControllerServiceModel.Datastore.Model.TalkerConfiguration);
        }
	/// <summary>
	/// IsListener true gives 1*1+2 = 3; false gives 0*1+2 = 2.
	/// </summary>
	private static ControllerServiceModel.Datastore.Model.EntityConfiguration CheckEntityIsListener(
		ref int nextState, ref int exitKind, ref int leaveTarget,
		ref ControllerServiceModel.Datastore.Model.TalkerConfiguration talkerConfiguration,
		ref ControllerServiceModel.Datastore.Model.EntityConfiguration configuration,
		ref System.Runtime.CompilerServices.DefaultInterpolatedStringHandler interpolatedName,
		ref object boxedValue,
		ref System.Collections.Generic.KeyValuePair<ushort, ControllerServiceModel.Datastore.Model.IAvbInterface> avbInterface,
		ControllerServiceModel.Datastore.Model.IAvdeccEntity entity, uint samplingRate,
		ControllerServiceModel.Datastore.IAudioClusterDataStore audioClusterDataStore,
		ResetPreloadEntityDataOptions options)
        {
	        var value = (
		        entity.IsListener
			        ? 1
			        : 0
	        ) * 1 + 2;
	        nextState = value;

	        return default(ControllerServiceModel.Datastore.Model.EntityConfiguration);
        }
	/// <summary>
	/// Sets up the listener path. It fills the closure and keeps the audio input streams on
	/// interface 0 that offer at least one AAF format, with a channel count for each. It starts an
	/// empty mapping list at cluster 0 and opens an enumerator over the kept streams. It reports
	/// 25.
	/// </summary>
	private static ControllerServiceModel.Datastore.Model.ListenerConfiguration PrepareListenerStreams(
		ref int nextState, ref int exitKind, ref int leaveTarget, System.Exception exception,
		ref PreloadEntityDataFactory.ListenerClosure closure,
		ref System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.ChannelMapping> channelMappings,
		ref ushort clusterIndex,
		ref bool clustersExhausted,
		ref System.Collections.Generic.Dictionary<ushort, uint>.Enumerator channelEnumerator,
		ref System.Collections.Generic.KeyValuePair<ushort, uint> currentEntry,
		ref ushort entryStreamIndex,
		ref uint entryChannelCount,
		ref ushort streamIndex,
		ref uint channelCount,
		ref ushort channelIndex,
		ref ControllerServiceModel.Datastore.Model.AudioClusterDynamic cluster,
		ControllerServiceModel.Datastore.Model.IAvdeccEntity entity, uint samplingRate,
		ControllerServiceModel.Datastore.IAudioClusterDataStore audioClusterDataStore)
        {
	        var state = new PreloadEntityDataFactory.ListenerClosure();
	        closure = state;
			// closure.entity must be set before the query below, which reads it, and before
			// CreateListenerConfiguration, which reads both closure fields.
			closure.entity = entity;
	        closure.samplingRate = samplingRate;
	        var value = closure.entity.InputStreams.Where(
			        (ControllerServiceModel.Datastore.Model.IAvdeccStream x)
			        => x.AvbInterfaceIndex == 0
			           && StreamFormatHelper.IsAudioStream(x)
			           && x.Formats.Any((ulong format) => StreamFormatHelper.IsAAF(format))
		        )
		        .ToDictionary(
			        (ControllerServiceModel.Datastore.Model.IAvdeccStream x) => x.Index,
			        (ControllerServiceModel.Datastore.Model.IAvdeccStream x) =>
			        {
				        // Only AAF formats count, and their channel counts are de-duplicated. The
				        // loop returns the first of 8, 4, 2 and 1 that appears, so the largest of
				        // these wins, and 1 is the fallback. Example: AAF formats with 2 and 8
				        // channels give 8; formats with only 6 and 12 channels give 1.
				        var channels = x.Formats
					        .Where((ulong format) => StreamFormatHelper.IsAAF(format))
					        .Select((ulong format) => StreamFormatHelper.GetChannels(format))
					        .Distinct();
				        foreach (var candidate in new System.Collections.Generic.List<ushort> { 8, 4, 2, 1 })
				        {
					        if (channels.Contains((uint)candidate))
					        {
						        return (uint)candidate;
					        }
				        }
				        return 1u;
			        }
		        );
	        var list = new System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.ChannelMapping>();
	        channelMappings = list;
	        var value2 = (ushort)0;
	        clusterIndex = value2;
	        var value3 = false;
	        clustersExhausted = value3;
	        // GetEnumerator returns a struct, which is stored in the caller's local through the
	        // ref parameter; the driver then advances that local directly with MoveNext.
	        var enumerator = value.GetEnumerator();
	        channelEnumerator = enumerator;
	        nextState = 25;

	        return default(ControllerServiceModel.Datastore.Model.ListenerConfiguration);
        }
	/// <summary>
	/// Same effect as LeaveTalkerChannelLoop: exitKind 4 and leaveTarget 23.
	/// </summary>
	private static ControllerServiceModel.Datastore.Model.TalkerConfiguration ExitTalkerChannelLoop(
		ref int nextState, ref int exitKind, ref int leaveTarget, System.Exception exception,
		ref PreloadEntityDataFactory.TalkerClosure closure,
		ref System.Collections.Generic.Dictionary<ushort, uint> channelCounts,
		ref System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.ChannelMapping> channelMappings,
		ref ushort clusterIndex,
		ref bool clustersExhausted,
		ref System.Collections.Generic.Dictionary<ushort, uint>.Enumerator channelEnumerator,
		ref System.Collections.Generic.KeyValuePair<ushort, uint> currentEntry,
		ref ushort entryStreamIndex,
		ref uint entryChannelCount,
		ref ushort streamIndex,
		ref uint channelCount,
		ref ushort channelIndex,
		ref ControllerServiceModel.Datastore.Model.AudioClusterDynamic cluster,
		uint samplingRate, ControllerServiceModel.Datastore.Model.IAvdeccEntity entity,
		ControllerServiceModel.Datastore.IAudioClusterDataStore audioClusterDataStore)
        {
	        exitKind = 4;
	        leaveTarget = 23;

	        return default(ControllerServiceModel.Datastore.Model.TalkerConfiguration);
        }
	/// <summary>
	/// Starts the talker mapping at cluster 0 with clustersExhausted cleared, and opens an
	/// enumerator over channelCounts. It reports 11. In GetResetTalkerConfiguration it runs only
	/// when dynamic output mapping is supported.
	/// </summary>
	private static ControllerServiceModel.Datastore.Model.TalkerConfiguration StartTalkerChannelEnumeration(
		ref int nextState, ref int exitKind, ref int leaveTarget, System.Exception exception,
		ref PreloadEntityDataFactory.TalkerClosure closure,
		ref System.Collections.Generic.Dictionary<ushort, uint> channelCounts,
		ref System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.ChannelMapping> channelMappings,
		ref ushort clusterIndex,
		ref bool clustersExhausted,
		ref System.Collections.Generic.Dictionary<ushort, uint>.Enumerator channelEnumerator,
		ref System.Collections.Generic.KeyValuePair<ushort, uint> currentEntry,
		ref ushort entryStreamIndex,
		ref uint entryChannelCount,
		ref ushort streamIndex,
		ref uint channelCount,
		ref ushort channelIndex,
		ref ControllerServiceModel.Datastore.Model.AudioClusterDynamic cluster,
		uint samplingRate, ControllerServiceModel.Datastore.Model.IAvdeccEntity entity,
		ControllerServiceModel.Datastore.IAudioClusterDataStore audioClusterDataStore)
        {
	        var value = (ushort)0;
	        clusterIndex = value;
	        var value2 = false;
	        clustersExhausted = value2;
	        var enumerator = channelCounts.GetEnumerator();
	        channelEnumerator = enumerator;
	        nextState = 11;

	        return default(ControllerServiceModel.Datastore.Model.TalkerConfiguration);
        }
	/// <summary>
	/// Recomputes clustersExhausted from the input cluster count of closure.entity. It reports 32
	/// when exhausted and 30 otherwise. An entity with no input clusters gives 0 &gt;= 0, so 32.
	/// </summary>
	private static ControllerServiceModel.Datastore.Model.ListenerConfiguration CompareListenerClusterIndex(
		ref int nextState, ref int exitKind, ref int leaveTarget, System.Exception exception,
		ref PreloadEntityDataFactory.ListenerClosure closure,
		ref System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.ChannelMapping> channelMappings,
		ref ushort clusterIndex,
		ref bool clustersExhausted,
		ref System.Collections.Generic.Dictionary<ushort, uint>.Enumerator channelEnumerator,
		ref System.Collections.Generic.KeyValuePair<ushort, uint> currentEntry,
		ref ushort entryStreamIndex,
		ref uint entryChannelCount,
		ref ushort streamIndex,
		ref uint channelCount,
		ref ushort channelIndex,
		ref ControllerServiceModel.Datastore.Model.AudioClusterDynamic cluster,
		ControllerServiceModel.Datastore.Model.IAvdeccEntity entity, uint samplingRate,
		ControllerServiceModel.Datastore.IAudioClusterDataStore audioClusterDataStore)
        {
	        var value = clusterIndex >= closure.entity.InputAudioClusters.Count;
	        clustersExhausted = value;
	        var value2 = (
		        clustersExhausted
			        ? 1
			        : 0
	        ) * 2 + 30;
	        nextState = value2;

	        return default(ControllerServiceModel.Datastore.Model.ListenerConfiguration);
        }
	/// <summary>
	/// Advances the listener enumerator. It reports 26 (1*-9+35) when another stream entry is
	/// available and 35 when the stream map is used up.
	/// </summary>
	private static ControllerServiceModel.Datastore.Model.ListenerConfiguration MoveNextListenerChannelEntry(
		ref int nextState, ref int exitKind, ref int leaveTarget, System.Exception exception,
		ref PreloadEntityDataFactory.ListenerClosure closure,
		ref System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.ChannelMapping> channelMappings,
		ref ushort clusterIndex,
		ref bool clustersExhausted,
		ref System.Collections.Generic.Dictionary<ushort, uint>.Enumerator channelEnumerator,
		ref System.Collections.Generic.KeyValuePair<ushort, uint> currentEntry,
		ref ushort entryStreamIndex,
		ref uint entryChannelCount,
		ref ushort streamIndex,
		ref uint channelCount,
		ref ushort channelIndex,
		ref ControllerServiceModel.Datastore.Model.AudioClusterDynamic cluster,
		ControllerServiceModel.Datastore.Model.IAvdeccEntity entity, uint samplingRate,
		ControllerServiceModel.Datastore.IAudioClusterDataStore audioClusterDataStore)
        {
	        var value = channelEnumerator.MoveNext();
	        var value2 = (
		        value
			        ? 1
			        : 0
	        ) * -9 + 35;
	        nextState = value2;

	        return default(ControllerServiceModel.Datastore.Model.ListenerConfiguration);
        }
	/// <summary>
	/// Asks the store for the input cluster at global index clusterIndex of closure.entity and
	/// keeps it in cluster. It reports 29 when the store returns null and 28 otherwise.
	/// </summary>
	private static ControllerServiceModel.Datastore.Model.ListenerConfiguration GetListenerAudioCluster(
		ref int nextState, ref int exitKind, ref int leaveTarget, System.Exception exception,
		ref PreloadEntityDataFactory.ListenerClosure closure,
		ref System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.ChannelMapping> channelMappings,
		ref ushort clusterIndex,
		ref bool clustersExhausted,
		ref System.Collections.Generic.Dictionary<ushort, uint>.Enumerator channelEnumerator,
		ref System.Collections.Generic.KeyValuePair<ushort, uint> currentEntry,
		ref ushort entryStreamIndex,
		ref uint entryChannelCount,
		ref ushort streamIndex,
		ref uint channelCount,
		ref ushort channelIndex,
		ref ControllerServiceModel.Datastore.Model.AudioClusterDynamic cluster,
		ControllerServiceModel.Datastore.Model.IAvdeccEntity entity, uint samplingRate,
		ControllerServiceModel.Datastore.IAudioClusterDataStore audioClusterDataStore)
        {
	        var value = audioClusterDataStore.GetInputAudioClusterByGlobalIndex(closure.entity.EntityId, clusterIndex);
	        cluster = value;
	        var value2 = cluster is null;
	        int value3;
	        if (!value2)
	        {
		        value3 = 0;
	        }
	        else
	        {
		        value3 = 1;
	        }
	        var value4 = value3 * 1 + 28;
	        nextState = value4;

	        return default(ControllerServiceModel.Datastore.Model.ListenerConfiguration);
        }
	/// <summary>
	/// Compares without moving: 13 while channelIndex is below channelCount, 18 otherwise.
	/// </summary>
	private static ControllerServiceModel.Datastore.Model.TalkerConfiguration CompareTalkerChannelIndex(
		ref int nextState, ref int exitKind, ref int leaveTarget, System.Exception exception,
		ref PreloadEntityDataFactory.TalkerClosure closure,
		ref System.Collections.Generic.Dictionary<ushort, uint> channelCounts,
		ref System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.ChannelMapping> channelMappings,
		ref ushort clusterIndex,
		ref bool clustersExhausted,
		ref System.Collections.Generic.Dictionary<ushort, uint>.Enumerator channelEnumerator,
		ref System.Collections.Generic.KeyValuePair<ushort, uint> currentEntry,
		ref ushort entryStreamIndex,
		ref uint entryChannelCount,
		ref ushort streamIndex,
		ref uint channelCount,
		ref ushort channelIndex,
		ref ControllerServiceModel.Datastore.Model.AudioClusterDynamic cluster,
		uint samplingRate, ControllerServiceModel.Datastore.Model.IAvdeccEntity entity,
		ControllerServiceModel.Datastore.IAudioClusterDataStore audioClusterDataStore)
        {
	        var value = (
		        channelIndex < channelCount
			        ? 1
			        : 0
	        ) * -5 + 18;
	        nextState = value;

	        return default(ControllerServiceModel.Datastore.Model.TalkerConfiguration);
        }
	#endregion

	#region Drivers
	/// <summary>
	/// The preview of the entity and the configuration that resets it: no connections, one channel
	/// per cluster mapped in order, default names, internal clock, presentation time 2 ms, formats
	/// at the preview's sampling rate. appliedCallback runs once the configuration is applied.
	/// </summary>
	public static PreloadedEntityData GetResetPreloadEntityData(IAvdeccEntity entity, ResetPreloadEntityDataOptions options,
		IAudioClusterDataStore audioClusterDataStore, Action appliedCallback)
	{
		// The step method writes into these locals through ref. Only its return value leaves this
		// method.
		int nextState = 0, exitKind = 0, leaveTarget = 0;
		KeyValuePair<ushort, IConfiguration> selectedConfiguration = default;
		PreloadEntityPreview preview = null;
		IEntityConfiguration resetConfiguration = null;
		return CreateResetPreloadedEntityData(ref nextState, ref exitKind, ref leaveTarget, ref selectedConfiguration, ref preview,
			ref resetConfiguration, entity, options, audioClusterDataStore, appliedCallback);
	}

	private static EntityConfiguration GetResetEntityConfiguration(IAvdeccEntity entity, ResetPreloadEntityDataOptions options,
		uint samplingRate, IAudioClusterDataStore audioClusterDataStore)
	{
		// configuration starts null. Both create steps assign it, so ResetDeviceSystemId and the
		// return step find an object unless a create step throws.
		int nextState = 0, exitKind = 0, leaveTarget = 0;
		TalkerConfiguration talkerConfiguration = null;
		EntityConfiguration configuration = null;
		System.Runtime.CompilerServices.DefaultInterpolatedStringHandler interpolatedName = default;
		object boxedValue = null;
		KeyValuePair<ushort, IAvbInterface> avbInterface = default;
		// A listener (state 3) gets a listener and, when it is a talker too, a talker part; any
		// other entity (state 2) only the talker part.
		CheckEntityIsListener(ref nextState, ref exitKind, ref leaveTarget, ref talkerConfiguration, ref configuration,
			ref interpolatedName, ref boxedValue, ref avbInterface, entity, samplingRate, audioClusterDataStore, options);
		if (nextState == 3)
			CreateListenerTalkerEntityConfiguration(ref nextState, ref exitKind, ref leaveTarget, ref talkerConfiguration, ref configuration,
				ref interpolatedName, ref boxedValue, ref avbInterface, entity, samplingRate, audioClusterDataStore, options);
		else
			CreateTalkerOnlyEntityConfiguration(ref nextState, ref exitKind, ref leaveTarget, ref talkerConfiguration, ref configuration,
				ref interpolatedName, ref boxedValue, ref avbInterface, entity, samplingRate, audioClusterDataStore, options);
		// State 4: the entity supports device systems, so it leaves its system.
		if (nextState == 4)
			ResetDeviceSystemId(ref nextState, ref exitKind, ref leaveTarget, ref talkerConfiguration, ref configuration,
				ref interpolatedName, ref boxedValue, ref avbInterface, entity, samplingRate, audioClusterDataStore, options);
		// The returned object is the one the create step built, with DeviceSystemId changed in
		// place when the system id is supported.
		return ReturnEntityConfiguration(ref nextState, ref exitKind, ref leaveTarget, ref talkerConfiguration, ref configuration,
			ref interpolatedName, ref boxedValue, ref avbInterface, entity, samplingRate, audioClusterDataStore, options);
	}

	/// <summary>
	/// Maps the channels of the audio input streams on AVB interface 0 to the input clusters, one
	/// cluster a channel, in order, until the clusters run out.
	/// </summary>
	private static ListenerConfiguration GetResetListenerConfiguration(IAvdeccEntity entity, uint samplingRate,
		IAudioClusterDataStore audioClusterDataStore)
	{
		int nextState = 0, exitKind = 0, leaveTarget = 0;
		ListenerClosure closure = null;
		List<ChannelMapping> channelMappings = null;
		ushort clusterIndex = 0, entryStreamIndex = 0, streamIndex = 0, channelIndex = 0;
		bool clustersExhausted = false;
		Dictionary<ushort, uint>.Enumerator channelEnumerator = default;
		KeyValuePair<ushort, uint> currentEntry = default;
		uint entryChannelCount = 0, channelCount = 0;
		AudioClusterDynamic cluster = null;
		// Runs before the try block. It creates the enumerator that the finally block disposes and
		// the closure that CreateListenerConfiguration reads.
		PrepareListenerStreams(ref nextState, ref exitKind, ref leaveTarget, null, ref closure, ref channelMappings, ref clusterIndex,
			ref clustersExhausted, ref channelEnumerator, ref currentEntry, ref entryStreamIndex, ref entryChannelCount, ref streamIndex,
			ref channelCount, ref channelIndex, ref cluster, entity, samplingRate, audioClusterDataStore);
		try
		{
			// Checked before the first MoveNext, so an entity with no input clusters (0 >= 0) maps
			// nothing. The && keeps MoveNext from being called once the clusters run out.
			clustersExhausted = clusterIndex >= entity.InputAudioClusters.Count;
			while (!clustersExhausted && channelEnumerator.MoveNext())
			{
				// Resets channelIndex to 0 for each stream while clusterIndex continues.
				ReadListenerChannelEntry(ref nextState, ref exitKind, ref leaveTarget, null, ref closure, ref channelMappings, ref clusterIndex,
					ref clustersExhausted, ref channelEnumerator, ref currentEntry, ref entryStreamIndex, ref entryChannelCount, ref streamIndex,
					ref channelCount, ref channelIndex, ref cluster, entity, samplingRate, audioClusterDataStore);
				// Maps one channel to one cluster per pass. Example: two streams of 8 channels and
				// 10 input clusters map the first stream's channels 0–7 to clusters 0–7 and the
				// second's channels 0–1 to clusters 8–9. clustersExhausted then ends both loops,
				// and channels 2–7 of the second stream stay unmapped. Stream order is the
				// dictionary's enumeration order.
				for (; channelIndex < channelCount && !clustersExhausted; channelIndex++)
				{
					GetListenerAudioCluster(ref nextState, ref exitKind, ref leaveTarget, null, ref closure, ref channelMappings, ref clusterIndex,
						ref clustersExhausted, ref channelEnumerator, ref currentEntry, ref entryStreamIndex, ref entryChannelCount, ref streamIndex,
						ref channelCount, ref channelIndex, ref cluster, entity, samplingRate, audioClusterDataStore);
					// A missing cluster skips the channel without advancing clusterIndex, so the
					// next channel asks for the same index again. While the store keeps returning
					// null for that index, no further mapping is added and the loops run on until
					// the streams are used up.
					if (cluster is null)
						continue;
					AddListenerChannelMapping(ref nextState, ref exitKind, ref leaveTarget, null, ref closure, ref channelMappings, ref clusterIndex,
						ref clustersExhausted, ref channelEnumerator, ref currentEntry, ref entryStreamIndex, ref entryChannelCount, ref streamIndex,
						ref channelCount, ref channelIndex, ref cluster, entity, samplingRate, audioClusterDataStore);
				}
			}
		}
		finally
		{
			// Runs even if the store call or a mapping throws, so the enumerator is disposed
			// whenever the try block was entered.
			DisposeListenerChannelEnumerator(ref nextState, ref exitKind, ref leaveTarget, null, ref closure, ref channelMappings, ref clusterIndex,
				ref clustersExhausted, ref channelEnumerator, ref currentEntry, ref entryStreamIndex, ref entryChannelCount, ref streamIndex,
				ref channelCount, ref channelIndex, ref cluster, entity, samplingRate, audioClusterDataStore);
		}
		// Called after the loop, so the listener configuration receives the complete mapping list.
		return CreateListenerConfiguration(ref nextState, ref exitKind, ref leaveTarget, null, ref closure, ref channelMappings, ref clusterIndex,
			ref clustersExhausted, ref channelEnumerator, ref currentEntry, ref entryStreamIndex, ref entryChannelCount, ref streamIndex,
			ref channelCount, ref channelIndex, ref cluster, entity, samplingRate, audioClusterDataStore);
	}

	/// <summary>
	/// Output streams get the format matching the sampling rate; with dynamic output mapping the
	/// channels of the audio streams on AVB interface 0 are mapped to the output clusters, one
	/// cluster a channel, in order, until the clusters run out.
	/// </summary>
	private static TalkerConfiguration GetResetTalkerConfiguration(IAvdeccEntity entity, uint samplingRate,
		IAudioClusterDataStore audioClusterDataStore)
	{
		int nextState = 0, exitKind = 0, leaveTarget = 0;
		TalkerClosure closure = null;
		Dictionary<ushort, uint> channelCounts = null;
		List<ChannelMapping> channelMappings = null;
		ushort clusterIndex = 0, entryStreamIndex = 0, streamIndex = 0, channelIndex = 0;
		bool clustersExhausted = false;
		Dictionary<ushort, uint>.Enumerator channelEnumerator = default;
		KeyValuePair<ushort, uint> currentEntry = default;
		uint entryChannelCount = 0, channelCount = 0;
		AudioClusterDynamic cluster = null;
		// Runs before the branch. It builds the formats and the empty mapping list that
		// CreateTalkerConfiguration uses on both paths.
		PrepareTalkerStreams(ref nextState, ref exitKind, ref leaveTarget, null, ref closure, ref channelCounts, ref channelMappings,
			ref clusterIndex, ref clustersExhausted, ref channelEnumerator, ref currentEntry, ref entryStreamIndex, ref entryChannelCount,
			ref streamIndex, ref channelCount, ref channelIndex, ref cluster, samplingRate, entity, audioClusterDataStore);
		// State 10: dynamic output mapping is supported; otherwise (23) no mapping is made.
		if (nextState == 10)
		{
			// The enumerator is created only on this path, so only this path disposes it. Without
			// dynamic mapping the mapping list stays empty.
			StartTalkerChannelEnumeration(ref nextState, ref exitKind, ref leaveTarget, null, ref closure, ref channelCounts, ref channelMappings,
				ref clusterIndex, ref clustersExhausted, ref channelEnumerator, ref currentEntry, ref entryStreamIndex, ref entryChannelCount,
				ref streamIndex, ref channelCount, ref channelIndex, ref cluster, samplingRate, entity, audioClusterDataStore);
			try
			{
				// Same guard as the listener loop: with no output clusters nothing is mapped, and
				// MoveNext is not called once clusters are exhausted.
				clustersExhausted = clusterIndex >= entity.OutputAudioClusters.Count;
				while (!clustersExhausted && channelEnumerator.MoveNext())
				{
					ReadTalkerChannelEntry(ref nextState, ref exitKind, ref leaveTarget, null, ref closure, ref channelCounts, ref channelMappings,
						ref clusterIndex, ref clustersExhausted, ref channelEnumerator, ref currentEntry, ref entryStreamIndex, ref entryChannelCount,
						ref streamIndex, ref channelCount, ref channelIndex, ref cluster, samplingRate, entity, audioClusterDataStore);
					// Example: channel counts {0: 2, 1: 2} and 3 output clusters map stream 0
					// channels 0–1 to clusters 0–1 and stream 1 channel 0 to cluster 2. Then 3 >=
					// 3 ends both loops, and stream 1 channel 1 stays unmapped.
					for (; channelIndex < channelCount && !clustersExhausted; channelIndex++)
					{
						GetTalkerAudioCluster(ref nextState, ref exitKind, ref leaveTarget, null, ref closure, ref channelCounts, ref channelMappings,
							ref clusterIndex, ref clustersExhausted, ref channelEnumerator, ref currentEntry, ref entryStreamIndex, ref entryChannelCount,
							ref streamIndex, ref channelCount, ref channelIndex, ref cluster, samplingRate, entity, audioClusterDataStore);
						// As on the listener side, a null cluster does not advance clusterIndex,
						// so the next channel asks for the same index.
						if (cluster is null)
							continue;
						AddTalkerChannelMapping(ref nextState, ref exitKind, ref leaveTarget, null, ref closure, ref channelCounts, ref channelMappings,
							ref clusterIndex, ref clustersExhausted, ref channelEnumerator, ref currentEntry, ref entryStreamIndex, ref entryChannelCount,
							ref streamIndex, ref channelCount, ref channelIndex, ref cluster, samplingRate, entity, audioClusterDataStore);
					}
				}
			}
			finally
			{
				// Disposes the enumerator even if the store call or a mapping throws.
				DisposeTalkerChannelEnumerator(ref nextState, ref exitKind, ref leaveTarget, null, ref closure, ref channelCounts, ref channelMappings,
					ref clusterIndex, ref clustersExhausted, ref channelEnumerator, ref currentEntry, ref entryStreamIndex, ref entryChannelCount,
					ref streamIndex, ref channelCount, ref channelIndex, ref cluster, samplingRate, entity, audioClusterDataStore);
			}
		}
		// Reached on both paths. Without dynamic mapping, channelMappings is the empty list
		// created by PrepareTalkerStreams.
		return CreateTalkerConfiguration(ref nextState, ref exitKind, ref leaveTarget, null, ref closure, ref channelCounts, ref channelMappings,
			ref clusterIndex, ref clustersExhausted, ref channelEnumerator, ref currentEntry, ref entryStreamIndex, ref entryChannelCount,
			ref streamIndex, ref channelCount, ref channelIndex, ref cluster, samplingRate, entity, audioClusterDataStore);
	}
	#endregion

	/// <summary>
	/// Holds what the talker lambdas and CreateTalkerConfiguration read: the sampling rate used to
	/// pick formats, and the chosen format for each output stream.
	/// </summary>
	private sealed class TalkerClosure
	{
		/// <summary>
		/// Must be set before formats is built, because the format lambda reads it when
		/// ToDictionary runs.
		/// </summary>
		public uint samplingRate;
		/// <summary>
		/// Keyed by output stream index and covering every output stream. The channel counts are
		/// derived from it, and it becomes the talker's StreamFormats.
		/// </summary>
		public System.Collections.Generic.Dictionary<ushort, ulong> formats;
	}

	/// <summary>
	/// Holds the entity and sampling rate, which are set by PrepareListenerStreams and read by the
	/// listener query, the cluster lookups and CreateListenerConfiguration.
	/// </summary>
	private sealed class ListenerClosure
	{
		/// <summary>
		/// Its InputAudioClusters count decides when the listener loop stops, and its EntityId is
		/// used for cluster lookups and connections.
		/// </summary>
		public ControllerServiceModel.Datastore.Model.IAvdeccEntity entity;
		/// <summary>
		/// Used only when picking the disconnected stream formats in CreateListenerConfiguration.
		/// </summary>
		public uint samplingRate;
	}
    }
}
