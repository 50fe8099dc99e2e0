using ControllerServiceModel.Datastore.Model;

#pragma warning disable CA1822 // Mark members as static

namespace DrasaZa
{
  public partial class AvdeccEntity : IAvdeccEntity, IDebugAvdeccEntity
  {
    // IAvdeccEntity AvdeccId (read-only)
    public UInt64 AvdeccId
    {
      get
      {
        return _avdeccId;
      }
    }


    // IAvdeccEntity Running (read-only)
    public bool Running
    {
      get
      {
        return _running;
      }
      // Private setter: only this class changes Running.
      private set
      {
        _running = value;
      }
    }

    // IAvdeccEntity IsMilanConformant (read-only)
    public MilanConformance IsMilanConformant
    {
      get
      {
        return _milanConformance;
      }
      private set
      {
        _milanConformance = value;
      }
    }

    // IAvdeccEntity CapabilityChanged (read-only)
    public List<CapabilityChangedEvent> CapabilityChanged
    {
      get
      {
        // Returns the stored list itself, not a copy, so callers that add or remove items change
        // this entity's state.
        return _capabilityChanged;
      }
    }

    // IAvdeccEntity ConnectedInterface (read-only)
    public ControllerServiceModel.Datastore.Model.ConnectedInterfaces ConnectedInterface
    {
      get
      {
        // The null-forgiving operator only silences the compiler warning; if _connectedInterface was never
        // assigned, this getter still returns null to callers.
        return _connectedInterface!;
      }
      private set
      {
        _connectedInterface = value;
      }
    }
  }
}
