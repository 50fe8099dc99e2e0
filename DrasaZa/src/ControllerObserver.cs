using System;
using la.avdecc;
using la.avdecc.controller;
using la.avdecc.entity.model;
using NLog;

namespace DrasaZa
{
  public abstract class ControllerObserver : Controller.DefaultedObserver
  {
    public virtual void ForgetEntity(UInt64 entityId, AvdeccEntity avdeccEntity)
    {
    }

    public virtual Logger Logger => LogManager.GetLogger(GetType().FullName);

    protected static bool IsMilan(ControlledEntity controlledEntity)
    {
      return controlledEntity.getMilanCompatibilityVersion().getValue() >= 0x01000000u;
    }

    protected internal static bool IsMilanTalkerOrListener(ControlledEntity controlledEntity)
    {
      return IsMilan(controlledEntity) && (IsTalker(controlledEntity) || IsListener(controlledEntity));
    }

    protected internal static bool IsMilanTalkerOrListener(AvdeccEntity? avdeccEntity)
    {
      return avdeccEntity != null && avdeccEntity.Milan != ControllerServiceModel.Datastore.Model.MilanConformance.NotSupported && (avdeccEntity.IsTalker || avdeccEntity.IsListener);
    }

    protected internal static bool IsTalker(ControlledEntity controlledEntity)
    {
      return controlledEntity.getEntity().getTalkerCapabilities().test(la.avdecc.entity.TalkerCapability.Implemented);
    }

    protected internal static bool IsListener(ControlledEntity controlledEntity)
    {
      return controlledEntity.getEntity().getListenerCapabilities().test(la.avdecc.entity.ListenerCapability.Implemented);
    }

    protected internal static bool IsController(ControlledEntity controlledEntity)
    {
      return controlledEntity.getEntity().getControllerCapabilities().test(la.avdecc.entity.ControllerCapability.Implemented);
    }

    protected static UInt64 GetEntityId(ControlledEntity controlledEntity)
    {
      la.avdecc.UniqueIdentifier entityId = controlledEntity.getEntity().getEntityID();
      if (entityId.isValid() && entityId != la.avdecc.UniqueIdentifier.getNullUniqueIdentifier())
      {
        return entityId.getValue();
      }
      return 0;
    }

    protected static string ControllerIdToHex(Controller controller)
    {
      return ControllerServiceModel.Utils.EntityIdToHex(controller.getControllerEID().getValue());
    }

    #region Controller.Observer overrides
    public override void onAvailableChanged(Controller controller, ControlledEntity controlledEntity)
    {
#if TRACE
      Logger.Trace("===== OnAvailableChanged: {0} {1}", ControllerServiceModel.Utils.UInt64ToHex(controlledEntity.getEntity().getEntityID().getValue()), controlledEntity.getEntity().getAvailableIndex());
#endif
    }

    public override void onControlValuesChanged(Controller controller, ControlledEntity controlledEntity)
    {
#if TRACE
      la.avdecc.UniqueIdentifier targetEID = la.avdecc.UniqueIdentifier.getNullUniqueIdentifier();
      bool ret = controlledEntity.getPrimaryAemSupported(ref targetEID);

      if (ret)
      {
        Logger.Trace("OnControlValuesChanged: targetEID {0} on control or identify", ControllerServiceModel.Utils.UInt64ToHex (targetEID.getValue()));
      }
      else
      {
        Logger.Trace("OnControlValuesChanged: controlledEntity (no identify)");
      }
#endif
    }

    public override void onStreamRunningChanged(Controller controller, ControlledEntity controlledEntity, la.avdecc.entity.EntityDescriptor.StreamIndex streamIndex)
    {
#if TRACE
      Logger.Trace("onStreamRunningChanged: {0} {1:x}", ControllerServiceModel.Utils.UInt64ToHex (controlledEntity.getEntity().getEntityID().getValue()), streamIndex.getValue());
#endif
    }

    public override void onOperationStatus(Controller controller, ControlledEntity controlledEntity, la.avdecc.UniqueIdentifier operationID, la.avdecc.entity.EntityDescriptor.DescriptorType descriptorType, la.avdecc.entity.EntityDescriptor.DescriptorIndex descriptorIndex, byte percentComplete)
    {
#if TRACE
      Logger.Trace("onOperationStatus: {0} {1}", ControllerServiceModel.Utils.UInt64ToHex (controlledEntity.getEntity().getEntityID().getValue()), percentComplete);
#endif
    }

    #region Acquire
    public override void onOperationCompleted(Controller controller, UInt64 entityID, ushort descriptorType, ushort descriptorIndex, byte ownerType, byte operationType, bool success)
    {
#if TRACE
      Logger.Trace("onOperationCompleted: {0} {1}", ControllerServiceModel.Utils.UInt64ToHex (entityID), descriptorType);
#endif
    }
    #endregion

