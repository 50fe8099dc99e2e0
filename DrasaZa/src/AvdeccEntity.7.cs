/*
 * Holds the step functions of a resumable state machine that turns an la.avdecc ControlledEntity
 * into an AvdeccEntity and keeps it current. Each static step receives the machine's locals by
 * ref, does one small piece of work, and then writes either the number of the next step into state
 * or a leave code into exitKind. Steps of one routine share the same long parameter list, so
 * whichever step runs next sees the same variables. The routines are entity creation, the
 * clock-domain, stream-input, audio-unit and AVB-interface walks, the media-clock chain check and
 * configuration naming. Every enumerator walk follows the same order: MoveNext chooses between the
 * loop body and the exit step, and a null check on the enumerator decides whether disposal runs.
 * Small accessors read or write AvdeccEntity fields and set exitKind to 0.
 */
using System;
using System.Collections.Generic;
using NLog;

namespace DrasaZa
{
	public partial class AvdeccEntity : ControllerServiceModel.Datastore.Model.IAvdeccEntity, ControllerServiceModel.Datastore.Model.IDebugAvdeccEntity
	{
		/// <summary>
		/// Moves the entity-creation routine straight to step 109 and changes no other variable.
		/// The default (null) AvdeccEntity it returns carries no result; only the state change
		/// matters to the caller.
		/// </summary>
		private static AvdeccEntity CreateContinue(ref int state, ref int exitKind, ref int finallyState, System.Exception exception, ref AvdeccEntity.g scope, ref la.avdecc.controller.model.EntityNode entityNode, ref ushort configurationIndex, ref la.avdecc.controller.model.ConfigurationNode configurationNode, ref la.avdecc.controller.model.AudioUnitNode audioUnitNode, ref bool firstFlag, ref bool secondFlag, ref bool thirdFlag, ref System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.AudioClusterStatic> inputClusters, ref System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.AudioClusterStatic> outputClusters, ref AvdeccEntity.h inputScope, ref la.avdecc.controller.model.StreamPortNode inputStreamPort, ref ushort streamIndex, ref AvdeccEntity.j outputScope, ref la.avdecc.controller.model.StreamPortNode outputStreamPort, ref AvdeccEntity.k mappingScope, ref AvdeccEntity.l outputPortScope, ref la.avdecc.controller.model.StreamPortNode outputPortNode, ref AvdeccEntity.n mappingsScope, ref System.Collections.Generic.IEnumerable<la.avdecc.entity.model.AudioMapping> audioMappings, ref string firstText, ref string secondText, ref string thirdText, ref object boxedValue, ref string message, ref la.avdecc.entity.model.MilanInfo milanInfo, ref bool? firstOptionalFlag, ref bool? secondOptionalFlag, ref ControllerServiceModel.Datastore.Model.IDeviceSystemId deviceSystemId, ref AvdeccEntity avdeccEntity, ref System.Runtime.CompilerServices.DefaultInterpolatedStringHandler interpolatedText, ref CompatibilityChangedEvents.CompatibilityChangedEventsEnumerator compatibilityEvents, ref la.avdecc.controller.ControlledEntity.CompatibilityChangedEvent compatibilityEvent, ref InterfaceInformationMap.InterfaceInformationMapEnumerator interfacesEnumerator, ref System.Collections.Generic.KeyValuePair<ushort, la.avdecc.entity.Entity.InterfaceInformation> interfaceEntry, ref la.avdecc.entity.Entity.InterfaceInformation interfaceInformation, ref ushort interfaceIndex, la.avdecc.controller.ControlledEntity controlledEntity, ulong systemUniqueId, ControllerServiceModel.IFeatureFlagsService featureFlagsService)
		{
			state = 109;
			return default;
		}

		/// <summary>
		/// Advances the audio-unit enumerator. When MoveNext yields another (index, node) pair,
		/// control goes to step 160 to handle it. When the map has no entries left, control goes to
		/// step 162, so an exhausted or empty map never reaches the body step.
		/// </summary>
		private static void AudioUnitsMoveNext(ref int state, ref int exitKind, ref int finallyState, System.Exception exception, ref AudioUnitNodeMap.AudioUnitNodeMapEnumerator enumerator, ref System.Collections.Generic.KeyValuePair<ushort, la.avdecc.controller.model.AudioUnitNode> entry, ref ushort entryIndex, ref la.avdecc.controller.model.AudioUnitNode entryNode, ref ushort audioUnitIndex, ref la.avdecc.controller.model.AudioUnitNode audioUnitNode, la.avdecc.controller.model.ConfigurationNode configurationNode, AvdeccEntity entity)
		{
			state = enumerator.MoveNext() ? 160 : 162;
		}

