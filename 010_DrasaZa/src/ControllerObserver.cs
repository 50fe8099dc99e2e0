using System;
using la.avdecc;
using la.avdecc.controller;
using la.avdeccEntityModel;
using NLog;

namespace DrasaZa
{
  public abstract class ControllerObserver : Controller.DefaultedObserver
  {
    public abstract void ForgetEntity(UInt64 entityId, AvdeccEntity avdeccEntity);

    protected void RemoveWeakReference (AvdeccEntity avdeccEntity)
    {
      Logger.Trace("AvdeccEntity removed : {0}", avdeccEntity.ToString());

      object? v;
      if (avdeccEntity.TryGetTarget(out v))
      {
        avdeccEntity.SetTarget(null);
      }
    }

    public abstract Logger Logger { get; }

    protected static bool IsMilan(ControlledEntity controlledEntity)
    {
      return controlledEntity.getMilanCompatibilityVersion().getValue() >= 0x01000000u;
    }

    protected static bool IsTalker(ControlledEntity controlledEntity)
    {
      return controlledEntity.getEntity().getTalkerCapabilities().test(la.avdecc.entity.TalkerCapability.Implemented);
    }

    protected static bool IsListener(ControlledEntity controlledEntity)
    {
      return controlledEntity.getEntity().getListenerCapabilities().test(la.avdecc.entity.ListenerCapability.Implemented);
    }

    protected static bool IsController(ControlledEntity controlledEntity)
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
  }
}