    #region Lock
    public override void onOperationCompleted(Controller controller, la.avdecc.controller.ControlledEntity controlledEntity, byte operationType, bool success, byte ownerType, la.avdecc.UniqueIdentifier lockingEntityID, byte descriptorType, ushort descriptorIndex)
    {
#if TRACE
      Logger.Trace("onOperationCompleted: {0} = {1} {2} {3} {4} {5} {6}",
                  ControllerServiceModel.Utils.UInt64ToHex (controlledEntity.getEntity().getEntityID().getValue()),
                  lockingEntityID.toString(),
                  operationType,
                  descriptorType,
                  descriptorIndex,
                  success,
                  ownerType);
#endif
    }

    #endregion Lock

    #region Register
    public override void onOperationCompleted(Controller controller, UInt64 entityID, int status)
    {
#if TRACE
      Logger.Trace("onOperationCompleted {0} {1}", ControllerServiceModel.Utils.UInt64ToHex (entityID), status);
#endif
    }
    #endregion Register
    #endregion Controller.Observer overrides

    #region Data store callbacks
    // The controller's callbacks, handed on in the form the data stores handle them.

    /// <summary>Told before the observer is moved from one controller to another (online, offline).</summary>
    protected virtual void ControllerStateChanging(Controller? oldController, Controller? newController) { }

    /// <summary>Told after the observer was moved from one controller to another.</summary>
    protected virtual void ControllerStateChanged(Controller? oldController, Controller? newController) { }

    internal void NotifyControllerStateChanging(Controller? oldController, Controller? newController) => ControllerStateChanging(oldController, newController);

    internal void NotifyControllerStateChanged(Controller? oldController, Controller? newController) => ControllerStateChanged(oldController, newController);

    protected virtual void OnEntityOnline(Controller controller, ControlledEntity entity) { }
    protected virtual void OnEntityOffline(Controller controller, UInt64 entityId) { }
    protected virtual void OnEntityCapabilitiesChanged(Controller controller, UInt64 entityId) { }
    protected virtual void OnIdentificationStarted(Controller controller, ControlledEntity entity) { }
    protected virtual void OnIdentificationStopped(Controller controller, ControlledEntity entity) { }
    protected virtual void OnCompatibilityFlagsChanged(Controller controller, ControlledEntity entity, ControlledEntity.CompatibilityFlags compatibilityFlags) { }
    protected virtual void OnLockStateChanged(Controller controller, ControlledEntity entity, la.avdecc.controller.model.LockState lockState, la.avdecc.UniqueIdentifier lockingControllerId) { }
    protected virtual void OnClockDomainNameChanged(Controller controller, ControlledEntity entity, ushort clockDomainIndex, AvdeccFixedString name) { }
    protected virtual void OnNameChanged(UInt64 entityID, ControllerServiceModel.Datastore.Model.ControlledEntityDescriptorField descriptorType, ushort descriptorIndex, AvdeccFixedString name) { }
    protected virtual void OnStreamNameChanged(Controller controller, ControlledEntity entity, StreamType streamType, ushort streamIndex, AvdeccFixedString name) { }
    protected virtual void OnConfigurationNameChanged(Controller controller, ControlledEntity entity, ushort configurationIndex, AvdeccFixedString configurationName) { }
    protected virtual void OnStreamFormatChanged(Controller controller, ControlledEntity entity, StreamType streamType, ushort streamIndex, StreamFormat streamFormat) { }
    protected virtual void OnStreamIdentificationChanged(Controller controller, ControlledEntity entity, StreamType streamType, ushort streamIndex, AvdeccFixedString sid) { }
    protected virtual void OnAvbInterfaceLinkUp(Controller controller, ControlledEntity entity, ushort avbInterfaceIndex) { }
    protected virtual void OnAvbInterfaceLinkDown(Controller controller, ControlledEntity entity, ushort avbInterfaceIndex) { }
    protected virtual void OnAvbInterfaceInfoChanged(Controller controller, ControlledEntity entity, ushort avbInterfaceIndex, AvbInterfaceInfo info) { }
    protected virtual void OnStreamInputInfoChanged(Controller controller, ControlledEntity entity, ushort streamIndex, StreamInfo info) { }
    protected virtual void OnSystemUniqueIDChanged(Controller controller, ControlledEntity entity, la.avdecc.UniqueIdentifier systemUniqueID, AvdeccFixedString systemName) { }
    protected virtual void OnMediaClockChainChanged(Controller controller, ControlledEntity entity, ushort clockDomainIndex, la.avdecc.controller.model.MediaClockChainDeque mediaClockChain) { }
    protected virtual void OnStreamOutputInfoChanged(Controller controller, ControlledEntity entity, ushort streamIndex, StreamInfo info) { }
    protected virtual void OnStreamOutputStarted(Controller controller, ControlledEntity entity, ushort streamIndex) { }
    protected virtual void OnStreamOutputStopped(Controller controller, ControlledEntity entity, ushort streamIndex) { }
    protected virtual void OnAudioUnitSamplingRateChanged(Controller controller, ControlledEntity entity, ushort audioUnitIndex, SamplingRate samplingRate) { }
    protected virtual void OnClockSourceChanged(Controller controller, ControlledEntity entity, ushort clockDomainIndex, ushort clockSourceIndex) { }
    protected virtual void OnAvbInterfaceCountersRefreshed(Controller controller, string entityId, ushort index, AvbInterfaceCounters counters) { }
    protected virtual void OnClockDomainCountersRefreshed(Controller controller, string entityId, ushort index, ClockDomainCounters counters) { }
    protected virtual void OnStreamInputCountersRefreshed(Controller controller, string entityId, ushort index, StreamInputCounters counters) { }
    protected virtual void OnStreamOutputCountersRefreshed(Controller controller, string entityId, ushort index, StreamOutputCounters counters) { }