		/// <summary>
		/// Handles the clock domain held in domainScope. It reads that domain node's media clock
		/// chain, publishes the chain through the shared mediaClockChain local, and passes the
		/// domain index, the chain and controlledEntity to UpdateMediaClockReference. It then
		/// advances the clock-domain enumerator to step 224 for the next domain, or to step 239
		/// when none remain.
		/// </summary>
		private static void ClockDomainUpdateMediaClockReference(ref int state, ref int exitKind, ref int finallyState, System.Exception exception, ref ClockDomainNodeMap.ClockDomainNodeMapEnumerator enumerator, ref AvdeccEntity.o domainScope, ref System.Collections.Generic.KeyValuePair<ushort, la.avdecc.controller.model.ClockDomainNode> entry, ref ushort entryIndex, ref la.avdecc.controller.model.ClockDomainNode entryNode, ref ControllerServiceModel.Datastore.Model.ClockDomain clockDomain, ref System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.IClockSource> clockSources, ref DescriptorVector.DescriptorVectorEnumerator sourceIndices, ref ushort sourceIndex, ref ControllerServiceModel.Datastore.Model.IClockSource clockSource, ref ControllerServiceModel.Datastore.Model.IClockSource selectedClockSource, ref object boxedValue, ref ControllerServiceModel.Datastore.Model.InternalClockSource internalClockSource, ref int sourceCount, ref System.Span<ControllerServiceModel.Datastore.Model.IClockSource> sourceSpan, ref MediaClockChainDeque mediaClockChain, la.avdecc.controller.model.ConfigurationNode configurationNode, AvdeccEntity entity, la.avdecc.controller.ControlledEntity controlledEntity)
		{
			MediaClockChainDeque chain = domainScope.clockDomainNode.mediaClockChain;
			// Writing the chain back through the ref local lets later steps of this walk, and the
			// media-clock checks that take a MediaClockChainDeque, work on the same chain that was
			// just read.
			mediaClockChain = chain;
			entity.UpdateMediaClockReference(domainScope.index, mediaClockChain, controlledEntity);
			// The update runs before MoveNext, so the domain already in domainScope is fully
			// processed before the enumerator moves past it.
			state = enumerator.MoveNext() ? 224 : 239;
		}

		/// <summary>
		/// Continue point of the stream-input walk. It always jumps to step 198 and leaves the
		/// enumerator, entry and node locals exactly as they were.
		/// </summary>
		private static void StreamInputsContinue(ref int state, ref int exitKind, ref int finallyState, System.Exception exception, ref StreamInputNodeMap.StreamInputNodeMapEnumerator enumerator, ref System.Collections.Generic.KeyValuePair<ushort, la.avdecc.controller.model.StreamInputNode> entry, ref ushort streamIndex, ref la.avdecc.controller.model.StreamInputNode streamNode, la.avdecc.controller.model.ConfigurationNode configurationNode, AvdeccEntity entity, la.avdecc.controller.ControlledEntity controlledEntity)
		{
			state = 198;
		}

		/// <summary>
		/// Detects whether a Milan device reports a system unique id. It compares the raw
		/// getValue() numbers of the library's uninitialized UniqueIdentifier and
		/// dynamicState.systemUniqueID rather than the wrapper objects. Equal values, meaning no id
		/// has been set, go to step 136; any other value goes to step 135. No IDeviceSystemId is
		/// built here, so the return is the default null.
		/// </summary>
		private static ControllerServiceModel.Datastore.Model.IDeviceSystemId CheckMilanSystemUniqueId(ref int state, ref int exitKind, ref int finallyState, ref string message, la.avdecc.entity.model.MilanDynamicState dynamicState)
		{
			state = la.avdecc.UniqueIdentifier.getUninitializedUniqueIdentifier().getValue() == dynamicState.systemUniqueID.getValue() ? 136 : 135;
			return default;
		}

		/// <summary>
		/// Chooses whether the stream-input enumerator needs disposal: non-null goes to step 201,
		/// null goes to step 202. The cast to object makes this a plain reference test that no
		/// overloaded == operator can change.
		/// </summary>
		private static void StreamInputsDisposeCheck(ref int state, ref int exitKind, ref int finallyState, System.Exception exception, ref StreamInputNodeMap.StreamInputNodeMapEnumerator enumerator, ref System.Collections.Generic.KeyValuePair<ushort, la.avdecc.controller.model.StreamInputNode> entry, ref ushort streamIndex, ref la.avdecc.controller.model.StreamInputNode streamNode, la.avdecc.controller.model.ConfigurationNode configurationNode, AvdeccEntity entity, la.avdecc.controller.ControlledEntity controlledEntity)
		{
			state = (object)enumerator != null ? 201 : 202;
		}

