/*
 * Provides static step helpers for the redundant AVDECC entities controller, each running one
 * piece of a larger operation. A helper receives that operation's working variables by reference,
 * along with the controller instance as other or _this. It reports progress by writing the ref
 * ints __methodIndex, __switchCorrect and __finallyCorrect, often deriving the __methodIndex value
 * from a boolean test. The work covered includes lock-free event unsubscription, forwarding entity
 * updates with merged entity data, starting firmware upgrades on member controllers, unlocking
 * entities and stopping their locked pending operations, checking stream formats and sampling
 * rates, and walking the controller, entity and connection collections.
 */
using ControllerServiceModel;
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;
using ControllerServiceModel.Exceptions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace ControllerService
{
    /// <summary>
    /// 冗余控制器实体类，负责管理冗余AVDECC（音视频分发和控制）实体的在线状态、连接、数据存储等核心功能。
    /// </summary>
	public partial class RedundantAvdeccEntitiesController : RedundantControllerOnlineStateManager, IRedundantAvdeccEntitiesController, IRedundantControllerOnlineStateManager, IAvdeccEntitiesDataStore, IPendingOperationDataStore
	{
        /// <summary>
        /// Disposes the ulong enumerator passed by reference and sets __switchCorrect to 3. No
        /// other argument is read. Because the enumerator is disposed, the caller must not call
        /// MoveNext on it afterwards.
        /// </summary>
        private static void setArgsGenerateReferenceKey(ref int __methodIndex, ref int __switchCorrect, ref int __finallyCorrect, Exception CaughtException, ref object __typeParameterEmbeddedNonGenericToGenericIEnumerator, ref bool __flag_paramName__v__rn_1056, ref Dictionary<ulong, IAvdeccEntitiesController> entry, ref IEnumerator<ulong> TryExecuteInlineRegExpObject, ref ulong __methodParameterSetActionsetSystemAcl, ref IAvdeccEntitiesController __methodParameterProvideToens, ref Dictionary<ulong, IAvdeccEntitiesController>.Enumerator this__D__asm__bg, ref KeyValuePair<ulong, IAvdeccEntitiesController> Idx, ref ulong key, ref IAvdeccEntitiesController controller, ref ulong __methodParameterComputePasswordMagic, bool __flag_paramName_b__rn_392, IEnumerable<ulong> __EKeyword__t__rn_72, Action start, RedundantAvdeccEntitiesController other)
        {
            TryExecuteInlineRegExpObject.Dispose();
            __switchCorrect = 3;
        }

        /// <summary>
        /// Picks the next __methodIndex from whether the connection enumerator exists. No
        /// connections, groupings or configuration values are read or changed.
        /// </summary>
        private static void InverseQAdjustPrivileges(ref int __methodIndex, ref int __switchCorrect, ref int __finallyCorrect, Exception CaughtException, ref object __typeParameterEmbeddedNonGenericToGenericIEnumerator, ref bool __flag_paramName__v__rn_1056, ref List<IAvdeccConnection>.Enumerator _enumerator_50661b3b65334218bd6234f1be712497_Value_1056, ref IAvdeccConnection __EKeyword__ret_26, ref IEnumerator<IGrouping<ulong, IAvdeccConnection>> this__D__asm__ig, ref IGrouping<ulong, IAvdeccConnection> connectionsGrouping, ref IAvdeccEntity entity, ref EntityConfiguration entityConfiguration, ref ListenerConfiguration listenerConfiguration, ref IEnumerator<IAvdeccConnection> TryExecuteInlineRegExpObject_StangthengingAltNomic2748114677, ref IAvdeccConnection listenerConnection, ref DefaultInterpolatedStringHandler toBeCheckedBitCastInst, ref object __methodParameterIisNumber, ref string output, List<IAvdeccConnection> _connection_65acd48b18931111a9b134980b2be31e_P_rn_1056, RedundantAvdeccEntitiesController other)
        {
            // A non-null enumerator gives 0 and a null one gives 1, so the value below is 192 when
            // the enumerator is present and 193 when it is null.
            int _flag_inverse_for_skip_else__id4f283643b9d7400d9f194445e02433db = TryExecuteInlineRegExpObject_StangthengingAltNomic2748114677 != null ? 0 : 1;
            // Multiplying by 1 leaves the flag unchanged, so this is simply flag + 192. For
            // example, a null enumerator gives 1 * 1 + 192 = 193.
            int offset__IdentifierCommitJavascritsIfTest___wokaoqilenanzhenzixing_ID__0_1_HashCodeId21303e5e33ce48dcb957c94479baf041 = _flag_inverse_for_skip_else__id4f283643b9d7400d9f194445e02433db * 1 + 192;
            __methodIndex = offset__IdentifierCommitJavascritsIfTest___wokaoqilenanzhenzixing_ID__0_1_HashCodeId21303e5e33ce48dcb957c94479baf041;
        }

        /// <summary>
        /// Sets __methodIndex to 290 and returns the default value of the interface type, which is
        /// null. The closure, streams, entities and connection arguments are not used.
        /// </summary>
        private static IListenerConfiguration getEmbeddedNonGenericToGenericIterator(ref int __methodIndex, ref int __switchCorrect, ref int __finallyCorrect, Exception CaughtException, ref RedundantAvdeccEntitiesController.ListenerConfigurationClosure __closure__164Input, ref object __typeParameterEmbeddedNonGenericToGenericIEnumerator, ref IAvdeccEntity CS_pff_diconnectListener, ref IAvdeccStream CS_StreamonnectChatting__Input, ref IAvdeccStream TryGetMutexRootDirectory, ref IAvdeccEntity _tryToConnected__entity, ref IAvdeccStream _listenlOnMixStream, ref IEnumerator<IAvdeccConnection> _enumerator__Connected_5b5c62c907f980, ref IAvdeccConnection _connection_5dcbb0a34df17fd6d5289640982716c9_Id__, IAvdeccConnection CS_entranceSystemVoltages_connection, RedundantAvdeccEntitiesController _this__rn_1056, IListenerConfiguration CS_Connection_listenerConfiguration__Reg)
        {
            __methodIndex = 290;
            IListenerConfiguration result = default;
            return result;
        }

        /// <summary>
        /// Removes one handler from the controller's rs event using a compare-and-swap. The caller
        /// passes in et, the handler list it last saw. On return, et holds whatever the field
        /// contained at the moment of the swap, so the caller can retry with that value when
        /// another thread changed the field in between.
        /// </summary>
        private static void setActionsetSystemAcl(ref int __methodIndex, ref int __switchCorrect, ref int __finallyCorrect, ref EventHandler<AvdeccControllerEventArgs> et, ref EventHandler<AvdeccControllerEventArgs> num, ref EventHandler<AvdeccControllerEventArgs> __EKeyword__newArrays, RedundantAvdeccEntitiesController other, EventHandler<AvdeccControllerEventArgs> value)
        {
            EventHandler<AvdeccControllerEventArgs> __EKeyword__value = et;
            // The snapshot is kept in num so the swap below only succeeds if rs still holds
            // exactly this delegate.
            num = __EKeyword__value;
            // Delegate.Remove builds a new combined delegate without value, or null if value was
            // the only handler. num itself is not changed. If value was never subscribed, the
            // result equals num.
            EventHandler<AvdeccControllerEventArgs> currentValue = (EventHandler<AvdeccControllerEventArgs>)Delegate.Remove(num, value);
            __EKeyword__newArrays = currentValue;
            // Interlocked.CompareExchange writes the new list into other.rs only when the field
            // still equals num. It returns the field's previous value either way.
            EventHandler<AvdeccControllerEventArgs> defaultValue = Interlocked.CompareExchange(ref other.rs, __EKeyword__newArrays, num);
            et = defaultValue;
            // When et equals num the swap succeeded: (1 - 1) is 0, the two -1 factors cancel, and
            // the index is 91. On failure, (0 - 1) gives -1, which stays -1 after both
            // multiplications, so the index is 90 and the caller can loop with the refreshed et.
            int _flag____MagicValueHash_D__DIRECTOARRAY___CRAZYHASH___MagicValueId62b93922c3754ebe82a3984027b6114c = ((ReferenceEquals(et, num) ? 1 : 0) + -1) * -1 * -1 + 91;
            __methodIndex = _flag____MagicValueHash_D__DIRECTOARRAY___CRAZYHASH___MagicValueId62b93922c3754ebe82a3984027b6114c;
        }

        /// <summary>
        /// Returns true when the audio unit's current frequency differs from the closure's
        /// samplingRate, or when at least one of the entity's output streams satisfies the
        /// closure's IsStreamMatch. The Any result is also written to _flag__Any___64 for the
        /// caller.
        /// </summary>
        private static bool HashElementDigestValueSizeEventData(ref int __methodIndex, ref int __switchCorrect, ref int __finallyCorrect, ref RedundantAvdeccEntitiesController.OutputStreamFormatsClosure ___u942bu3001_______d62__N__AnonymousMethodeEabc49318cb346c480bf955c67a81553__s_object_params_, ref IAudioUnit _audioUnit____TypedReferenceCS__, ref bool _flag__Any___64, RedundantAvdeccEntitiesController _this, uint __computeRuleChildScopeNestedTypesFormula, IAvdeccEntity entity)
        {
            // Uses != on the two frequencies. For example, a unit at 48000 with a requested
            // samplingRate of 96000 makes this true whatever the stream check returns.
            bool _flag____Predicate_in_current_diff__ = _audioUnit____TypedReferenceCS__.CurrentFrequency != ___u942bu3001_______d62__N__AnonymousMethodeEabc49318cb346c480bf955c67a81553__s_object_params_.samplingRate;
            // Loads the entity's output stream formats from _streamInfoDataStore into the closure
            // before Any runs. Any read of currentFormats inside IsStreamMatch therefore sees this
            // entity's formats rather than those from an earlier call.
            ___u942bu3001_______d62__N__AnonymousMethodeEabc49318cb346c480bf955c67a81553__s_object_params_.currentFormats = _this._streamInfoDataStore.GetOutputStreamFormats(entity.EntityId);
            // Any stops at the first matching stream. An entity with no output streams gives false
            // here.
            _flag__Any___64 = entity.OutputStreams.Any(___u942bu3001_______d62__N__AnonymousMethodeEabc49318cb346c480bf955c67a81553__s_object_params_.IsStreamMatch);
            // Both operands are already computed, so the non-short-circuit | only combines them.
            // The result is false only when the frequency matches and no stream matched.
            bool _hashCodeFlagValueHashCode__ = _flag____Predicate_in_current_diff__ | _flag__Any___64;
            __switchCorrect = 0;
            return _hashCodeFlagValueHashCode__;
        }

        /// <summary>
        /// Selects __methodIndex from whether the ulong value counts as a CRF format according to
        /// StreamFormatHelper.IsCRFFormat. It always returns false. The id sequence and the uint
        /// streamFormat argument are not read.
        /// </summary>
        private static bool CreateLocalDataStoreComAliasNameAttribute(ref int __methodIndex, ref int __switchCorrect, ref int __finallyCorrect, IEnumerable<ulong> __ThisMemberGetValueTypeMember__s, ulong __invokeMethodp, uint streamFormat)
        {
            // A CRF format gives 0 and any other format gives 1, so the next index is 552 for CRF
            // and 553 otherwise.
            int _flag_inverse_for_skip_else__id8cfdcbc4b6fc4da3bd83a856b61efd8b = StreamFormatHelper.IsCRFFormat(__invokeMethodp) ? 0 : 1;
            int offset__IdentifierCommitJavascritsIfTest___wokaoqilenanzhenzixing_ID__1000_1_ = _flag_inverse_for_skip_else__id8cfdcbc4b6fc4da3bd83a856b61efd8b * 1 + 552;
            __methodIndex = offset__IdentifierCommitJavascritsIfTest___wokaoqilenanzhenzixing_ID__1000_1_;
            return default;
        }

        /// <summary>
        /// Sets __switchCorrect to 6 and __finallyCorrect to 327. None of the dictionary,
        /// enumerator, entity or stream arguments are read or modified.
        /// </summary>
        private static void getTodayGetMethod(ref int __methodIndex, ref int __switchCorrect, ref int __finallyCorrect, Exception CaughtException, ref IEnumerable<string> TryExecuteInlineRegExpObject, ref object __typeParameterEmbeddedNonGenericToGenericIEnumerator, ref Dictionary<ulong, List<uint>>.Enumerator _enumerator_af7867b1aea987566e91cd42ca47e2af_Value_1056, ref KeyValuePair<ulong, List<uint>> c2ea100c0c0f40828d604b7bc65892b8, ref ulong entityId, ref List<uint> streamIndexes, ref ulong __EKeyword__tooltip, ref IAvdeccEntity entity, ref List<uint>.Enumerator __enumerator_72d29282e68b47a8b985533ef4f4e683, ref RedundantAvdeccEntitiesController.StreamIndexesClosure _closureValueKnowledge, ref ulong entityId2, ref List<uint> loseTopCStreamIndexes, ref IAvdeccEntity fieldDataSHA2561056, ref EntityConfiguration entityConfiguration, ref RedundantAvdeccEntitiesController.StreamClosure p, ref IAvdeccStream stream, ref IEnumerator<ushort> localEnumarator, ref ushort siblingOrigPathName, Dictionary<ulong, List<uint>> entityId1, RedundantAvdeccEntitiesController other)
        {
            __switchCorrect = 6;
            __finallyCorrect = 327;
        }

        /// <summary>
        /// Only sets __switchCorrect to 0. The id sequence, entity and reset options are left
        /// untouched.
        /// </summary>
        private static void ModulesConsoleKeyInfo(ref int __methodIndex, ref int __switchCorrect, ref int __finallyCorrect, Exception CaughtException, ref IEnumerator<ulong> CodeEnumerator, ref ulong __PoseKeyWord__caps__rn_, ref IAvdeccEntity entity, IEnumerable<ulong> __InstanceOfRef, RedundantAvdeccEntitiesController other, ResetPreloadEntityDataOptions __LargeConditionFilterInstanceof__drasticOwningClearData)
        {
            __switchCorrect = 0;
        }

        /// <summary>
        /// Sets __switchCorrect to 5 and __finallyCorrect to 417. The clock-domain closure, entity
        /// lists, enumerators and stream-lock arguments passed in are not used.
        /// </summary>
        private static void EnumPrivateFilesMCMkeysFault(ref int __methodIndex, ref int __switchCorrect, ref int __finallyCorrect, Exception CaughtException, ref RedundantAvdeccEntitiesController.ClockDomainClosure __closure__149136, ref object __typeParameterEmbeddedNonGenericToGenericIEnumerator, ref IAvdeccEntity _avdeccEntity_87b31e677a3f74445fbc4fa8c94ba98d_ref__rn_1056, ref List<IAvdeccEntity> __EKeyword__entities, ref Func<ulong, bool> __EKeyword__predicate, ref IEnumerator<ulong> TryExecuteInlineRegExpObject_ServerPushletOutputStream, ref ulong p, ref IAvdeccEntity p_m_u591f_____EntityCS_, ref EntityConfiguration __CUBE_CS__d__p, ref IEnumerator<IAvdeccConnection> __tryGetEntityConfiguration__, ref IAvdeccConnection connection, ref ClockDomain __type0g, ref ITalkerConfiguration __type_of_streamConfig, ref IDictionary<ushort, ulong> __Datalogic__streamLocks, ref IEnumerator<IAvdeccStream> __Union__foreach___text_1056, ref IAvdeccStream CS_avdeccStream2, ref List<IAvdeccEntity>.Enumerator _enumerator_b8bae5a7e15b46178112afb046bda2fd_Value_1056, ref IAvdeccEntity entity, ulong __invokeMethodConnect, ushort __methodParameterEngineers___64, RedundantAvdeccEntitiesController _this__rn_1056, ClockSourceFreq __MethodpeUnKnowIn__f___64, List<ulong> __invokeCompletedB)
        {
            __switchCorrect = 5;
            __finallyCorrect = 417;
        }

        /// <summary>
        /// Sets __methodIndex to 43 and ignores the controller enumerator, sender and event
        /// arguments.
        /// </summary>
        private static void AddExpressionsprimes(ref int __methodIndex, ref int __switchCorrect, ref int __finallyCorrect, Exception CaughtException, ref List<IAvdeccEntitiesController>.Enumerator _enumerator_a3134fd24aff4f20af5e83a7bee453b1_reg_ref_rn_1056, ref IAvdeccEntitiesController __invokeMember_t, RedundantAvdeccEntitiesController other, object sender, AvdeccControllerEventArgs e)
        {
            __methodIndex = 43;
        }

        /// <summary>
        /// Disposes the enumerator over the pending-operation set, sets __switchCorrect to 1, and
        /// returns the default value, which is null. Any dictionary being built is handed back
        /// through the RecomputeErr ref parameter, not through the return value.
        /// </summary>
        private static Dictionary<ulong, PendingOperationState> ScopeTreeMapNameToOID(ref int __methodIndex, ref int __switchCorrect, ref int __finallyCorrect, Exception CaughtException, ref Dictionary<ulong, PendingOperationState> RecomputeErr, ref HashSet<RedundantAvdeccEntitiesController.EntityPendingOperation>.Enumerator _enumerator_06442bec966a47b4bfbad2ca8894e0ab_ref__rn_1056, ref ulong NotNullMutiInterfaceId, ref string __flag_paramName__v__86, ref ulong _IncreaseAdd, RedundantAvdeccEntitiesController _this_)
        {
            _enumerator_06442bec966a47b4bfbad2ca8894e0ab_ref__rn_1056.Dispose();
            __switchCorrect = 1;
            Dictionary<ulong, PendingOperationState> __methodPModulesVersions2048StackTracefHashId = default;
            return __methodPModulesVersions2048StackTracefHashId;
        }

        /// <summary>
        /// Removes value from the controller's ro event with the same compare-and-swap pattern as
        /// the rs helper above. Here it first reads the field itself instead of starting from the
        /// caller's et.
        /// </summary>
        private static void getLeaseManagerPollTimeFileSystemSecurity(ref int __methodIndex, ref int __switchCorrect, ref int __finallyCorrect, ref EventHandler<IAvdeccEntity> et, ref EventHandler<IAvdeccEntity> num, ref EventHandler<IAvdeccEntity> __EKeyword__newArrays, RedundantAvdeccEntitiesController other, EventHandler<IAvdeccEntity> value)
        {
            // Reads the current delegate list once. Later steps compare against this snapshot
            // rather than re-reading the field.
            EventHandler<IAvdeccEntity> __EKeyword__value = other.ro;
            et = __EKeyword__value;
            EventHandler<IAvdeccEntity> __EKeyword__defaultValue = et;
            num = __EKeyword__defaultValue;
            // Builds the list without value. A handler that was never added leaves the delegate
            // unchanged, and removing the last handler yields null.
            EventHandler<IAvdeccEntity> currentValue = (EventHandler<IAvdeccEntity>)Delegate.Remove(num, value);
            __EKeyword__newArrays = currentValue;
            // The store into other.ro happens only if no other thread replaced the field since the
            // snapshot. The previous field value is returned into et.
            __EKeyword__value = Interlocked.CompareExchange(ref other.ro, __EKeyword__newArrays, num);
            et = __EKeyword__value;
            // Success (et equals num) gives 0 * -1 * -1 + 67 = 67. Failure gives -1 * -1 * -1 + 67
            // = 66, letting the caller repeat the removal.
            int _flag____MagicValueHash_D__DIRECTOARRAY___CRAZYHASH___MagicValueId7d3e7bb647f44a96b860a8ca09c65f86 = ((ReferenceEquals(et, num) ? 1 : 0) + -1) * -1 * -1 + 67;
            __methodIndex = _flag____MagicValueHash_D__DIRECTOARRAY___CRAZYHASH___MagicValueId7d3e7bb647f44a96b860a8ca09c65f86;
        }

        /// <summary>
        /// Passes the closure's talker and listeners, together with _dic, to the supplied
        /// replacement function and returns its result unchanged. talkerEntityId and the id
        /// sequence are not read here, so the closure must already hold the resolved talker and
        /// listeners.
        /// </summary>
        private static PreviewConnectChannelBasedResult setPercentNegativePatterngetSafeWaitHandle(ref int __methodIndex, ref int __switchCorrect, ref int __finallyCorrect, ref RedundantAvdeccEntitiesController.PreviewConnectClosure _fullTrust__7dc095fe19fb4d4a82e5d14ecb05e97e_object__, ref object __typeParameterEmbeddedNonGenericToGenericIEnumerator, RedundantAvdeccEntitiesController other, ulong talkerEntityId, IEnumerable<ulong> __injectionOpsViewportSize, IDictionary<uint, uint> _dic, Func<IAvdeccEntity, IEnumerable<IAvdeccEntity>, IDictionary<uint, uint>, PreviewConnectChannelBasedResult> replacement)
        {
            PreviewConnectChannelBasedResult valueImplicitResultProperty_0_ = replacement(_fullTrust__7dc095fe19fb4d4a82e5d14ecb05e97e_object__.talker, _fullTrust__7dc095fe19fb4d4a82e5d14ecb05e97e_object__.listeners, _dic);
            __switchCorrect = 0;
            return valueImplicitResultProperty_0_;
        }

        /// <summary>
        /// Returns the connection list collected in the ConnectionsClosure and sets __switchCorrect
        /// to 0. The entities closure, enumerator and entity sequence are not consulted.
        /// </summary>
        private static List<IAvdeccConnection> SorterObjectArrayMilliseconds(ref int __methodIndex, ref int __switchCorrect, ref int __finallyCorrect, Exception CaughtException, ref RedundantAvdeccEntitiesController.ConnectionsClosure outputAudioMapping, ref IEnumerator<ulong> _enumerator_9dd8b1668e29404e9bf8e18d8e5082d5_alexnetkeyBy_1056, ref RedundantAvdeccEntitiesController.EntitiesClosure __metaData_summaryOfType___, IEnumerable<IAvdeccEntity> PreferenceEighteen, RedundantAvdeccEntitiesController other)
        {
            List<IAvdeccConnection> connections = outputAudioMapping.connections;
            __switchCorrect = 0;
            return connections;
        }

        /// <summary>
        /// Creates a new closure for one entity id, stores it in the caller's ref variable, and
        /// asks the controller to run the closure's OnDiscoveredEntity callback for that id.
        /// </summary>
        private static void RemoveFullTrustAssemblyIsolatedStorageFilePermissionAttribute(ref int __methodIndex, ref int __switchCorrect, ref int __finallyCorrect, ref RedundantAvdeccEntitiesController.DiscoveredEntityActionClosure nullableDoubleValue, ulong __AngryVoidOfConstructor, RedundantAvdeccEntitiesController __DummyModuleAction___longtime)
        {
            RedundantAvdeccEntitiesController.DiscoveredEntityActionClosure nullableDoubleValueWithoutNull = new RedundantAvdeccEntitiesController.DiscoveredEntityActionClosure();
            nullableDoubleValue = nullableDoubleValueWithoutNull;
            // The id and owning controller are stored on the closure before the call.
            // OnDiscoveredEntity receives only the member controller and entity, so any use of the
            // id or owner inside it relies on these fields.
            nullableDoubleValue.entityId = __AngryVoidOfConstructor;
            nullableDoubleValue.owner = __DummyModuleAction___longtime;
            // PerformActionForDiscoveredEntity is called with the id held in the closure, so the
            // callback and the lookup refer to the same entity.
            __DummyModuleAction___longtime.PerformActionForDiscoveredEntity(nullableDoubleValue.entityId, new Action<IAvdeccEntitiesController, IAvdeccEntity>(nullableDoubleValue.OnDiscoveredEntity));
            __switchCorrect = 0;
        }

        /// <summary>
        /// Starts a firmware upgrade on the current member controller. It passes the entity's
        /// FirmwareUpgrade value, the image bytes, the progress reporter and the cancellation
        /// token.
        /// </summary>
        private static Task MethodNamegetProviderType(ref int __methodIndex, ref int __switchCorrect, ref int __finallyCorrect, Exception CaughtException, ref List<IAvdeccEntitiesController>.Enumerator _enumerator_3ab630201dd34c9c9def8358f27874ba_reg_ref_1056, ref IAvdeccEntitiesController eachControllerEntity, ref IAvdeccEntity entity, ref Task __InterfaceListCSTask, RedundantAvdeccEntitiesController other, ulong entityId, byte[] __methodConnecttData, IProgress<FirmwareUpgradeProgressData> progress_679656084387077ed01ad3142e38536e, CancellationToken cancellationToken)
        {
            // The task started here is handed back through __InterfaceListCSTask. The method's own
            // return value is the default, null, so callers must read the ref parameter to await
            // the upgrade.
            Task task = eachControllerEntity.PerformFirmwareUpgrade(entityId, entity.FirmwareUpgrade, __methodConnecttData, progress_679656084387077ed01ad3142e38536e, cancellationToken);
            __InterfaceListCSTask = task;
            // After the upgrade has been started, __switchCorrect is 5 and __finallyCorrect is
            // 464.
            __switchCorrect = 5;
            __finallyCorrect = 464;
            Task __EKeyword__result = default;
            return __EKeyword__result;
        }

        /// <summary>
        /// Starts a walk over the controller's member controllers and sets __methodIndex to 167.
        /// </summary>
        private static void CATEGORYINSTANCEArgRegKeyStrLenBug(ref int __methodIndex, ref int __switchCorrect, ref int __finallyCorrect, Exception CaughtException, ref List<IAvdeccEntitiesController>.Enumerator _enumerator_e01326900d0a4fc48138d861e09725da_UnixSeconds, ref IAvdeccEntitiesController enumerator, RedundantAvdeccEntitiesController other, bool __CET_start_notifyEntityUpdate)
        {
            // List<T>.Enumerator is a struct, so it is copied into the caller's ref variable.
            // Later MoveNext calls must be made on that variable, not on a copy, to keep the
            // position.
            List<IAvdeccEntitiesController>.Enumerator __EKeyword__enumerator = other._controllers.GetEnumerator();
            _enumerator_e01326900d0a4fc48138d861e09725da_UnixSeconds = __EKeyword__enumerator;
            __methodIndex = 167;
        }

        /// <summary>
        /// Re-raises a member controller's entity update as an update from the redundant
        /// controller. The entity is replaced with the result of GetMergedEntity for the sending
        /// controller, and the property name is kept as received.
        /// </summary>
        private static void AddCountGetNestedTypes(ref int __methodIndex, ref int __switchCorrect, ref int __finallyCorrect, ref IAvdeccEntitiesController sender, ref object __typeParameterEmbeddedNonGenericToGenericIEnumerator, object __ArrangementModel___64, EntityUpdatedEventArgs e, RedundantAvdeccEntitiesController other)
        {
            // The handler is copied to a local before the null test. A concurrent unsubscribe that
            // sets rq to null then cannot cause a null call between the test and the invocation.
            EventHandler<EntityUpdatedEventArgs> EntityUpdated = other.rq;
            // With no subscribers, nothing is raised and __switchCorrect is still set to 0.
            if (EntityUpdated == null)
            {
                __switchCorrect = 0;
                return;
            }
            // other is passed as the event sender, so subscribers see the redundant controller
            // rather than the member controller. The merged entity is built from the ref sender,
            // not from the object argument.
            EntityUpdated(other, new EntityUpdatedEventArgs(other.GetMergedEntity(sender, e.Entity), e.PropertyName));
            __switchCorrect = 0;
        }

        /// <summary>
        /// Returns the member controller currently held in eachControllerEntity and sets
        /// __switchCorrect to 0. The entity id and enumerator arguments are not checked here.
        /// </summary>
        private static IAvdeccEntitiesController GetFileForced(ref int __methodIndex, ref int __switchCorrect, ref int __finallyCorrect, Exception CaughtException, ref List<IAvdeccEntitiesController>.Enumerator _enumerator_e98294d910aa46b3ac26cad90888f78a_reg_ref_1056, ref IAvdeccEntitiesController enumerator, ref IAvdeccEntitiesController eachControllerEntity, RedundantAvdeccEntitiesController other, ulong __invokeMethodConnectT)
        {
            IAvdeccEntitiesController controllerOwner = eachControllerEntity;
            __switchCorrect = 0;
            return controllerOwner;
        }

        /// <summary>
        /// Begins enumerating the member controllers for the firmware-upgrade path, sets
        /// __methodIndex to 456, and returns null. The upgrade itself is not started in this step.
        /// </summary>
        private static Task PidgetIsNull(ref int __methodIndex, ref int __switchCorrect, ref int __finallyCorrect, Exception CaughtException, ref List<IAvdeccEntitiesController>.Enumerator _enumerator_9bc7b7bc0567446cb1e999756cd2b8ee_reg_ref_1056, ref IAvdeccEntitiesController eachControllerEntity, ref IAvdeccEntity entity, ref Task __InterfaceListCSTask, RedundantAvdeccEntitiesController other, ulong entityId, byte[] __methodConnecttData, IProgress<FirmwareUpgradeProgressData> progress_679656084387077ed01ad3142e38536e, CancellationToken cancellationToken)
        {
            // As with other List enumerators, the struct is stored in the ref parameter so the
            // caller keeps advancing the same instance.
            List<IAvdeccEntitiesController>.Enumerator _enumerator_f7a65bb5ad5e487cbf16b422ebe27f7c_ble = other._controllers.GetEnumerator();
            _enumerator_9bc7b7bc0567446cb1e999756cd2b8ee_reg_ref_1056 = _enumerator_f7a65bb5ad5e487cbf16b422ebe27f7c_ble;
            __methodIndex = 456;
            Task __EKeyword__FinalInitializeAdd_CoNotifySysUpdateVal_Continue = default;
            return __EKeyword__FinalInitializeAdd_CoNotifySysUpdateVal_Continue;
        }

        /// <summary>
        /// Sets __switchCorrect to 3 and returns the default value of
        /// CalculateChannelsDisconnectedResult. The connection, configuration, mapping and entity
        /// arguments are not read or filled in.
        /// </summary>
        private static RedundantAvdeccEntitiesController.CalculateChannelsDisconnectedResult getMutexRootDirectory(ref int __methodIndex, ref int __switchCorrect, ref int __finallyCorrect, Exception CaughtException, ref List<IAvdeccConnection> _hashSet_f98927fc09c94d2eb21a75bbb58b08cb_ref_1056, ref Dictionary<ulong, IEntityConfiguration> _dictionary_47c32269772d45fe963f0f1bf7efcca2_remote_1056, ref Dictionary<ulong, List<ChannelMapping>> unaffecduleURL_, ref IEnumerator<IAvdeccEntity> swSpeedFlagComfirm, ref IAvdeccEntity sender, ref IEntityConfiguration swShutdownFlag, ref ListenerConfiguration swLoginCancelFlag, ref DisconnectChannelsResult resources, IEnumerable<IAvdeccEntity> swLoginTryAccountSubType, RedundantAvdeccEntitiesController other, IEnumerable<uint> removeClassName)
        {
            __switchCorrect = 3;
            RedundantAvdeccEntitiesController.CalculateChannelsDisconnectedResult valueRemoveKey_0_default = default;
            return valueRemoveKey_0_default;
        }

        /// <summary>
        /// Only sets __switchCorrect to 0. The rq event field is not modified, and value is not
        /// used.
        /// </summary>
        private static void valueSxSRequirements(ref int __methodIndex, ref int __switchCorrect, ref int __finallyCorrect, ref EventHandler<EntityUpdatedEventArgs> et, ref EventHandler<EntityUpdatedEventArgs> num, ref EventHandler<EntityUpdatedEventArgs> __EKeyword__newArrays, RedundantAvdeccEntitiesController other, EventHandler<EntityUpdatedEventArgs> value)
        {
            __switchCorrect = 0;
        }

        /// <summary>
        /// Clears every state held by the controller's _loadEntityDataStateMachine and then sets
        /// __switchCorrect to 4. The id sequence, entity and reset options passed in do not limit
        /// what ClearAll removes.
        /// </summary>
        private static void SerializationMissingKeysGenericAcl(ref int __methodIndex, ref int __switchCorrect, ref int __finallyCorrect, Exception CaughtException, ref IEnumerator<ulong> localEnumarator, ref ulong entityId, ref IAvdeccEntity __methodConnecttEntity, IEnumerable<ulong> __OpcodeComputedLabelding_k, RedundantAvdeccEntitiesController other, ResetPreloadEntityDataOptions __RulesxFormatResult__mySized)
        {
            other._loadEntityDataStateMachine.ClearAll();
            __switchCorrect = 4;
        }

        /// <summary>
        /// Takes the current id from the entity-id enumerator and chooses the next index by whether
        /// the controller can resolve an entity for it.
        /// </summary>
        private static void NoClipboardRegisterObjectBound(ref int __methodIndex, ref int __switchCorrect, ref int __finallyCorrect, Exception CaughtException, ref List<ulong>.Enumerator _enumerator_522ae678d228471b9659ed29d286af46_reg_ref_1056, ref ulong returns0, List<ulong> entityIds, RedundantAvdeccEntitiesController other)
        {
            // Current is only meaningful after a MoveNext that returned true. The caller must
            // advance the enumerator before this step.
            ulong __CS_int__Val_Property__FileAttribute__rn_Getter_PnSrc__ = _enumerator_522ae678d228471b9659ed29d286af46_reg_ref_1056.Current;
            returns0 = __CS_int__Val_Property__FileAttribute__rn_Getter_PnSrc__;
            // A found entity gives (1 + 0) * 1 + 480 = 481, and an unknown id gives 480.
            int offset__IdentifierCommitIfTest___wokaoqilenanzhenzixing_ID__1000_ = ((other.GetEntity(returns0) != null ? 1 : 0) + 0) * 1 + 480;
            __methodIndex = offset__IdentifierCommitIfTest___wokaoqilenanzhenzixing_ID__1000_;
        }

        /// <summary>
        /// Sets __switchCorrect to 5 and __finallyCorrect to 56. The controller enumerator, sender
        /// and event arguments are ignored.
        /// </summary>
        private static void StrongNameKeyInstallSTORECATEGORYINSTANCE(ref int __methodIndex, ref int __switchCorrect, ref int __finallyCorrect, Exception CaughtException, ref List<IAvdeccEntitiesController>.Enumerator _enumerator_68a3caaf3099465daaa9d1b2eea05c53_ref_, ref IAvdeccEntitiesController eachControllerEntity, RedundantAvdeccEntitiesController other, object sender, AvdeccControllerEventArgs e)
        {
            __switchCorrect = 5;
            __finallyCorrect = 56;
        }

        /// <summary>
        /// Sets __methodIndex to 525 and leaves every channel-mapping, stream-index, entity-id and
        /// span argument unchanged.
        /// </summary>
        private static void OFFSETUNKNOWNBeginChildren(ref int __methodIndex, ref int __switchCorrect, ref int __finallyCorrect, Exception CaughtException, ref RedundantAvdeccEntitiesController.RelativeChannelMappingsClosure outputFormatOptions, ref IAvdeccEntity entity1, ref object __typeParameterEmbeddedNonGenericToGenericIEnumerator, ref HashSet<ushort> hashSet_f1a9900bc4014cdab3b9965169dba965_const__1056, ref HashSet<ushort> streamIndexes, ref HashSet<ushort>.Enumerator _enumerator_6e2d31d20c8942679d07af28515a64c3_Key__, ref ushort returns1, ref List<IAvdeccConnection> connections, ref ushort returns4, ref HashSet<ulong> entityIds, ref IEntityConfiguration __methodConnecttEntityConfiguration, ref IAutomationLayer MapCast, ref ulong returns8, ref IEntityConfiguration __EKeyword__entityConfiguration, ref ulong returns11, ref HashSet<ulong> entityIds_getAvailable_, ref int _index_1__2021_btn, ref List<ulong> entityIds1, ref Span<ulong> span_0_Transform_1056, ref int count, ref HashSet<ulong>.Enumerator _enumerator_a58ac26e26f041dea419a361bf8f10c7_remote_1056, ref ulong next, RedundantAvdeccEntitiesController other, ulong talkerEntityId, IEnumerable<RelativeChannelMapping> relativeChannelMappings)
        {
            __methodIndex = 525;
        }

        /// <summary>
        /// Advances the entity-id enumerator once and derives the next index from whether another
        /// id was available.
        /// </summary>
        private static void IsAnsiClassGetParameters(ref int __methodIndex, ref int __switchCorrect, ref int __finallyCorrect, Exception CaughtException, ref IEnumerator<ulong> coderFunctionTryEnumerator, ref ulong entityId, ref IAvdeccEntity entity, IEnumerable<ulong> __ConstantFoldedValueProperty_rn_, RedundantAvdeccEntitiesController other, ResetPreloadEntityDataOptions options)
        {
            // MoveNext returning true gives 1 * -2 + 304 = 302. An exhausted or empty sequence
            // gives 304.
            int _flag__coderFunctionTryEnumerator_MoveNext_ = (coderFunctionTryEnumerator.MoveNext() ? 1 : 0) * -2 + 304;
            __methodIndex = _flag__coderFunctionTryEnumerator_MoveNext_;
        }

        /// <summary>
        /// Disposes the List&lt;IAvdeccEntity&gt; enumerator held in the ref parameter and sets
        /// __switchCorrect to 3. The clock-domain closure, stream locks and other arguments are not
        /// touched.
        /// </summary>
        private static void AvailableWaitHandlegetHasElementType(ref int __methodIndex, ref int __switchCorrect, ref int __finallyCorrect, Exception CaughtException, ref RedundantAvdeccEntitiesController.ClockDomainClosure _qOverIndexTryElementFileInfoAsyncVar_object_451a887b4d1646ac92faf0366958a4e2_property__, ref object __typeParameterEmbeddedNonGenericToGenericIEnumerator, ref IAvdeccEntity _avdeccEntity_2f346fd59bbd4eefaa2bc69abfc76c8b_names, ref List<IAvdeccEntity> entities, ref Func<ulong, bool> _closure_9b4a58dafd9d40d9b1b03114ac0fbd85_ThisUp, ref IEnumerator<ulong> _enumerator_8195211e45484e7080bcc2f4d405ebfb_CONTINUE_2016___, ref ulong __invokeMethodp, ref IAvdeccEntity entity, ref EntityConfiguration entityConfiguration, ref IEnumerator<IAvdeccConnection> returns, ref IAvdeccConnection connection, ref ClockDomain fg, ref ITalkerConfiguration fh, ref IDictionary<ushort, ulong> streamLocks, ref IEnumerator<IAvdeccStream> __PropertyWeightManipulationProviders__2000_alert, ref IAvdeccStream stream, ref List<IAvdeccEntity>.Enumerator _enumerator_5f29d9c82faa47eb91df47f1e880f54b_priv_ref__rn_1056, ref IAvdeccEntity entity___k, ulong __methodParameterPassword, ushort _streamIndex, RedundantAvdeccEntitiesController _this__rn_1056, ClockSourceFreq __methodParameterActionsetSystemAclF, List<ulong> fE)
        {
            _enumerator_5f29d9c82faa47eb91df47f1e880f54b_priv_ref__rn_1056.Dispose();
            __switchCorrect = 3;
        }

        /// <summary>
        /// Sets __switchCorrect to 5 and __finallyCorrect to 463, and returns null. No upgrade is
        /// started and __InterfaceListCSTask is not assigned.
        /// </summary>
        private static Task ProfileSingleProcessGetCompareInfo(ref int __methodIndex, ref int __switchCorrect, ref int __finallyCorrect, Exception CaughtException, ref List<IAvdeccEntitiesController>.Enumerator _enumerator_8d30dac3f3874f6a97bc27877c0d861a_Result__rn_, ref IAvdeccEntitiesController eachControllerEntity, ref IAvdeccEntity entity, ref Task __InterfaceListCSTask, RedundantAvdeccEntitiesController other, ulong entityId, byte[] __methodConnecttData, IProgress<FirmwareUpgradeProgressData> progress_679656084387077ed01ad3142e38536e, CancellationToken cancellationToken)
        {
            __switchCorrect = 5;
            __finallyCorrect = 463;
            Task __EKeyword__UI_UX_result = default;
            return __EKeyword__UI_UX_result;
        }

        /// <summary>
        /// Only sets __methodIndex to 573. The audio-unit closure, predicates, enumerators and
        /// stream locks are left as passed.
        /// </summary>
        private static void setEventChannelTypeGetTypeInfoInstance(ref int __methodIndex, ref int __switchCorrect, ref int __finallyCorrect, Exception CaughtException, ref RedundantAvdeccEntitiesController.AudioUnitClosure qCScssertBool, ref IAudioUnit p, ref bool _flag__Any_rn_1056, ref Func<IAvdeccStream, bool> _predicate_dadd44b018e64b49b828bfb3af37c3dd_Pid___EntityEntity, ref IEnumerator<IAvdeccStream> saveSmartViewWgt, ref RedundantAvdeccEntitiesController.StreamLocksClosure outputStreamByteConvert, ref Func<ushort, bool> streamConfigs, IAvdeccEntity p_m_x, uint _toBeProcessParamsDataaak_arrays, RedundantAvdeccEntitiesController _this__rn_1056, IDictionary<ushort, ulong> streamLocks)
        {
            __methodIndex = 573;
        }

        /// <summary>
        /// Sets __switchCorrect to 3 and __finallyCorrect to 108, then returns null rather than a
        /// collection. The entity dictionary and enumerators are not read.
        /// </summary>
        private static ReadOnlyCollection<IAvdeccEntity> IBindableVectorInterface(ref int __methodIndex, ref int __switchCorrect, ref int __finallyCorrect, Exception CaughtException, ref Dictionary<string, IAvdeccEntity> dictionary_08051cca0df940ca869f98537ab6e072_alert, ref List<IAvdeccEntitiesController>.Enumerator _enumerator_059f6d3899214d45b7e6fea8a6b5612a_reg_int_1056, ref IEnumerator<IAvdeccEntity> _enumerator_e00dc45e4c0f43be8708f9ac99124d07_reg_ref_1056, ref IAvdeccEntity entity, RedundantAvdeccEntitiesController other)
        {
            __switchCorrect = 3;
            __finallyCorrect = 108;
            ReadOnlyCollection<IAvdeccEntity> __EKeyword__entityCopyData_MayBeENtityIdsC = default;
            return __EKeyword__entityCopyData_MayBeENtityIdsC;
        }

        /// <summary>
        /// Advances the member-controller enumerator and picks the next index from the outcome.
        /// </summary>
        private static void ReadLineAsyncCancellationToken(ref int __methodIndex, ref int __switchCorrect, ref int __finallyCorrect, Exception CaughtException, ref Exception __EKeyword__inner_1056, ref List<IAvdeccEntitiesController>.Enumerator first_8b8e4cb8f12c4b6792a10c3cba4f012f_returns_rn_1056, ref IAvdeccEntitiesController controller_igc_First_rn_1056, ref IAvdeccEntity qq_Property_4e63b3204d0d4a2282e5b6e9fa59813d___obj__1056, ref AvdeccOperationTimeoutException UBttonPoolDetail1399, ref object __typeParameterEmbeddedNonGenericToGenericIEnumerator, RedundantAvdeccEntitiesController other, ulong entityId, Action<IAvdeccEntitiesController, IAvdeccEntity> action)
        {
            // A further controller gives 1 * -6 + 143 = 137. Running past the last controller
            // gives 143.
            int _flag_move_next_ = (first_8b8e4cb8f12c4b6792a10c3cba4f012f_returns_rn_1056.MoveNext() ? 1 : 0) * -6 + 143;
            __methodIndex = _flag_move_next_;
        }

        /// <summary>
        /// Handles one entry of the id-to-controller dictionary. It unlocks that entity on its
        /// controller, stops the controller's locked pending operation for the same id, and then
        /// advances to the next entry.
        /// </summary>
        private static void getIsNetFxLegacyManagedDeflateStreamDecoderFallbackBuffer(ref int __methodIndex, ref int __switchCorrect, ref int __finallyCorrect, Exception CaughtException, ref object __typeParameterEmbeddedNonGenericToGenericIEnumerator, ref bool _flag__NONE___2018__rice__QuickMode, ref Dictionary<ulong, IAvdeccEntitiesController> entry, ref IEnumerator<ulong> TryExecuteInlineRegExpObject, ref ulong __methodParameterSetActionsetSystemAcl, ref IAvdeccEntitiesController __methodParameterProvideToens, ref Dictionary<ulong, IAvdeccEntitiesController>.Enumerator this__D__asm__bg, ref KeyValuePair<ulong, IAvdeccEntitiesController> Idx, ref ulong key, ref IAvdeccEntitiesController controller, ref ulong __methodParameterComputePasswordMagic, bool __flag_paramName_b__rn_392, IEnumerable<ulong> __EKeyword__t__rn_72, Action start, RedundantAvdeccEntitiesController other)
        {
            // Dictionary<TKey, TValue>.Enumerator is a struct passed by ref, so Current and the
            // MoveNext below act on the caller's enumerator.
            KeyValuePair<ulong, IAvdeccEntitiesController> current = this__D__asm__bg.Current;
            Idx = current;
            // Deconstruct splits the pair into the entity id and the controller that holds the
            // lock for it.
            Idx.Deconstruct(out key, out controller);
            ulong entityId = key;
            __methodParameterComputePasswordMagic = entityId;
            // The unlock is sent to the controller mapped to this id in the dictionary, not to
            // every member controller.
            controller.Unlock(__methodParameterComputePasswordMagic);
            // StopPerformOnLockedPendingOperation runs on the redundant controller with the same
            // id.
            other.StopPerformOnLockedPendingOperation(__methodParameterComputePasswordMagic);
            // More entries give 1 * -2 + 234 = 232, and the end of the dictionary gives 234.
            // Removing dictionary entries during this walk would make MoveNext throw.
            int offset__IdentifierCommitJavascritsIfTest___wokaoqilenanzhenzixing_ID__2000__Id9be1effbc6d443f98964b8cf3454d288 = (this__D__asm__bg.MoveNext() ? 1 : 0) * -2 + 234;
            __methodIndex = offset__IdentifierCommitJavascritsIfTest___wokaoqilenanzhenzixing_ID__2000__Id9be1effbc6d443f98964b8cf3454d288;
        }

        /// <summary>
        /// Sets __switchCorrect to 3 and __finallyCorrect to 184. No connection, grouping,
        /// configuration or string-handler argument is read.
        /// </summary>
        private static void StreamWrapperoptions(ref int __methodIndex, ref int __switchCorrect, ref int __finallyCorrect, Exception CaughtException, ref object __typeParameterEmbeddedNonGenericToGenericIEnumerator, ref bool __flag_hextravities_error_coding_nnn_l_ref_errorjjupypy_error_code__, ref List<IAvdeccConnection>.Enumerator _enumerator_7954d1f87f6a4e11bef6c305152e3526_result_rn_1056, ref IAvdeccConnection __EKeyword__fi, ref IEnumerator<IGrouping<ulong, IAvdeccConnection>> nonEncryptdeListenerAll, ref IGrouping<ulong, IAvdeccConnection> connectionsGrouping, ref IAvdeccEntity entity, ref EntityConfiguration entityConfiguration, ref ListenerConfiguration listenerConfiguration, ref IEnumerator<IAvdeccConnection> _enumerator_e34a25546dab49e6922f449702b082c2_Interchangeletspeakkingspyeye_Basic_1056, ref IAvdeccConnection withConfigurationOrTalker, ref DefaultInterpolatedStringHandler valueRemoveKey_0_handler, ref object __methodParameterfieldValue, ref string valueRemoveKey_0, List<IAvdeccConnection> __FinallyEG___Connection__rn_1056, RedundantAvdeccEntitiesController other)
        {
            __switchCorrect = 3;
            __finallyCorrect = 184;
        }

        /// <summary>
        /// Disposes the relative channel mapping enumerator and sets __switchCorrect to 4. The
        /// talker ids, stream dictionaries and listener state configuration are left as they were.
        /// </summary>
        private static void SecurityPermissionFlagRemotingConfiguration(ref int __methodIndex, ref int __switchCorrect, ref int __finallyCorrect, Exception CaughtException, ref object __typeParameterEmbeddedNonGenericToGenericIEnumerator, ref IEnumerator<ulong> ScavengeHashSetEnumerator, ref ulong returns16, ref IAvdeccEntity entity, ref EntityConfiguration entityConfiguration, ref IListenerConfiguration __methodConnecttListenerConfiguration, ref IEnumerator<RelativeChannelMapping> _enumerator_4fe65358d38f4ac29df8bb2260e54066_reg_ref_1056, ref RelativeChannelMapping channelMapping, ref AudioClusterDynamic audioCluster, ref ChannelMapping topicChannelMapping, ref Dictionary<ushort, TalkerStreamId>.Enumerator streamNames_1056CS, ref KeyValuePair<ushort, TalkerStreamId> _struct_dafd50bf8f07486999fb249bdf7d61f1_block_1056_Obj__rn_1056, ref ushort streamIndex, ref TalkerStreamId talkerStreamId, ref ushort __CS__streamIndex_1056, ref TalkerStreamId fY, RedundantAvdeccEntitiesController other, IEnumerable<ulong> talkerEntityIds, ref ListenerStateConfiguration listenerStateConfiguration)
        {
            _enumerator_4fe65358d38f4ac29df8bb2260e54066_reg_ref_1056.Dispose();
            __switchCorrect = 4;
        }
    }
}