    public override void onEntityOnline(Controller controller, ControlledEntity entity) => OnEntityOnline(controller, entity);

    public override void onEntityOffline(Controller controller, ControlledEntity entity) => OnEntityOffline(controller, GetEntityId(entity));

    public override void onEntityCapabilitiesChanged(Controller controller, ControlledEntity entity) => OnEntityCapabilitiesChanged(controller, GetEntityId(entity));

    public override void onIdentificationStarted(Controller controller, ControlledEntity entity) => OnIdentificationStarted(controller, entity);

    public override void onIdentificationStopped(Controller controller, ControlledEntity entity) => OnIdentificationStopped(controller, entity);

    public override void onCompatibilityChanged(Controller controller, ControlledEntity entity, ControlledEntity.CompatibilityFlags compatibilityFlags, MilanVersion milanCompatibilityVersion) => OnCompatibilityFlagsChanged(controller, entity, compatibilityFlags);

    public override void onLockStateChanged(Controller controller, ControlledEntity entity, la.avdecc.controller.model.LockState lockState, la.avdecc.UniqueIdentifier lockingControllerId) => OnLockStateChanged(controller, entity, lockState, lockingControllerId);

    public override void onClockDomainNameChanged(Controller controller, ControlledEntity entity, ushort configurationIndex, ushort clockDomainIndex, AvdeccFixedString clockDomainName) => OnClockDomainNameChanged(controller, entity, clockDomainIndex, clockDomainName);

    public override void onEntityNameChanged(Controller controller, ControlledEntity entity, AvdeccFixedString entityName) =>
      OnNameChanged(GetEntityId(entity), ControllerServiceModel.Datastore.Model.ControlledEntityDescriptorField.Entity, 0, entityName);

    public override void onAudioClusterNameChanged(Controller controller, ControlledEntity entity, ushort configurationIndex, ushort audioClusterIndex, AvdeccFixedString audioClusterName) =>
      OnNameChanged(GetEntityId(entity), ControllerServiceModel.Datastore.Model.ControlledEntityDescriptorField.AudioCluster, audioClusterIndex, audioClusterName);

    public override void onConfigurationNameChanged(Controller controller, ControlledEntity entity, ushort configurationIndex, AvdeccFixedString configurationName) => OnConfigurationNameChanged(controller, entity, configurationIndex, configurationName);

    public override void onStreamInputNameChanged(Controller controller, ControlledEntity entity, ushort configurationIndex, ushort streamIndex, AvdeccFixedString streamName) => OnStreamNameChanged(controller, entity, StreamType.Input, streamIndex, streamName);

    public override void onStreamOutputNameChanged(Controller controller, ControlledEntity entity, ushort configurationIndex, ushort streamIndex, AvdeccFixedString streamName) => OnStreamNameChanged(controller, entity, StreamType.Output, streamIndex, streamName);

    public override void onStreamInputFormatChanged(Controller controller, ControlledEntity entity, ushort streamIndex, StreamFormat streamFormat) => OnStreamFormatChanged(controller, entity, StreamType.Input, streamIndex, streamFormat);

    public override void onStreamOutputFormatChanged(Controller controller, ControlledEntity entity, ushort streamIndex, StreamFormat streamFormat) => OnStreamFormatChanged(controller, entity, StreamType.Output, streamIndex, streamFormat);

    public override void onStreamInputDynamicInfoChanged(Controller controller, ControlledEntity entity, ushort streamIndex, StreamDynamicInfo streamDynamicInfo) =>
      OnStreamIdentificationChanged(controller, entity, StreamType.Input, streamIndex, new AvdeccFixedString(streamDynamicInfo.streamID?.toString()));