		/// <summary>
		/// Fills output streams and then configurations into avdeccEntity from scope.entity,
		/// passing featureFlagsService on to the stream update. It then branches on Milan
		/// conformance: a Milan value equal to default(MilanConformance) goes to step 126, and any
		/// other value goes to step 115. This check runs after both updates, so whatever they
		/// change is taken into account.
		/// </summary>
		private static AvdeccEntity CreateUpdateOutputsAndConfigurations(ref int state, ref int exitKind, ref int finallyState, System.Exception exception, ref AvdeccEntity.g scope, ref la.avdecc.controller.model.EntityNode entityNode, ref ushort configurationIndex, ref la.avdecc.controller.model.ConfigurationNode configurationNode, ref la.avdecc.controller.model.AudioUnitNode audioUnitNode, ref bool firstFlag, ref bool secondFlag, ref bool thirdFlag, ref System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.AudioClusterStatic> inputClusters, ref System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.AudioClusterStatic> outputClusters, ref AvdeccEntity.h inputScope, ref la.avdecc.controller.model.StreamPortNode inputStreamPort, ref ushort streamIndex, ref AvdeccEntity.j outputScope, ref la.avdecc.controller.model.StreamPortNode outputStreamPort, ref AvdeccEntity.k mappingScope, ref AvdeccEntity.l outputPortScope, ref la.avdecc.controller.model.StreamPortNode outputPortNode, ref AvdeccEntity.n mappingsScope, ref System.Collections.Generic.IEnumerable<la.avdecc.entity.model.AudioMapping> audioMappings, ref string firstText, ref string secondText, ref string thirdText, ref object boxedValue, ref string message, ref la.avdecc.entity.model.MilanInfo milanInfo, ref bool? firstOptionalFlag, ref bool? secondOptionalFlag, ref ControllerServiceModel.Datastore.Model.IDeviceSystemId deviceSystemId, ref AvdeccEntity avdeccEntity, ref System.Runtime.CompilerServices.DefaultInterpolatedStringHandler interpolatedText, ref CompatibilityChangedEvents.CompatibilityChangedEventsEnumerator compatibilityEvents, ref la.avdecc.controller.ControlledEntity.CompatibilityChangedEvent compatibilityEvent, ref InterfaceInformationMap.InterfaceInformationMapEnumerator interfacesEnumerator, ref System.Collections.Generic.KeyValuePair<ushort, la.avdecc.entity.Entity.InterfaceInformation> interfaceEntry, ref la.avdecc.entity.Entity.InterfaceInformation interfaceInformation, ref ushort interfaceIndex, la.avdecc.controller.ControlledEntity controlledEntity, ulong systemUniqueId, ControllerServiceModel.IFeatureFlagsService featureFlagsService)
		{
			// Output streams are read from configurationNode, the configuration chosen earlier in
			// this routine, not from every configuration of the device.
			UpdateOutputStreams(configurationNode, avdeccEntity, scope.entity, featureFlagsService);
			UpdateConfigurations(scope.entity, avdeccEntity);
			state = avdeccEntity.Milan == default(ControllerServiceModel.Datastore.Model.MilanConformance) ? 126 : 115;
			return default;
		}

		/// <summary>
		/// Branches on secondOptionalFlag. GetValueOrDefault treats null the same as false, so null
		/// and false both go to step 84 and only true goes to step 85.
		/// </summary>
		private static bool MediaClockCheckFlag(ref int state, ref int exitKind, ref int finallyState, ref AvdeccEntity.d scope, ref ControllerServiceModel.Datastore.Model.ClockDomain clockDomain, ref ulong firstEntityId, ref la.avdecc.controller.model.MediaClockChainNode firstNode, ref ulong secondEntityId, ref la.avdecc.controller.model.MediaClockChainNode previousNode, ref ushort? streamIndex, ref la.avdecc.entity.model.StreamDynamicInfo dynamicInfo, ref la.avdecc.entity.model.ProbingStatus? firstProbingStatus, ref la.avdecc.entity.model.ProbingStatus? secondProbingStatus, ref bool? firstOptionalFlag, ref bool? secondOptionalFlag, ref System.Runtime.CompilerServices.DefaultInterpolatedStringHandler interpolatedText, ref object boxedValue, ushort clockDomainIndex, AvdeccEntity entity, MediaClockChainDeque mediaClockChain, la.avdecc.controller.ControlledEntity controlledEntity)
		{
			state = secondOptionalFlag.GetValueOrDefault() ? 85 : 84;
			return default;
		}

		/// <summary>
		/// Leaves the stream-input walk with leave code 0 and does not touch state.
		/// </summary>
		private static void StreamInputsLeave(ref int state, ref int exitKind, ref int finallyState, System.Exception exception, ref StreamInputNodeMap.StreamInputNodeMapEnumerator enumerator, ref System.Collections.Generic.KeyValuePair<ushort, la.avdecc.controller.model.StreamInputNode> entry, ref ushort streamIndex, ref la.avdecc.controller.model.StreamInputNode streamNode, la.avdecc.controller.model.ConfigurationNode configurationNode, AvdeccEntity entity, la.avdecc.controller.ControlledEntity controlledEntity)
		{
			exitKind = 0;
		}

		/// <summary>
		/// Returns the current value of entity.kb and sets leave code 0. The same string reference
		/// comes back; the field is not changed.
		/// </summary>
		private static string GetKb(ref int state, ref int exitKind, ref int finallyState, AvdeccEntity entity)
		{
			string value = entity.kb;
			exitKind = 0;
			return value;
		}

		/// <summary>
		/// Stores value into entity.km and sets leave code 0; no other field is touched.
		/// </summary>
		private static void SetKm(ref int state, ref int exitKind, ref int finallyState, AvdeccEntity entity, bool value)
		{
			entity.km = value;
			exitKind = 0;
		}

		/// <summary>
		/// Turns the device's fixed-length name into a managed string with ToString, keeps it in
		/// objectName for a later naming step, and moves to step 186. The false return carries no
		/// meaning; the decision is made later by ConfigurationNameApply or
		/// ConfigurationNameRejected.
		/// </summary>
		private static bool ConfigurationNameFromFixedString(ref int state, ref int exitKind, ref int finallyState, ref ControllerServiceModel.Datastore.Model.IConfiguration configuration, ref la.avdecc.controller.model.ConfigurationNode configurationNode, ref string name, ref la.avdecc.entity.model.LocalizedStringReference localizedDescription, ref string objectName, ref la.avdecc.entity.model.AvdeccFixedString fixedName, ref System.Runtime.CompilerServices.DefaultInterpolatedStringHandler interpolatedText, ref object boxedValue, AvdeccEntity entity, ushort configurationIndex, la.avdecc.controller.ControlledEntity controlledEntity, string locale)
		{
			objectName = fixedName.ToString();
			state = 186;
			return default;
		}

