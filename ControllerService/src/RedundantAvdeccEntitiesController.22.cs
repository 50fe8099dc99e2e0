/*
 * Links the reference entity's entity, clock domain, audio cluster and stream indices on a
 * redundant controller entity to the matching indices on each member (duplicate) entity, through
 * NativeRedundantController. Member identifiers come from duplicate mappers keyed by the reference
 * entity and are resolved against the facade's entity list. Bulk methods walk every domain,
 * cluster, interface or stream, record failures in a flag and keep going; per-item methods handle
 * one stream, cluster or domain. Input stream pairing also classifies the reference connection and
 * links member talker outputs to member listeners. Composite methods chain steps with &&, so the
 * first false result skips the rest.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using ControllerServiceModel;
using ControllerServiceModel.Datastore.Model;
using NLog;
using IRedundantAvdeccEntitesController = ControllerServiceModel.IRedundantAvdeccEntitiesController;
using NativeRedundantController = ControllerService.AVDECC.RedundantController;
using ControllerService.Helper;

namespace ControllerService
{
	/// <summary>
	/// Connection patterns that FindConnectionType reads from the reference input stream's
	/// connection, by comparing its primary and alternate stream indices with the reference and
	/// member stream indices.
	/// </summary>
	enum RedundantConnectionType{
		/// <summary>
		/// Primary stream is the reference stream and the alternate is the member stream.
		/// </summary>
		SinglePrimary,
		/// <summary>
		/// Primary stream is the reference stream and the alternate is
		/// AvdeccIdentificationHelper.Invalid.
		/// </summary>
		MultiPrimary,
		/// <summary>
		/// Primary is AvdeccIdentificationHelper.Invalid while the alternate is already the member
		/// stream.
		/// </summary>
		PendingMultiPrimary
	}

	public partial class RedundantAvdeccEntitiesController : RedundantControllerOnlineStateManager, IRedundantAvdeccEntitesController, IRedundantControllerOnlineStateManager, ControllerServiceModel.Datastore.IAvdeccEntitiesDataStore, ControllerServiceModel.Datastore.IPendingOperationDataStore
    {
		/// <summary>
		/// Maps a reference audio cluster to its member clusters; the single-cluster and per-domain
		/// pairing methods read it.
		/// </summary>
		private AudioClusterDuplicatesMapping _audioClusterDuplicatesMapper = new AudioClusterDuplicatesMapping();
        /// <summary>
        /// Maps a reference stream or interface to its member streams; the stream pairing methods
        /// and TrySetConnection read it.
        /// </summary>
        private StreamDuplicatesMapping _streamDuplicatesMapper = new StreamDuplicatesMapping();
        private IAvdeccEntitiesController _avdeccEntitiesController;

        /// <summary>
        /// entityId goes to the base state manager, and each controller instance gets its own
        /// duplicate mappers.
        /// </summary>
        public RedundantAvdeccEntitiesController(string entityId): base(entityId)
		{
			_avdeccEntitiesController = new AvdeccEntitiesController();
			_audioClusterDuplicatesMapper = new AudioClusterDuplicatesMapping();
            _streamDuplicatesMapper = new StreamDuplicatesMapping();
		}

        /// <summary>
        /// Selects the reference's active clock domain, moves the redundant entity onto its
        /// associated domain, then links that domain to each member's active domain. The two throws
        /// at the top leave the method without a bool result, so callers chaining with &amp;&amp;
        /// get an exception instead of false.
        /// </summary>
        protected virtual bool UpdateClockDomainRedundant()
        {
            ulong referenceEntityId = ReferenceEntity.EntityId;
            if (!ReferenceEntity.ClockDomains.Any())
            {
                throw new Exception($"Error while updating redundant clock domains. The reference entity 0x{referenceEntityId:X16} has no clock domains.");
            }

            // set master clock domain. This is the clock domains that hold the active clock
            var masterDomain = ReferenceEntity.ClockDomains.First(t => t.ClockSourceIndex == ReferenceEntity.ActiveClockSource.Index);
            // masterDomain comes from First on the active clock source, so it throws when no
            // domain uses that source, before anything is written to the redundant entity.
            ushort domainIndex = masterDomain.Index;


            var entity = this.RedundantEntity;
            // Starts at 0xFF and is set to 0 on any member failure; the method returns true only
            // if no member call threw.
            uint successful = 0xFF;

            // This feature write comes before the RedundantAssociatedIndex check, so it stays on
            // the redundant entity even when that check throws.
            entity.SetFeatureValue(FeatureValues.SELECTABLE_CLOCK_DOMAINS, (uint) 0x00000001);
            if (ReferenceEntity.RedundantAssociatedIndex == null)
            {
                throw new Exception($"Error while updating redundant clockdomain. The reference entity 0x{referenceEntityId:X16} hasnt a valid RedundantAssociatedIndex.");
            }
            // The redundant entity's active domain is the reference's RedundantAssociatedIndex,
            // and it inherits the master domain's clock source.
            entity.ActiveClockDomainIndex = (ushort) ReferenceEntity.RedundantAssociatedIndex;
            entity.SetClockDomainClockSourceIndex(entity.ActiveClockDomainIndex, masterDomain.ClockSourceIndex);

            //set member nodes
            var uniqueIdentifiers = _entityDuplicatesMapper.GetUniqueIdentifiers(ReferenceEntityId);
            // A failing native call for one member is logged and the loop moves on to the next
            // member.
            foreach (string entityId in uniqueIdentifiers)
            {
                // Members are matched by comparing the string form of each facade entity ID with
                // the mapper's identifier. A member missing from the facade makes First throw
                // outside the try block.
                var memberEntity = AvdeccControllerFacade.GetAvdeccEntities().First(t => EntityHelper.EntityIdToString(t.EntityId) == entityId);
                // The member domain is found by comparing the domain Index with the member's
                // ActiveClockDomainIndex. A member with no matching domain makes First throw
                // outside the try block.
                var member = memberEntity.ClockDomains.First(t => t.Index == memberEntity.ActiveClockDomainIndex).Index;
                try
                {
                    NativeRedundantController.SetClockDomainRedundantAssociatedIndex(entity, domainIndex, memberEntity.EntityId, member);
                }
                catch (Exception exc)
                {
                    successful = 0;
                    Log.Error(exc.Message, exc);
                }
            }
            return successful == 0xFF;
        }

        /// <summary>
        /// For each reference clock domain, pairs every reference cluster in that domain with every
        /// member cluster that has the same domain index. Inputs are handled first, then outputs.
        /// For example, two reference input clusters and two member input clusters in domain 0 give
        /// four native calls for that member.
        /// </summary>
        protected virtual bool UpdateAudioClustersRedundant()
        {
            ulong referenceEntityId = ReferenceEntity.EntityId;
            Log.Debug($"UpdateAudioClustersRedundant for entityid {referenceEntityId:X16}");
            var entity = this.RedundantEntity;
            uint successful = 0xFF;
            uint numberOfInputs = 0;
            foreach (ClockDomain clockDomain in ReferenceEntity.ClockDomains)
            {
                foreach (var inputAudioCluster in ReferenceEntity.InputAudioClusters)
                {
                    if (inputAudioCluster.ClockDomainIndex != clockDomain.Index)
                    {
                        continue;
                    }

                    // The try wraps one reference cluster, so a failure for one member skips the
                    // later members for that cluster only; the next reference cluster is still
                    // processed.
                    try
                    {
                        foreach (string entityId in _entityDuplicatesMapper.GetUniqueIdentifiers(ReferenceEntityId))
                        {
                            IAvdeccEntity memberEntity = AvdeccControllerFacade.GetAvdeccEntities().First(t => EntityHelper.EntityIdToString(t.EntityId) == entityId);
						
                            foreach (var inputAudioCluster2 in memberEntity.InputAudioClusters)
                            {
                                if (inputAudioCluster2.ClockDomainIndex != clockDomain.Index)
                                {
                                    continue;
                                }

                                // The member side is translated through the first audio unit's
                                // InputMap. A member cluster index of 3 with an InputMap of length
                                // 2 yields AudioCluster.INVALID_INDEX; with length 5 it yields
                                // InputMap[3].ClusterIndex. A member with no audio units makes
                                // First throw, which lands in the catch.
                                NativeRedundantController.SetAudioClusterRedundantAssociatedIndex(entity, inputAudioCluster.Index, memberEntity.EntityId, inputAudioCluster2.Index >= memberEntity.AudioUnits.First().InputMap.Length ? AudioCluster.INVALID_INDEX : memberEntity.AudioUnits.First().InputMap[inputAudioCluster2.Index].ClusterIndex);
                                numberOfInputs++;
                                Log.Debug($"Redundant - Setting controller input cluster 0x{referenceEntityId:X16} ({inputAudioCluster.AvbIndex}) <- inputcluster 0x{memberEntity.EntityId:X16} ({inputAudioCluster2.AvbIndex})");
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        successful = 0;
                        Log.Error(ex.Message, ex);
                    }
                }
            }

            Log.Debug($"UpdateAudioClustersRedundant for outputs");
            uint numberOfOutputs = 0;
            foreach (ClockDomain clockDomain2 in ReferenceEntity.ClockDomains)
            {
                foreach (var outputAudioCluster in ReferenceEntity.OutputAudioClusters)
                {
                    if (outputAudioCluster.ClockDomainIndex != clockDomain2.Index)
                    {
                        continue;
                    }

                    try
                    {
                        foreach (string entityId in _entityDuplicatesMapper.GetUniqueIdentifiers(ReferenceEntityId))
                        {
                            Log.Debug($"Get Cluster for {entityId}");
                            var memberEntity = AvdeccControllerFacade.GetAvdeccEntities().First(t => EntityHelper.EntityIdToString(t.EntityId) == entityId);
                            foreach (var outputAudioCluster2 in memberEntity.OutputAudioClusters)
                            {
                                if (outputAudioCluster2.ClockDomainIndex != clockDomain2.Index)
                                {
                                    continue;
                                }

                                Log.Debug($"Redundant - Setting controller output cluster 0x{referenceEntityId:X16} ({outputAudioCluster.AvbIndex}) <- outputcluster 0x{memberEntity.EntityId:X16} ({outputAudioCluster2.AvbIndex})");

                                // Same bounds check as for inputs, against the first audio unit's
                                // OutputMap; indices at or beyond its length become
                                // AudioCluster.INVALID_INDEX.
                                NativeRedundantController.SetAudioClusterRedundantAssociatedIndex(entity, outputAudioCluster.Index, memberEntity.EntityId, outputAudioCluster2.Index >= memberEntity.AudioUnits.First().OutputMap.Length ? AudioCluster.INVALID_INDEX : memberEntity.AudioUnits.First().OutputMap[outputAudioCluster2.Index].ClusterIndex);
                                numberOfOutputs++;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        successful = 0;
                        Log.Error(ex.Message, ex);
                    }
                }
            }

            return successful == 0xFF;
        }

        /// <summary>
        /// For each reference AVB interface, links every member input stream, then every member
        /// output stream, that sits on an interface with the same index. Failures are caught per
        /// interface, set the flag and let the next interface proceed.
        /// </summary>
        protected virtual bool UpdateStreamsRedundant()
        {
            ulong referenceEntityId = ReferenceEntity.EntityId;
            Log.Debug($"UpdateStreamsRedundant for entityid {referenceEntityId:X16}");

            var entity = this.RedundantEntity;
            uint successful = 0xFF;
            uint numberOfInputs = 0;

            foreach (var avbInterface in ReferenceEntity.AvbInterfaces)
            {
                try
                {
                    foreach (string entityId in _entityDuplicatesMapper.GetUniqueIdentifiers(ReferenceEntityId))
                    {
                        var memberEntity = AvdeccControllerFacade.GetAvdeccEntities().First(t => EntityHelper.EntityIdToString(t.EntityId) == entityId);

                        foreach (IAvdeccStream inputStream2 in memberEntity.InputStreams)
                        {
                            // ElementAt picks the stream at the position equal to
                            // inputStream2.Index. When indices match positions this is
                            // inputStream2 itself; an index past the end throws
                            // ArgumentOutOfRangeException, which the per-interface catch handles.
                            var InputStream = memberEntity.InputStreams.ElementAt(inputStream2.Index);
                            var InputStreamAvbInterfaceIndex = InputStream.AvbInterfaceIndex;

                            if (avbInterface.Index != InputStreamAvbInterfaceIndex)
                            {
                                continue;
                            }

                            var localStreamIndex = InputStream.Index;

                            // The member stream's index is passed both as the controller-side
                            // index and as the member's associated index.
                            NativeRedundantController.SetStreamInputRedundantAssociatedIndex(entity, localStreamIndex, memberEntity.EntityId, InputStream.Index);
                            numberOfInputs++;
                            Log.Debug($"Redundant - Setting controller input stream 0x{referenceEntityId:X16} ({localStreamIndex}) <- inputstream 0x{memberEntity.EntityId:X16} ({InputStream.Index})");
                        }
                    }
                }
                catch (Exception ex)
                {
                    successful = 0;
                    Log.Error(ex.Message, ex);
                }
            }

            uint numberOfOutputs = 0;
            foreach (var avbInterface in ReferenceEntity.AvbInterfaces)
            {
                try
                {
                    foreach (string entityId in _entityDuplicatesMapper.GetUniqueIdentifiers(ReferenceEntityId))
                    {
                        var memberEntity = AvdeccControllerFacade.GetAvdeccEntities().First(t => EntityHelper.EntityIdToString(t.EntityId) == entityId);
                        foreach (IAvdeccStream outputStream2 in memberEntity.OutputStreams)
                        {
                            var outputStream = memberEntity.OutputStreams.ElementAt(outputStream2.Index);

                            if (avbInterface.Index != outputStream.AvbInterfaceIndex)
                            {
                                continue;
                            }

                            Log.Debug($"Redundant - Setting controller output stream 0x{referenceEntityId:X16} ({avbInterface.Index}) <- sw outputstream 0x{memberEntity.EntityId:X16} ({outputStream.Index})");
                            // On the output side the controller-side index passed is the AVB
                            // interface index, not a stream index.
                            NativeRedundantController.SetStreamOutputRedundantAssociatedIndex(entity, avbInterface.Index, memberEntity.EntityId, outputStream.Index);
                            numberOfOutputs++;
                        }
                    }
                }
                catch (Exception ex)
                {
                    successful = 0;
                    Log.Error(ex.Message, ex);
                }
            }

            return successful == 0xFF;
        }
		
        /// <summary>
        /// Links the reference entity index to itself, then to each member's index, with one native
        /// call per member. Only RedundantException is caught and turned into false. Other
        /// exceptions, such as a member missing from the facade, propagate to the caller.
        /// </summary>
        protected virtual bool UpdateMasterEntityRedundantAssociatedIndexRedundant()
        {
            ulong referenceEntityId = ReferenceEntity.EntityId;
            Log.Debug($"UpdateMasterEntityRedundantAssociatedIndexRedundant for entityid {referenceEntityId:X16}");
            try
            {
                NativeRedundantController.SetEntityRedundantAssociatedIndex(RedundantEntity, ReferenceEntity.Index, ReferenceEntity.Index);
                Log.Debug($"Redundant - Setting controller entity RedundantAssociatedIndex 0x{referenceEntityId:X16} ({ReferenceEntity.Index}) <- 0x{referenceEntityId:X16} ({ReferenceEntity.Index})");

                foreach (string entityId in _entityDuplicatesMapper.GetUniqueIdentifiers(ReferenceEntityId))
                {
                    var memberEntity = AvdeccControllerFacade.GetAvdeccEntities().First(t => EntityHelper.EntityIdToString(t.EntityId) == entityId);
                    ushort memberIndex = memberEntity.Index;

                    Log.Debug($"Redundant - Setting controller member entity RedundantAssociatedIndex 0x{referenceEntityId:X16} ({ReferenceEntity.Index}) <- 0x{memberEntity.EntityId:X16} ({memberIndex})");
                    NativeRedundantController.SetEntityRedundantAssociatedIndex(RedundantEntity, ReferenceEntity.Index, memberIndex);
                }

                return true;
            }
            catch (RedundantException exc)
            {
                Log.Error(exc.Message, exc);
                return false;
            }
        }

        /// <summary>
        /// Like the master variant, but members whose zero settings differ from the reference are
        /// skipped. The reference's self-link is counted by starting entityCount at 1. For example,
        /// with three member IDs and one skipped, entityCount ends at 3 against an expected 4, so
        /// the result is false even though the two other links were written.
        /// </summary>
        protected virtual bool UpdateMemberEntityWithZeroDiffsRedundantAssociatedIndexRedundant()
        {
            ulong referenceEntityId = ReferenceEntity.EntityId;
            uint entityCount = 1;
            Log.Debug($"UpdateMasterEntityRedundantAssociatedIndexRedundant for entityid {referenceEntityId:X16}");
            try
            {
                NativeRedundantController.SetEntityRedundantAssociatedIndex(RedundantEntity, ReferenceEntity.Index, ReferenceEntity.Index);
                Log.Debug($"Redundant - Setting controller entity RedundantAssociatedIndex 0x{referenceEntityId:X16} ({ReferenceEntity.Index}) <- 0x{referenceEntityId:X16} ({ReferenceEntity.Index})");

                foreach (string entityId in _entityDuplicatesMapper.GetUniqueIdentifiers(ReferenceEntityId))
                {
                    var memberEntity = AvdeccControllerFacade.GetAvdeccEntities().First(t => EntityHelper.EntityIdToString(t.EntityId) == entityId);
                    ushort memberIndex = memberEntity.Index;

                    // HasMemberDifferentZeroSettings is defined elsewhere in this class; a true
                    // result leaves that member unlinked and uncounted.
                    if (HasMemberDifferentZeroSettings(memberEntity, ReferenceEntity))
                    {
                        continue;
                    }

                    Log.Debug($"Redundant - Setting controller member entity RedundantAssociatedIndex 0x{referenceEntityId:X16} ({ReferenceEntity.Index}) <- 0x{memberEntity.EntityId:X16} ({memberIndex})");
                    NativeRedundantController.SetEntityRedundantAssociatedIndex(RedundantEntity, ReferenceEntity.Index, memberIndex);
					entityCount++;
                }

                // This compares against the identifier array's length plus the reference entity,
                // so the result is true only if no member was skipped. No other exception types
                // are caught here.
                return entityCount == _entityDuplicatesMapper.GetUniqueIdentifiers(ReferenceEntityId).Length + 1;
            }
            catch (RedundantException exc)
            {
                Log.Error(exc.Message, exc);
                return false;
            }
        }
		
        /// <summary>
        /// Throws StreamNotFoundException when the reference has no output stream with streamIndex.
        /// The member streams come from the stream mapper keyed by that stream and are applied as
        /// outputs through UpdateAssociatedIndex.
        /// </summary>
        public bool UpdateStreamOutputPairs(ushort streamIndex, bool updateRedundant)
        {
            IAvdeccStream redundantStream = ReferenceEntity.OutputStreams.FirstOrDefault(t => t.Index == streamIndex) ?? throw new StreamNotFoundException();
            var referenceStreams = new List<ushort> { streamIndex };
            var memberStreams = _streamDuplicatesMapper.GetListOfRedundantUniqueIdentifiers(new UniqueAvdeccIdentification(redundantStream));
            ushort referenceEntityIndex = ReferenceEntity.Index;
            return UpdateAssociatedIndex(false, memberStreams, referenceStreams, referenceEntityIndex);
        }

        public bool UpdateInputStreamPairs(ushort streamIndex, bool updateRedundant)
        {
            // Nothing is looked up or changed when updateRedundant is false, and the method
            // reports false.
            if (!updateRedundant)
            {
                return false;
            }

            // First throws InvalidOperationException when no reference input stream has this
            // index.
            IAvdeccStream redundantStream = ReferenceEntity.InputStreams.First(tuple => tuple.Index == streamIndex);
            var referenceStreams = new List<ushort> { streamIndex };
            var memberStreams = _streamDuplicatesMapper.GetListOfRedundantUniqueIdentifiers(new UniqueAvdeccIdentification(redundantStream));
            ushort index = ReferenceEntity.Index;
            return UpdateAssociatedIndex(isInputStream: true, memberStreams, referenceStreams, index);
        }

        /// <summary>
        /// The checks run in order, so when memberStreamIndex itself equals
        /// AvdeccIdentificationHelper.Invalid, SinglePrimary wins over MultiPrimary. For example,
        /// StreamIndex 2 and alternate 5 with reference 2 and member 5 give SinglePrimary. Any
        /// pattern that matches none of the three throws NotSupportedException.
        /// </summary>
        RedundantConnectionType FindConnectionType(ulong referenceEntityId, ushort referenceStreamIndex, ulong memberEntityId, ushort memberStreamIndex)
        {
            IAvdeccConnection connection = AvdeccControllerFacade.GetConnectionByStream(true, referenceEntityId, referenceStreamIndex);
            var singlePrimaryConnection = (connection.StreamIndex == referenceStreamIndex && connection.AlternateStreamIndex == memberStreamIndex);
            var multiPrimaryConnection = (connection.StreamIndex == referenceStreamIndex && connection.AlternateStreamIndex == AvdeccIdentificationHelper.Invalid);
            var pendingMultiPrimaryConnection = (connection.StreamIndex == AvdeccIdentificationHelper.Invalid && connection.AlternateStreamIndex == memberStreamIndex);

            return singlePrimaryConnection ? RedundantConnectionType.SinglePrimary :
                multiPrimaryConnection ? RedundantConnectionType.MultiPrimary :
                pendingMultiPrimaryConnection ? RedundantConnectionType.PendingMultiPrimary : throw new NotSupportedException("Not supported redundant connection pattern.");
        }

        /// <summary>
        /// For each reference AVB interface, links the reference input stream on that interface to
        /// each member input stream the stream mapper lists. It then classifies the reference
        /// connection and links each member talker output to the member listener on the same
        /// interface. Errors are caught per member stream: RedundantException is logged as a
        /// warning, anything else as an error, and both make the result false.
        /// </summary>
        public bool UpdateInputStreamPairs()
        {
            ulong referenceEntityId = ReferenceEntity.EntityId;
            Log.Debug($"UpdateStreamRedundant for entityid {referenceEntityId:X16}");

            var entity = this.RedundantEntity;
            uint successful = 0xFF;
            uint numberOfInputs = 0;

            foreach (var avbInterface in ReferenceEntity.AvbInterfaces)
            {
				// Overwritten before use in each successful iteration.
				ushort inputStreamIndex = 0xFFFF;

                var memberStreams = _streamDuplicatesMapper.GetListOfRedundantInputStreamIdentifiers(new UniqueAvdeccIdentification(ReferenceEntity, avbInterface.Index));

                foreach (var memberStreamId in memberStreams)
                {
                    try
                    {
                        var memberEntity = AvdeccControllerFacade.GetAvdeccEntities().First(tuple => EntityHelper.EntityIdToString(tuple.EntityId) == memberStreamId.EntityId);

	                    // The member input stream is the first one on the interface index recorded
	                    // in the mapper's identifier.
	                    IAvdeccStream inputStream2 = memberEntity.InputStreams.First(tuple => tuple.AvbInterfaceIndex == memberStreamId.AvbInterfaceIndex);
	                    ushort streamInputRedundantAssociatedIndex = inputStream2.Index;
						
						// The reference input stream is the first one on the current interface;
						// First throws when that interface carries no input stream.
						var inputStream = ReferenceEntity.InputStreams.First(tuple => tuple.AvbInterfaceIndex == avbInterface.Index);
	                    inputStreamIndex = inputStream.Index;
	                    var memberEntityId = memberEntity.EntityId;

	                    Log.Debug($"Redundant - Setting controller input stream 0x{referenceEntityId:X16} ({inputStreamIndex}) <- inputstream 0x{memberEntityId:X16} ({streamInputRedundantAssociatedIndex})");
	                    // The input association is written before FindConnectionType runs. If the
	                    // connection pattern is not supported, this association stays in place and
	                    // the NotSupportedException goes to the generic catch.
	                    NativeRedundantController.SetStreamInputRedundantAssociatedIndex(entity, inputStreamIndex, memberEntityId, streamInputRedundantAssociatedIndex);


                        var connectionType = FindConnectionType(referenceEntityId, inputStreamIndex, memberEntityId, streamInputRedundantAssociatedIndex);

						var refInputStream = ReferenceEntity.InputStreams.First(tuple => tuple.AvbInterfaceIndex == avbInterface.Index);
                        // The reference listener's talker stream, as recorded in its connection
                        // info, keys the lookup of the member talker outputs.
                        UniqueAvdeccIdentification refInputStreamUniqueId = new UniqueAvdeccIdentification(AvdeccControllerFacade.GetAvdeccEntity(refInputStream.ConnectionInfo.TalkerStream.EntityID), refInputStream.ConnectionInfo.TalkerStream.Index);
                        var memberOutputStreams = _streamDuplicatesMapper.GetListOfRedundantOutputStreamIdentifiers(refInputStreamUniqueId);

                        foreach (var memberOutputStreamId in memberOutputStreams)
                        {
                            var memberOutputStreamEntity = AvdeccControllerFacade.GetAvdeccEntities().First(tuple => EntityHelper.EntityIdToString(tuple.EntityId) == memberOutputStreamId.EntityId);
                            var memberOutputStream = memberOutputStreamEntity.OutputStreams.First(tuple => tuple.AvbInterfaceIndex == memberOutputStreamId.AvbInterfaceIndex);
							
                            // A member talker output is paired only with the member listener
                            // stream on the same interface index.
                            if (memberOutputStream.AvbInterfaceIndex == memberStreamId.AvbInterfaceIndex)
                            {
                                // TrySetConnection logs its own failures and does not throw, so
                                // connection errors here do not change the result flag.
                                TrySetConnection(memberStreamId, connectionType, refInputStream, memberEntity, memberOutputStreamEntity, memberOutputStream, memberOutputStreamId.Index);
                            }
                        }
                    }
                    catch (RedundantException rredundant)
                    {
                        Log.Warn(rredundant.Message);
                        successful = 0;
                    }
                    catch (Exception ex)
                    {
                        Log.Error(ex.Message, ex);
                        successful = 0;
                    }
                }
            }

            return successful == 0xFF;
        }

        /// <summary>
        /// Turns the connection pattern into the sink identifier. SinglePrimary uses the member
        /// stream identifier as given. MultiPrimary uses the member entity with an invalid index.
        /// PendingMultiPrimary uses an invalid entity with index 0. The sink is null only for a
        /// value outside the three defined members.
        /// </summary>
        void TrySetConnection(UniqueAvdeccIdentification memberStreamId, RedundantConnectionType connectionType, IAvdeccStream refInputStream, IAvdeccEntity memberEntity, IAvdeccEntity memberOutputStreamEntity, IAvdeccStream memberOutputStream, ushort memberStreamIndex)
        {
            var memberEntityId = memberEntity.EntityId;
            UniqueAvdeccIdentification? sinkPairStreamEntity = null;
            switch (connectionType)
            {
                case RedundantConnectionType.SinglePrimary:
                    sinkPairStreamEntity = memberStreamId;
                    break;
                case RedundantConnectionType.MultiPrimary:
                    sinkPairStreamEntity = new UniqueAvdeccIdentification(memberEntityId, AvdeccIdentificationHelper.Invalid);
                    break;
                case RedundantConnectionType.PendingMultiPrimary:
                    sinkPairStreamEntity = new UniqueAvdeccIdentification(AvdeccIdentificationHelper.Invalid, 0);
                    break;
            }

            TrySetConnection(sinkPairStreamEntity, refInputStream, memberOutputStreamEntity, memberOutputStream, memberStreamIndex);
        }

        /// <summary>
        /// The first attempt resolves the source through the stream mapper, from the reference
        /// listener's talker and the member output's entity and interface. Any failure there,
        /// including a mapper miss, falls back to a source built from the member output entity and
        /// memberStreamIndex. A failure of the fallback is only logged, so callers never see an
        /// exception from this method.
        /// </summary>
        private void TrySetConnection(UniqueAvdeccIdentification? sinkPairStreamEntity, IAvdeccStream refInputStream, IAvdeccEntity memberOutputStreamEntity, IAvdeccStream memberOutputStream, ushort memberStreamIndex)
        {
            try
            {
                UniqueAvdeccIdentification refInputStreamUniqueId = new UniqueAvdeccIdentification(AvdeccControllerFacade.GetAvdeccEntity(refInputStream.ConnectionInfo.TalkerStream.EntityID), refInputStream.ConnectionInfo.TalkerStream.Index);
                var sourcePairStreamEntity_ = _streamDuplicatesMapper.GetRedundantUniqueIdentifier(refInputStreamUniqueId, memberOutputStreamEntity.EntityId, memberOutputStream.AvbInterfaceIndex);
                // The casts from the nullable sink throw InvalidOperationException when it is
                // null, which sends control to the fallback and then to the final error log.
                Log.Debug($"TrySetConnection {sourcePairStreamEntity_.EntityId:X16}:{sourcePairStreamEntity_.AvbInterfaceIndex}  -> Entity {((UniqueAvdeccIdentification)sinkPairStreamEntity).EntityId:X16}:{((UniqueAvdeccIdentification)sinkPairStreamEntity).AvbInterfaceIndex}");
                NativeRedundantController.SetStreamInputStreamAssociatedIndex(sourcePairStreamEntity_, (UniqueAvdeccIdentification)sinkPairStreamEntity);
                Log.Debug($"Redundant - Setting controller entity {sinkPairStreamEntity.Value.EntityId:X16} stream {sinkPairStreamEntity.Value.AvbInterfaceIndex} possible using InputStreamAssociatedIndex.");
            }
            catch
            {
                try
                {
                    var sourcePairStreamEntity2 = new UniqueAvdeccIdentification(memberOutputStreamEntity.EntityId, memberStreamIndex);
                    Log.Debug($"TrySetConnection {sourcePairStreamEntity2.EntityId:X16}:{sourcePairStreamEntity2.AvbInterfaceIndex} -> Entity {((UniqueAvdeccIdentification)sinkPairStreamEntity).EntityId:X16}:{((UniqueAvdeccIdentification)sinkPairStreamEntity).AvbInterfaceIndex}  ");
                    NativeRedundantController.SetStreamInputStreamAssociatedIndex(sourcePairStreamEntity2, (UniqueAvdeccIdentification)sinkPairStreamEntity);
                    Log.Debug($"Redundant - Setting controller entity {sinkPairStreamEntity.Value.EntityId:X16} using avbInterface {sinkPairStreamEntity.Value.AvbInterfaceIndex} with reference StreamInputStreamAssociatedIndex.");
                }
                catch(Exception e)
                {
                    Log.Error(e.Message);
                }
            }
        }

        /// <summary>
        /// Single-stream version of the bulk input pairing, keyed by the reference input stream
        /// index. The First lookup of the reference stream sits outside the try, so an unknown
        /// index throws to the caller. Inside the try, the first exception stops all remaining
        /// members and returns false.
        /// </summary>
        public bool UpdateStreamInputPairs(ushort streamInputIndex)
        {
            IAvdeccStream refInputStream = ReferenceEntity.InputStreams.First(tuple => tuple.Index == streamInputIndex);
            try
            {
                Log.Debug($"UpdateStreamRedundant for entityid {ReferenceEntity.EntityId:X16}");
                var entity = RedundantEntity;
                uint successful = 0xFF;
                uint numberOfInputs = 0;

                ulong referenceEntityId = ReferenceEntity.EntityId;
                IAvdeccStream inputStream = refInputStream;
                var inputStreamIndex = inputStream.Index;

                // Member streams are keyed by the reference entity and the AVB interface index of
                // this input stream.
                var memberStreams = _streamDuplicatesMapper.GetListOfRedundantInputStreamIdentifiers(new UniqueAvdeccIdentification(ReferenceEntity, inputStream.AvbInterfaceIndex));
                foreach (UniqueAvdeccIdentification memberStreamId in memberStreams)
                {
                    // do mapping
                    var memberEntity = AvdeccControllerFacade.GetAvdeccEntities().First(tuple => EntityHelper.EntityIdToString(tuple.EntityId) == memberStreamId.EntityId);
                    IAvdeccStream memberInputStream = memberEntity.InputStreams.First(tuple => tuple.AvbInterfaceIndex == memberStreamId.AvbInterfaceIndex);
                    var memberInputStreamRedundantAssociatedIndex = memberInputStream.Index;
                    ulong memberEntityId = memberEntity.EntityId;

                    Log.Debug($"Redundant - Setting controller input stream 0x{referenceEntityId:X16} ({inputStreamIndex}) <- inputstream 0x{memberEntityId:X16} ({memberInputStreamRedundantAssociatedIndex})");
                    NativeRedundantController.SetStreamInputRedundantAssociatedIndex(entity, inputStreamIndex, memberEntityId, memberInputStreamRedundantAssociatedIndex);
                    
                    Log.Debug($"UpdateStreamInputPairs ");

                    var connectionType = FindConnectionType(referenceEntityId, inputStreamIndex, memberEntityId, memberInputStreamRedundantAssociatedIndex);
                    // Same talker-based lookup as in the bulk method; a talker that is unknown to
                    // the facade or mapper throws into the outer catch.
                    var refInputStreamUniqueId = new UniqueAvdeccIdentification(AvdeccControllerFacade.GetAvdeccEntity(refInputStream.ConnectionInfo.TalkerStream.EntityID), refInputStream.ConnectionInfo.TalkerStream.Index);
                    var memberOutputStreams = _streamDuplicatesMapper.GetListOfRedundantOutputStreamIdentifiers(refInputStreamUniqueId);

                    foreach (var memberOutputStreamId in memberOutputStreams)
                    {
                        
                        var memberOutputStreamEntity = AvdeccControllerFacade.GetAvdeccEntities().First(tuple => EntityHelper.EntityIdToString(tuple.EntityId) == memberOutputStreamId.EntityId);
                        var memberOutputStream = memberOutputStreamEntity.OutputStreams.First(tuple => tuple.AvbInterfaceIndex == memberOutputStreamId.AvbInterfaceIndex);

                        if (memberOutputStream.AvbInterfaceIndex == memberStreamId.AvbInterfaceIndex)
                        {
                            // As in the bulk version, this passes the member output stream's index
                            // as the fallback source index.
                            TrySetConnection(memberStreamId, connectionType, refInputStream, memberEntity, memberOutputStreamEntity, memberOutputStream, memberOutputStreamId.Index);
                        }
                    }

                    numberOfInputs++;
                }

                // Returns true whenever no exception reached the catch below.
                return successful == 0xFF;
            }
            catch (Exception ex)
            {
                Log.Error($"UpdateStreamRedundant for entityid {ReferenceEntity.EntityId:X16} error: {ex.Message}");
                return false;
            }
        }

        /// <summary>
        /// Output-only part of UpdateStreamsRedundant: for each reference interface, every member
        /// output stream on the same interface index is linked under that interface index. Errors
        /// are caught per interface.
        /// </summary>
        public bool UpdateStreamOutputPairs()
        {
            ulong referenceEntityId = ReferenceEntity.EntityId;
            Log.Debug($"UpdateStreamRedundant for entityid {referenceEntityId:X16}");

            var entity = this.RedundantEntity;
            uint successful = 0xFF;

            foreach (var avbInterface in ReferenceEntity.AvbInterfaces)
            {
                try
                {
                    foreach (string entityId in _entityDuplicatesMapper.GetUniqueIdentifiers(ReferenceEntityId))
                    {
                        var memberEntity = AvdeccControllerFacade.GetAvdeccEntities().First(t => EntityHelper.EntityIdToString(t.EntityId) == entityId);
                        foreach (IAvdeccStream outputStream2 in memberEntity.OutputStreams)
                        {
                            var outputStream = memberEntity.OutputStreams.ElementAt(outputStream2.Index);

                            if (avbInterface.Index != outputStream.AvbInterfaceIndex)
                            {
                                continue;
                            }

                            Log.Debug($"Redundant - Setting controller output stream 0x{referenceEntityId:X16} ({avbInterface.Index}) <- sw outputstream 0x{memberEntity.EntityId:X16} ({outputStream.Index})");
                            NativeRedundantController.SetStreamOutputRedundantAssociatedIndex(entity, avbInterface.Index, memberEntity.EntityId, outputStream.Index);
                        }
                    }
                }
                catch (Exception ex)
                {
                    successful = 0;
                    Log.Error(ex.Message, ex);
                }
            }

            return successful == 0xFF;
        }

        /// <summary>
        /// Pairs every reference output cluster in the given domain with its member clusters from
        /// the audio cluster mapper. The result is true whenever the method returns. An unknown
        /// domainIndex makes First throw to the caller.
        /// </summary>
        public bool UpdateAudioClusterPairs(ushort domainIndex, bool updateRedundant)
        {
            ClockDomain refClockDomain = ReferenceEntity.ClockDomains.First(t => t.Index == domainIndex);

            foreach (var cluster in ReferenceEntity.OutputAudioClusters)
            {
                if (cluster.ClockDomainIndex != refClockDomain.Index)
                {
                    continue;
                }

                UniqueAvdeccIdentification uniqueAvdeccIdentification = new UniqueAvdeccIdentification(ReferenceEntity, cluster.Index);
                var memberAudioClusters = _audioClusterDuplicatesMapper.GetRedundantAudioClusterIdentifiers(uniqueAvdeccIdentification);
                ushort referenceEntityIndex = ReferenceEntity.Index;
                // The domain's AVB interface index and domain index are passed along so the
                // associated-index update can place the cluster.
                UpdateAudioClusterAssociatedIndex(false, memberAudioClusters, cluster.Index, refClockDomain.AvbInterfaceIndex, refClockDomain.Index, referenceEntityIndex);
            }

            return true;
        }

        /// <summary>
        /// Looks up the member input clusters for one reference cluster and applies them as inputs.
        /// An unknown domainIndex throws before any update; otherwise the result is true.
        /// </summary>
        public bool UpdateInputAudioClusterPairs(ushort audioClusterIndex, ushort domainIndex, bool updateRedundant)
        {
            ClockDomain refClockDomain = ReferenceEntity.ClockDomains.First(t => t.Index == domainIndex);
            UniqueAvdeccIdentification uiid = new UniqueAvdeccIdentification(ReferenceEntity, audioClusterIndex);
            var memberAudioClusterIds = _audioClusterDuplicatesMapper.GetRedundantInputAudioClusterIdentifiers(uiid);
            ushort referenceEntityIndex = ReferenceEntity.Index;
            UpdateAudioClusterAssociatedIndex(isInputAudioClusterType: true, memberAudioClusterIds, audioClusterIndex, refClockDomain.AvbInterfaceIndex, refClockDomain.Index, referenceEntityIndex);
            return true;
        }

        /// <summary>
        /// Output counterpart of UpdateInputAudioClusterPairs, using the mapper's output cluster
        /// identifiers.
        /// </summary>
        public bool UpdateOutputAudioClusterPairs(ushort audioClusterIndex, ushort domainIndex, bool updateRedundant)
        {
            ClockDomain refClockDomain = ReferenceEntity.ClockDomains.First(t => t.Index == domainIndex);

            UniqueAvdeccIdentification uiid = new UniqueAvdeccIdentification(ReferenceEntity, audioClusterIndex);
            var memberAudioClusterdIds = _audioClusterDuplicatesMapper.GetRedundantOutputAudioClusterIdentifiers(uiid);
            ushort referenceEntityIndex = ReferenceEntity.Index;
            UpdateAudioClusterAssociatedIndex(isInputAudioClusterType: false, memberAudioClusterdIds, audioClusterIndex, refClockDomain.AvbInterfaceIndex, refClockDomain.Index, referenceEntityIndex);
            return true;
        }

        /// <summary>
        /// The steps run in order and stop at the first failure, so a failed entity association
        /// leaves the clusters, streams and clocks unpaired. UpdateEntityWithZeroDiffsPairs below
        /// runs the same sequence with the zero-diff entity association.
        /// </summary>
        public bool UpdateEntityPairs()
        {
            // The member list comes from the entity mapper for the reference entity, and those
            // members are linked before the cluster, stream and clock steps run.
            return
            UpdateEntityPairs(_entityDuplicatesMapper.GetUniqueIdentifiers(ReferenceEntityId))
            && UpdateAudioClustersRedundant()
            && UpdateStreamsRedundant()
            && UpdateClockDomainRedundant();
        }

        /// <summary>
        /// The entity link comes first here, so a skipped member stops clusters, streams and clocks
        /// from being paired.
        /// </summary>
        public bool UpdateEntityWithZeroDiffsPairs()
        {
            return
                  UpdateMemberEntityWithZeroDiffsRedundantAssociatedIndexRedundant()
                  && UpdateAudioClustersRedundant()
                  && UpdateStreamsRedundant()
                  && UpdateClockDomainRedundant();
        }

        public bool UpdateClockDomainPairs()
        {
            return UpdateClockDomainRedundant();
        }

        /// <summary>
        /// The member domains are looked up with the domain's clock source index as the
        /// identifier's index, not the domain index. The domain index is what gets applied. The
        /// result is true unless an exception is thrown.
        /// </summary>
        public bool UpdateClockDomainPairs(ushort domainIndex, bool updateRedundant)
        {
            ClockDomain clockDomain = ReferenceEntity.ClockDomains.First(t => t.Index == domainIndex);
            UniqueAvdeccIdentification unique = new UniqueAvdeccIdentification(ReferenceEntity, clockDomain.ClockSourceIndex);
            var memberClockDomains = _entityDuplicatesMapper.GetRedundantUniqueIdentifiers(unique);
            ushort referenceEntityIndex = ReferenceEntity.Index;
            UpdateClockDomainAssociatedIndex(false, memberClockDomains, clockDomain.Index, referenceEntityIndex);
            return true;
        }

        /// <summary>
        /// Within this class the property name matches its type name, so
        /// AvdeccControllerFacade.Instance binds to the static Instance of the type, not to this
        /// property recursively.
        /// </summary>
        public AvdeccControllerFacade AvdeccControllerFacade
        {
            get { return AvdeccControllerFacade.Instance; }
        }

        /// <summary>
        /// Runs the cluster step, then the stream step only if the cluster step succeeded.
        /// </summary>
        public bool UpdateStreamPairs(bool updateRedundant)
        {
            return UpdateAudioClustersRedundant() && UpdateStreamsRedundant();
        }

        /// <summary>
        /// Full cluster, stream and clock chain without the entity link; each step runs only if the
        /// previous one returned true.
        /// </summary>
        public bool UpdateClockDomainPairs(bool updateRedundant)
        {
            return UpdateAudioClustersRedundant() && UpdateStreamsRedundant() && UpdateClockDomainRedundant();
        }

        /// <summary>
        /// Reruns the full cluster and stream pairing rather than touching only streamIndex.
        /// </summary>
        public bool UpdateStreamOutputPair(ushort streamIndex, bool updateRedundant)
        {
            return UpdateAudioClustersRedundant() && UpdateStreamsRedundant();
        }

        /// <summary>
        /// Same as UpdateStreamOutputPair: the whole cluster and stream pass, stopping after a
        /// failed cluster step.
        /// </summary>
        public bool UpdateStreamInputPair(ushort streamIndex, bool updateRedundant)
        {
            return UpdateAudioClustersRedundant() && UpdateStreamsRedundant();
        }

        /// <summary>
        /// Parses each member ID as hex without a prefix and links it to the reference index after
        /// linking the reference to itself. A failed self-link in flag makes the result false even
        /// when every member is linked.
        /// </summary>
        public bool UpdateEntityPairs(string[] memberIDs)
        {
            ulong referenceEntityId = ReferenceEntity.EntityId;
            Log.Debug($"UpdateEntityPairs for entityid {referenceEntityId:X16}");
            bool flag = UpdateMasterEntityRedundantAssociatedIndexRedundant();
            string[] array = memberIDs;
            int num = 0;
            bool result;
            while (true)
            {
                if (num < array.Length)
                {
                    string text = array[num];
                    // AllowHexSpecifier takes bare hex digits, so "00000000000000FF" parses to
                    // 255, while a "0x" prefix throws FormatException. That exception, like a
                    // missing entity in the First lookup below, is outside the try and propagates.
                    ulong memberEntityId = ulong.Parse(text, System.Globalization.NumberStyles.AllowHexSpecifier);
                    ushort memberEntityIndex = AvdeccControllerFacade.GetAvdeccEntities().First(t => t.EntityId == memberEntityId).Index;
                    Log.Debug($"Redundant - Setting controller entity RedundantAssociatedIndex 0x{referenceEntityId:X16} ({ReferenceEntity.Index}) <- 0x{text} ({memberEntityId:X16})");
                    try
                    {
                        NativeRedundantController.SetEntityRedundantAssociatedIndex(RedundantEntity, ReferenceEntity.Index, memberEntityIndex);
                        num++;
                        // Each success advances to the next member; the loop leaves only through
                        // the break statements below.
                        continue;
                    }
                    catch (DuplicateIdenticalFoundException ex)
                    {
                        // Falls through to the break after the if, so a duplicate stops the
                        // remaining members just as a RedundantException does.
                        Log.Error(ex.Message, ex);
                        result = false;
                    }
                    catch (RedundantException ex2)
                    {
                        Log.Error(ex2.Message, ex2);
                        result = false;
                        break;
                    }
                }
                else
                {
                    // Reached only when every member was linked, so the self-link result from the
                    // master step decides the outcome.
                    result = flag;
                }

                break;
            }

            return result;
        }

        public bool UpdateAudioClusterPairs()
        {
            return UpdateAudioClustersRedundant();
        }

        /// <summary>
        /// Reports true unconditionally for the base state manager.
        /// </summary>
        public override bool IsSuperior()
        {
            return true;
        }

        /// <summary>
        /// Same steps as UpdateEntityWithZeroDiffsPairs in reverse order: clusters, streams and
        /// clocks are paired before the zero-diff entity link, which runs only if they all
        /// succeeded.
        /// </summary>
        public bool UpdateEntityWithZeroDiffsPair()
        {
           return
                  UpdateAudioClustersRedundant()
                  && UpdateStreamsRedundant()
                  && UpdateClockDomainRedundant()
                  && UpdateMemberEntityWithZeroDiffsRedundantAssociatedIndexRedundant();
        }

        /// <summary>
        /// Pairs clusters, streams and clocks first, then links the reference and every mapped
        /// member through the master association.
        /// </summary>
        public bool UpdateEntityPair()
        {
            return UpdateAudioClustersRedundant()
                    && UpdateStreamsRedundant()
                    && UpdateClockDomainRedundant()
                    && UpdateMasterEntityRedundantAssociatedIndexRedundant();
        }
    }
}