    public override void onStreamOutputDynamicInfoChanged(Controller controller, ControlledEntity entity, ushort streamIndex, StreamDynamicInfo streamDynamicInfo) =>
      OnStreamIdentificationChanged(controller, entity, StreamType.Output, streamIndex, new AvdeccFixedString(streamDynamicInfo.streamID?.toString()));

    public override void onAvbInterfaceLinkStatusChanged(Controller controller, ControlledEntity entity, ushort avbInterfaceIndex, bool isUp)
    {
      if (isUp)
        OnAvbInterfaceLinkUp(controller, entity, avbInterfaceIndex);
      else
        OnAvbInterfaceLinkDown(controller, entity, avbInterfaceIndex);
    }

    public override void onAvbInterfaceInfoChanged(Controller controller, ControlledEntity entity, ushort avbInterfaceIndex, AvbInterfaceInfo info) => OnAvbInterfaceInfoChanged(controller, entity, avbInterfaceIndex, info);

    public override void onStreamInputConnectionChanged(Controller controller, ControlledEntity entity, ushort streamIndex, StreamInputConnectionInfo connectionInfo, bool changedByOtherController) =>
      OnStreamInputInfoChanged(controller, entity, streamIndex, StreamInfoOf(connectionInfo.state != StreamInputConnectionInfo.State.NotConnected, entity.getStreamInputNode(entity.getCurrentConfigurationIndex(), streamIndex).dynamicModel.streamFormat));

    public override void onStreamOutputConnectionsChanged(Controller controller, ControlledEntity entity, ushort streamIndex, StreamIdentificationSet connections) =>
      OnStreamOutputInfoChanged(controller, entity, streamIndex, StreamInfoOf(connections.Count > 0, entity.getStreamOutputNode(entity.getCurrentConfigurationIndex(), streamIndex).dynamicModel.streamFormat));

    public override void onAudioUnitSamplingRateChanged(Controller controller, ControlledEntity entity, ushort audioUnitIndex, SamplingRate samplingRate) => OnAudioUnitSamplingRateChanged(controller, entity, audioUnitIndex, samplingRate);

    public override void onClockSourceChanged(Controller controller, ControlledEntity entity, ushort clockDomainIndex, ushort clockSourceIndex) => OnClockSourceChanged(controller, entity, clockDomainIndex, clockSourceIndex);

    public override void onSystemUniqueIDChanged(Controller controller, ControlledEntity entity, la.avdecc.UniqueIdentifier systemUniqueID, AvdeccFixedString systemName) => OnSystemUniqueIDChanged(controller, entity, systemUniqueID, systemName);

    public override void onMediaClockChainChanged(Controller controller, ControlledEntity entity, ushort clockDomainIndex, la.avdecc.controller.model.MediaClockChainDeque mediaClockChain) => OnMediaClockChainChanged(controller, entity, clockDomainIndex, mediaClockChain);

    public override void onStreamOutputStarted(Controller controller, ControlledEntity entity, ushort streamIndex) => OnStreamOutputStarted(controller, entity, streamIndex);

    public override void onStreamOutputStopped(Controller controller, ControlledEntity entity, ushort streamIndex) => OnStreamOutputStopped(controller, entity, streamIndex);

    public override void onAvbInterfaceCountersChanged(Controller controller, ControlledEntity entity, ushort avbInterfaceIndex, AvbInterfaceCounters counters) =>
      OnAvbInterfaceCountersRefreshed(controller, $"0x{GetEntityId(entity):X16}", avbInterfaceIndex, counters);

    public override void onClockDomainCountersChanged(Controller controller, ControlledEntity entity, ushort clockDomainIndex, ClockDomainCounters counters) =>
      OnClockDomainCountersRefreshed(controller, $"0x{GetEntityId(entity):X16}", clockDomainIndex, counters);

    public override void onStreamInputCountersChanged(Controller controller, ControlledEntity entity, ushort streamIndex, StreamInputCounters? counters)
    {
      if (counters != null)
        OnStreamInputCountersRefreshed(controller, $"0x{GetEntityId(entity):X16}", streamIndex, counters);
    }

    public override void onStreamOutputCountersChanged(Controller controller, ControlledEntity entity, ushort streamIndex, StreamOutputCounters counters) =>
      OnStreamOutputCountersRefreshed(controller, $"0x{GetEntityId(entity):X16}", streamIndex, counters);

    private static StreamInfo StreamInfoOf(bool connected, StreamFormat streamFormat)
    {
      var info = new StreamInfo { streamFormat = streamFormat };
      info.streamInfoFlags.set(StreamInfoFlag.StreamFormatValid);
      if (connected)
        info.streamInfoFlags.set(StreamInfoFlag.Connected);
      return info;
    }
    #endregion Data store callbacks
  }
}