		/// <summary>
		/// Looks at the node just before the last one in the media clock chain. The index size() -
		/// 2 assumes the chain holds at least two nodes; for example, with a size of 3 it reads
		/// item 1. If that node is a StreamInput, control goes to step 74; otherwise it goes to
		/// step 85, the same step that MediaClockCheckFlag reaches on true.
		/// </summary>
		private static bool MediaClockCheckPreviousNode(ref int state, ref int exitKind, ref int finallyState, ref AvdeccEntity.d scope, ref ControllerServiceModel.Datastore.Model.ClockDomain clockDomain, ref ulong firstEntityId, ref la.avdecc.controller.model.MediaClockChainNode firstNode, ref ulong secondEntityId, ref la.avdecc.controller.model.MediaClockChainNode previousNode, ref ushort? streamIndex, ref la.avdecc.entity.model.StreamDynamicInfo dynamicInfo, ref la.avdecc.entity.model.ProbingStatus? firstProbingStatus, ref la.avdecc.entity.model.ProbingStatus? secondProbingStatus, ref bool? firstOptionalFlag, ref bool? secondOptionalFlag, ref System.Runtime.CompilerServices.DefaultInterpolatedStringHandler interpolatedText, ref object boxedValue, ushort clockDomainIndex, AvdeccEntity entity, MediaClockChainDeque mediaClockChain, la.avdecc.controller.ControlledEntity controlledEntity)
		{
			previousNode = mediaClockChain.getitem((int)mediaClockChain.size() - 2);
			state = previousNode.type == la.avdecc.controller.model.MediaClockChainNode.Type.StreamInput ? 74 : 85;
			return default;
		}

		/// <summary>
		/// Leaves the clock-domain walk with leave code 1, a code distinct from the 0 and 3 used by
		/// the other walks here.
		/// </summary>
		private static void ClockDomainsLeave(ref int state, ref int exitKind, ref int finallyState, System.Exception exception, ref ClockDomainNodeMap.ClockDomainNodeMapEnumerator enumerator, ref AvdeccEntity.o domainScope, ref System.Collections.Generic.KeyValuePair<ushort, la.avdecc.controller.model.ClockDomainNode> entry, ref ushort entryIndex, ref la.avdecc.controller.model.ClockDomainNode entryNode, ref ControllerServiceModel.Datastore.Model.ClockDomain clockDomain, ref System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.IClockSource> clockSources, ref DescriptorVector.DescriptorVectorEnumerator sourceIndices, ref ushort sourceIndex, ref ControllerServiceModel.Datastore.Model.IClockSource clockSource, ref ControllerServiceModel.Datastore.Model.IClockSource selectedClockSource, ref object boxedValue, ref ControllerServiceModel.Datastore.Model.InternalClockSource internalClockSource, ref int sourceCount, ref System.Span<ControllerServiceModel.Datastore.Model.IClockSource> sourceSpan, ref MediaClockChainDeque mediaClockChain, la.avdecc.controller.model.ConfigurationNode configurationNode, AvdeccEntity entity, la.avdecc.controller.ControlledEntity controlledEntity)
		{
			exitKind = 1;
		}

		/// <summary>
		/// Ends configuration naming without assigning anything, so configuration.Name keeps its
		/// previous value. It returns false and sets leave code 0.
		/// </summary>
		private static bool ConfigurationNameRejected(ref int state, ref int exitKind, ref int finallyState, ref ControllerServiceModel.Datastore.Model.IConfiguration configuration, ref la.avdecc.controller.model.ConfigurationNode configurationNode, ref string name, ref la.avdecc.entity.model.LocalizedStringReference localizedDescription, ref string objectName, ref la.avdecc.entity.model.AvdeccFixedString fixedName, ref System.Runtime.CompilerServices.DefaultInterpolatedStringHandler interpolatedText, ref object boxedValue, AvdeccEntity entity, ushort configurationIndex, la.avdecc.controller.ControlledEntity controlledEntity, string locale)
		{
			exitKind = 0;
			return false;
		}

		/// <summary>
		/// Assigns objectName, for example the text produced by ConfigurationNameFromFixedString,
		/// to the configuration's Name, returns true and sets leave code 0. Because configuration
		/// is passed by ref, the assignment reaches the object the caller holds.
		/// </summary>
		private static bool ConfigurationNameApply(ref int state, ref int exitKind, ref int finallyState, ref ControllerServiceModel.Datastore.Model.IConfiguration configuration, ref la.avdecc.controller.model.ConfigurationNode configurationNode, ref string name, ref la.avdecc.entity.model.LocalizedStringReference localizedDescription, ref string objectName, ref la.avdecc.entity.model.AvdeccFixedString fixedName, ref System.Runtime.CompilerServices.DefaultInterpolatedStringHandler interpolatedText, ref object boxedValue, AvdeccEntity entity, ushort configurationIndex, la.avdecc.controller.ControlledEntity controlledEntity, string locale)
		{
			configuration.Name = objectName;
			exitKind = 0;
			return true;
		}

		/// <summary>
		/// Stores value into entity.kl and sets leave code 0.
		/// </summary>
		private static void SetKl(ref int state, ref int exitKind, ref int finallyState, AvdeccEntity entity, bool value)
		{
			entity.kl = value;
			exitKind = 0;
		}

		/// <summary>
		/// Stores value into entity.kf and sets leave code 0. A null value is written as it is.
		/// </summary>
		private static void SetKf(ref int state, ref int exitKind, ref int finallyState, AvdeccEntity entity, string value)
		{
			entity.kf = value;
			exitKind = 0;
		}

		/// <summary>
		/// Leaves the output-stream walk with leave code 3; state and the walk's locals are left
		/// unchanged.
		/// </summary>
		private static void OutputStreamsLeave(ref int state, ref int exitKind, ref int finallyState, System.Exception exception, ref StreamOutputNodeMap.StreamOutputNodeMapEnumerator enumerator, ref System.Collections.Generic.KeyValuePair<ushort, la.avdecc.controller.model.StreamOutputNode> entry, ref ushort streamIndex, ref la.avdecc.controller.model.StreamOutputNode streamNode, ref bool? firstOptionalFlag, ref bool? secondOptionalFlag, la.avdecc.controller.model.ConfigurationNode configurationNode, AvdeccEntity entity, la.avdecc.controller.ControlledEntity controlledEntity, ControllerServiceModel.IFeatureFlagsService featureFlagsService)
		{
			exitKind = 3;
		}

		/// <summary>
		/// Returns the list held in entity.kj and sets leave code 0. A List is a reference type, so
		/// the caller gets the same instance, and anything it adds or removes shows up in the
		/// entity.
		/// </summary>
		private static System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.AudioClusterStatic> GetAudioClusterList(ref int state, ref int exitKind, ref int finallyState, AvdeccEntity entity)
		{
			System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.AudioClusterStatic> value = entity.kj;
			exitKind = 0;
			return value;
		}

		/// <summary>
		/// Fetches the output stream port node for the current configurationIndex and the value
		/// outputPortScope.i from scope.entity, and keeps it in outputPortNode. A port with at
		/// least one audio mapping goes to step 99 to process the mappings. A port with zero
		/// mappings goes to step 101 and skips that work.
		/// </summary>
		private static AvdeccEntity CreateLoadOutputStreamPort(ref int state, ref int exitKind, ref int finallyState, System.Exception exception, ref AvdeccEntity.g scope, ref la.avdecc.controller.model.EntityNode entityNode, ref ushort configurationIndex, ref la.avdecc.controller.model.ConfigurationNode configurationNode, ref la.avdecc.controller.model.AudioUnitNode audioUnitNode, ref bool firstFlag, ref bool secondFlag, ref bool thirdFlag, ref System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.AudioClusterStatic> inputClusters, ref System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.AudioClusterStatic> outputClusters, ref AvdeccEntity.h inputScope, ref la.avdecc.controller.model.StreamPortNode inputStreamPort, ref ushort streamIndex, ref AvdeccEntity.j outputScope, ref la.avdecc.controller.model.StreamPortNode outputStreamPort, ref AvdeccEntity.k mappingScope, ref AvdeccEntity.l outputPortScope, ref la.avdecc.controller.model.StreamPortNode outputPortNode, ref AvdeccEntity.n mappingsScope, ref System.Collections.Generic.IEnumerable<la.avdecc.entity.model.AudioMapping> audioMappings, ref string firstText, ref string secondText, ref string thirdText, ref object boxedValue, ref string message, ref la.avdecc.entity.model.MilanInfo milanInfo, ref bool? firstOptionalFlag, ref bool? secondOptionalFlag, ref ControllerServiceModel.Datastore.Model.IDeviceSystemId deviceSystemId, ref AvdeccEntity avdeccEntity, ref System.Runtime.CompilerServices.DefaultInterpolatedStringHandler interpolatedText, ref CompatibilityChangedEvents.CompatibilityChangedEventsEnumerator compatibilityEvents, ref la.avdecc.controller.ControlledEntity.CompatibilityChangedEvent compatibilityEvent, ref InterfaceInformationMap.InterfaceInformationMapEnumerator interfacesEnumerator, ref System.Collections.Generic.KeyValuePair<ushort, la.avdecc.entity.Entity.InterfaceInformation> interfaceEntry, ref la.avdecc.entity.Entity.InterfaceInformation interfaceInformation, ref ushort interfaceIndex, la.avdecc.controller.ControlledEntity controlledEntity, ulong systemUniqueId, ControllerServiceModel.IFeatureFlagsService featureFlagsService)
		{
			outputPortNode = scope.entity.getStreamPortOutputNode(configurationIndex, outputPortScope.i);
			state = outputPortNode.audioMaps.Count > 0 ? 99 : 101;
			return default;
		}

		/// <summary>
		/// Leaves the AVB-interface walk with leave code 0.
		/// </summary>
		private static void AvbInterfacesLeave(ref int state, ref int exitKind, ref int finallyState, System.Exception exception, ref AvbInterfaceNodeMap.AvbInterfaceNodeMapEnumerator enumerator, ref System.Collections.Generic.KeyValuePair<ushort, la.avdecc.controller.model.AvbInterfaceNode> entry, ref ushort entryIndex, ref la.avdecc.controller.model.AvbInterfaceNode entryNode, ref ushort interfaceIndex, ref la.avdecc.controller.model.AvbInterfaceNode interfaceNode, la.avdecc.controller.model.ConfigurationNode configurationNode, AvdeccEntity entity)
		{
			exitKind = 0;
		}

		/// <summary>
		/// Chooses whether the AVB-interface enumerator needs disposal: non-null goes to step 219,
		/// null goes to step 220. The object cast keeps this a pure reference null test.
		/// </summary>
		private static void AvbInterfacesDisposeCheck(ref int state, ref int exitKind, ref int finallyState, System.Exception exception, ref AvbInterfaceNodeMap.AvbInterfaceNodeMapEnumerator enumerator, ref System.Collections.Generic.KeyValuePair<ushort, la.avdecc.controller.model.AvbInterfaceNode> entry, ref ushort entryIndex, ref la.avdecc.controller.model.AvbInterfaceNode entryNode, ref ushort interfaceIndex, ref la.avdecc.controller.model.AvbInterfaceNode interfaceNode, la.avdecc.controller.model.ConfigurationNode configurationNode, AvdeccEntity entity)
		{
			state = (object)enumerator != null ? 219 : 220;
		}

		/// <summary>
		/// Rewrites the AVB interface stored under index 0 with the result of
		/// AvbInterface.DigifaceIssue, so an entry at index 0 must already exist, as
		/// AvbInterfacesStoreCurrent creates one per interface index. It then fills audio units
		/// from configurationNode and opens an enumerator over the interface information of
		/// scope.entity.getEntity(). Step 119 begins that walk.
		/// </summary>
		private static AvdeccEntity CreateUpdateAudioUnits(ref int state, ref int exitKind, ref int finallyState, System.Exception exception, ref AvdeccEntity.g scope, ref la.avdecc.controller.model.EntityNode entityNode, ref ushort configurationIndex, ref la.avdecc.controller.model.ConfigurationNode configurationNode, ref la.avdecc.controller.model.AudioUnitNode audioUnitNode, ref bool firstFlag, ref bool secondFlag, ref bool thirdFlag, ref System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.AudioClusterStatic> inputClusters, ref System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.AudioClusterStatic> outputClusters, ref AvdeccEntity.h inputScope, ref la.avdecc.controller.model.StreamPortNode inputStreamPort, ref ushort streamIndex, ref AvdeccEntity.j outputScope, ref la.avdecc.controller.model.StreamPortNode outputStreamPort, ref AvdeccEntity.k mappingScope, ref AvdeccEntity.l outputPortScope, ref la.avdecc.controller.model.StreamPortNode outputPortNode, ref AvdeccEntity.n mappingsScope, ref System.Collections.Generic.IEnumerable<la.avdecc.entity.model.AudioMapping> audioMappings, ref string firstText, ref string secondText, ref string thirdText, ref object boxedValue, ref string message, ref la.avdecc.entity.model.MilanInfo milanInfo, ref bool? firstOptionalFlag, ref bool? secondOptionalFlag, ref ControllerServiceModel.Datastore.Model.IDeviceSystemId deviceSystemId, ref AvdeccEntity avdeccEntity, ref System.Runtime.CompilerServices.DefaultInterpolatedStringHandler interpolatedText, ref CompatibilityChangedEvents.CompatibilityChangedEventsEnumerator compatibilityEvents, ref la.avdecc.controller.ControlledEntity.CompatibilityChangedEvent compatibilityEvent, ref InterfaceInformationMap.InterfaceInformationMapEnumerator interfacesEnumerator, ref System.Collections.Generic.KeyValuePair<ushort, la.avdecc.entity.Entity.InterfaceInformation> interfaceEntry, ref la.avdecc.entity.Entity.InterfaceInformation interfaceInformation, ref ushort interfaceIndex, la.avdecc.controller.ControlledEntity controlledEntity, ulong systemUniqueId, ControllerServiceModel.IFeatureFlagsService featureFlagsService)
		{
			// This runs before UpdateAudioUnits and before the interface-information walk, so both
			// of those see the rewritten interface 0.
			avdeccEntity.AvbInterfaces[0] = AvbInterface.DigifaceIssue(avdeccEntity.AvbInterfaces[0]);
			UpdateAudioUnits(configurationNode, avdeccEntity);
			// The enumerator is kept in the shared ref local so that later steps can call MoveNext
			// and Current on it.
			interfacesEnumerator = scope.entity.getEntity().getInterfacesInformation().GetEnumerator();
			state = 119;
			return default;
		}

		/// <summary>
		/// Returns the current uniqueId and sets leave code 0. The counter and controlledEntity
		/// parameters are not read in this step.
		/// </summary>
		private static ulong GetUniqueIdResult(ref int state, ref int exitKind, ref int finallyState, ref ulong uniqueId, ref uint counter, la.avdecc.controller.ControlledEntity controlledEntity)
		{
			ulong value = uniqueId;
			exitKind = 0;
			return value;
		}

		/// <summary>
		/// Disposes the compatibility-changed events enumerator through IDisposable and leaves the
		/// creation routine with leave code 3. The default return carries no result.
		/// </summary>
		private static AvdeccEntity CreateDisposeCompatibilityEvents(ref int state, ref int exitKind, ref int finallyState, System.Exception exception, ref AvdeccEntity.g scope, ref la.avdecc.controller.model.EntityNode entityNode, ref ushort configurationIndex, ref la.avdecc.controller.model.ConfigurationNode configurationNode, ref la.avdecc.controller.model.AudioUnitNode audioUnitNode, ref bool firstFlag, ref bool secondFlag, ref bool thirdFlag, ref System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.AudioClusterStatic> inputClusters, ref System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.AudioClusterStatic> outputClusters, ref AvdeccEntity.h inputScope, ref la.avdecc.controller.model.StreamPortNode inputStreamPort, ref ushort streamIndex, ref AvdeccEntity.j outputScope, ref la.avdecc.controller.model.StreamPortNode outputStreamPort, ref AvdeccEntity.k mappingScope, ref AvdeccEntity.l outputPortScope, ref la.avdecc.controller.model.StreamPortNode outputPortNode, ref AvdeccEntity.n mappingsScope, ref System.Collections.Generic.IEnumerable<la.avdecc.entity.model.AudioMapping> audioMappings, ref string firstText, ref string secondText, ref string thirdText, ref object boxedValue, ref string message, ref la.avdecc.entity.model.MilanInfo milanInfo, ref bool? firstOptionalFlag, ref bool? secondOptionalFlag, ref ControllerServiceModel.Datastore.Model.IDeviceSystemId deviceSystemId, ref AvdeccEntity avdeccEntity, ref System.Runtime.CompilerServices.DefaultInterpolatedStringHandler interpolatedText, ref CompatibilityChangedEvents.CompatibilityChangedEventsEnumerator compatibilityEvents, ref la.avdecc.controller.ControlledEntity.CompatibilityChangedEvent compatibilityEvent, ref InterfaceInformationMap.InterfaceInformationMapEnumerator interfacesEnumerator, ref System.Collections.Generic.KeyValuePair<ushort, la.avdecc.entity.Entity.InterfaceInformation> interfaceEntry, ref la.avdecc.entity.Entity.InterfaceInformation interfaceInformation, ref ushort interfaceIndex, la.avdecc.controller.ControlledEntity controlledEntity, ulong systemUniqueId, ControllerServiceModel.IFeatureFlagsService featureFlagsService)
		{
			((System.IDisposable)compatibilityEvents).Dispose();
			exitKind = 3;
			return default;
		}

		/// <summary>
		/// Continue point of the audio-unit walk. It jumps to step 161 and changes no locals.
		/// </summary>
		private static void AudioUnitsContinue(ref int state, ref int exitKind, ref int finallyState, System.Exception exception, ref AudioUnitNodeMap.AudioUnitNodeMapEnumerator enumerator, ref System.Collections.Generic.KeyValuePair<ushort, la.avdecc.controller.model.AudioUnitNode> entry, ref ushort entryIndex, ref la.avdecc.controller.model.AudioUnitNode entryNode, ref ushort audioUnitIndex, ref la.avdecc.controller.model.AudioUnitNode audioUnitNode, la.avdecc.controller.model.ConfigurationNode configurationNode, AvdeccEntity entity)
		{
			state = 161;
		}

		/// <summary>
		/// Produces no clock source for this node: it returns null and sets leave code 0. The
		/// caller receives null rather than an IClockSource for this clock source node.
		/// </summary>
		private static ControllerServiceModel.Datastore.Model.IClockSource ClockSourceNone(ref int state, ref int exitKind, ref int finallyState, ref AvdeccEntity.q scope, ref string name, ref la.avdecc.entity.model.ClockSourceType sourceType, la.avdecc.controller.model.ClockSourceNode clockSourceNode, la.avdecc.controller.ControlledEntity controlledEntity, AvdeccEntity entity)
		{
			exitKind = 0;
			return null;
		}

		/// <summary>
		/// Branches on thirdFlag: true goes to step 104 and false goes to step 97. No other flag is
		/// looked at here.
		/// </summary>
		private static AvdeccEntity CreateCheckFlag(ref int state, ref int exitKind, ref int finallyState, System.Exception exception, ref AvdeccEntity.g scope, ref la.avdecc.controller.model.EntityNode entityNode, ref ushort configurationIndex, ref la.avdecc.controller.model.ConfigurationNode configurationNode, ref la.avdecc.controller.model.AudioUnitNode audioUnitNode, ref bool firstFlag, ref bool secondFlag, ref bool thirdFlag, ref System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.AudioClusterStatic> inputClusters, ref System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.AudioClusterStatic> outputClusters, ref AvdeccEntity.h inputScope, ref la.avdecc.controller.model.StreamPortNode inputStreamPort, ref ushort streamIndex, ref AvdeccEntity.j outputScope, ref la.avdecc.controller.model.StreamPortNode outputStreamPort, ref AvdeccEntity.k mappingScope, ref AvdeccEntity.l outputPortScope, ref la.avdecc.controller.model.StreamPortNode outputPortNode, ref AvdeccEntity.n mappingsScope, ref System.Collections.Generic.IEnumerable<la.avdecc.entity.model.AudioMapping> audioMappings, ref string firstText, ref string secondText, ref string thirdText, ref object boxedValue, ref string message, ref la.avdecc.entity.model.MilanInfo milanInfo, ref bool? firstOptionalFlag, ref bool? secondOptionalFlag, ref ControllerServiceModel.Datastore.Model.IDeviceSystemId deviceSystemId, ref AvdeccEntity avdeccEntity, ref System.Runtime.CompilerServices.DefaultInterpolatedStringHandler interpolatedText, ref CompatibilityChangedEvents.CompatibilityChangedEventsEnumerator compatibilityEvents, ref la.avdecc.controller.ControlledEntity.CompatibilityChangedEvent compatibilityEvent, ref InterfaceInformationMap.InterfaceInformationMapEnumerator interfacesEnumerator, ref System.Collections.Generic.KeyValuePair<ushort, la.avdecc.entity.Entity.InterfaceInformation> interfaceEntry, ref la.avdecc.entity.Entity.InterfaceInformation interfaceInformation, ref ushort interfaceIndex, la.avdecc.controller.ControlledEntity controlledEntity, ulong systemUniqueId, ControllerServiceModel.IFeatureFlagsService featureFlagsService)
		{
			state = thirdFlag ? 104 : 97;
			return default;
		}

		/// <summary>
		/// Chooses whether the audio-unit enumerator needs disposal: non-null goes to step 164,
		/// null goes to step 165.
		/// </summary>
		private static void AudioUnitsDisposeCheck(ref int state, ref int exitKind, ref int finallyState, System.Exception exception, ref AudioUnitNodeMap.AudioUnitNodeMapEnumerator enumerator, ref System.Collections.Generic.KeyValuePair<ushort, la.avdecc.controller.model.AudioUnitNode> entry, ref ushort entryIndex, ref la.avdecc.controller.model.AudioUnitNode entryNode, ref ushort audioUnitIndex, ref la.avdecc.controller.model.AudioUnitNode audioUnitNode, la.avdecc.controller.model.ConfigurationNode configurationNode, AvdeccEntity entity)
		{
			state = (object)enumerator != null ? 164 : 165;
		}

		/// <summary>
		/// Body of the AVB-interface walk. It runs on the enumerator's Current, so a preceding
		/// MoveNext must already have returned true. It splits the pair into index and node, wraps
		/// the node in a new AvbInterface, and stores it under its own descriptor index, so
		/// interface 1 lands in AvbInterfaces[1]. It then advances: another entry goes to step 215,
		/// and no more entries goes to step 217.
		/// </summary>
		private static void AvbInterfacesStoreCurrent(ref int state, ref int exitKind, ref int finallyState, System.Exception exception, ref AvbInterfaceNodeMap.AvbInterfaceNodeMapEnumerator enumerator, ref System.Collections.Generic.KeyValuePair<ushort, la.avdecc.controller.model.AvbInterfaceNode> entry, ref ushort entryIndex, ref la.avdecc.controller.model.AvbInterfaceNode entryNode, ref ushort interfaceIndex, ref la.avdecc.controller.model.AvbInterfaceNode interfaceNode, la.avdecc.controller.model.ConfigurationNode configurationNode, AvdeccEntity entity)
		{
			entry = enumerator.Current;
			entry.Deconstruct(out entryIndex, out entryNode);
			interfaceIndex = entryIndex;
			interfaceNode = entryNode;
			// Assigning through the indexer replaces whatever the same index held before, so each
			// index ends up with a single interface.
			entity.AvbInterfaces[interfaceIndex] = new AvbInterface(interfaceNode);
			state = enumerator.MoveNext() ? 215 : 217;
		}

		/// <summary>
		/// Leaves the creation routine with leave code 3, the same code used after disposing the
		/// compatibility events. The default return carries no result.
		/// </summary>
		private static AvdeccEntity CreateLeave(ref int state, ref int exitKind, ref int finallyState, System.Exception exception, ref AvdeccEntity.g scope, ref la.avdecc.controller.model.EntityNode entityNode, ref ushort configurationIndex, ref la.avdecc.controller.model.ConfigurationNode configurationNode, ref la.avdecc.controller.model.AudioUnitNode audioUnitNode, ref bool firstFlag, ref bool secondFlag, ref bool thirdFlag, ref System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.AudioClusterStatic> inputClusters, ref System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.AudioClusterStatic> outputClusters, ref AvdeccEntity.h inputScope, ref la.avdecc.controller.model.StreamPortNode inputStreamPort, ref ushort streamIndex, ref AvdeccEntity.j outputScope, ref la.avdecc.controller.model.StreamPortNode outputStreamPort, ref AvdeccEntity.k mappingScope, ref AvdeccEntity.l outputPortScope, ref la.avdecc.controller.model.StreamPortNode outputPortNode, ref AvdeccEntity.n mappingsScope, ref System.Collections.Generic.IEnumerable<la.avdecc.entity.model.AudioMapping> audioMappings, ref string firstText, ref string secondText, ref string thirdText, ref object boxedValue, ref string message, ref la.avdecc.entity.model.MilanInfo milanInfo, ref bool? firstOptionalFlag, ref bool? secondOptionalFlag, ref ControllerServiceModel.Datastore.Model.IDeviceSystemId deviceSystemId, ref AvdeccEntity avdeccEntity, ref System.Runtime.CompilerServices.DefaultInterpolatedStringHandler interpolatedText, ref CompatibilityChangedEvents.CompatibilityChangedEventsEnumerator compatibilityEvents, ref la.avdecc.controller.ControlledEntity.CompatibilityChangedEvent compatibilityEvent, ref InterfaceInformationMap.InterfaceInformationMapEnumerator interfacesEnumerator, ref System.Collections.Generic.KeyValuePair<ushort, la.avdecc.entity.Entity.InterfaceInformation> interfaceEntry, ref la.avdecc.entity.Entity.InterfaceInformation interfaceInformation, ref ushort interfaceIndex, la.avdecc.controller.ControlledEntity controlledEntity, ulong systemUniqueId, ControllerServiceModel.IFeatureFlagsService featureFlagsService)
		{
			exitKind = 3;
			return default;
		}

		/// <summary>
		/// Returns the current value of entity.lj and sets leave code 0; the field itself is not
		/// changed.
		/// </summary>
		private static string GetLj(ref int state, ref int exitKind, ref int finallyState, AvdeccEntity entity)
		{
			string value = entity.lj;
			exitKind = 0;
			return value;
		}
	}
}
