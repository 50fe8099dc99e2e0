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
        return ka;
      }
    }


    // IAvdeccEntity Running (read-only)
    public bool Running
    {
      get
      {
        return kq;
      }
      // Private setter: only this class changes Running.
      private set
      {
        kq = value;
      }
    }

    // IAvdeccEntity IsMilanConformant (read-only)
    public MilanConformance IsMilanConformant
    {
      get
      {
        return kr;
      }
      private set
      {
        kr = value;
      }
    }

    // IAvdeccEntity CapabilityChanged (read-only)
    public List<CapabilityChangedEvent> CapabilityChanged
    {
      get
      {
        // Returns the stored list itself, not a copy, so callers that add or remove items change
        // this entity's state.
        return lg;
      }
    }

    // IAvdeccEntity ConnectedInterface (read-only)
    public ControllerServiceModel.Datastore.Model.ConnectedInterfaces ConnectedInterface
    {
      get
      {
        // The null-forgiving operator only silences the compiler warning; if lh was never
        // assigned, this getter still returns null to callers.
        return lh!;
      }
      private set
      {
        lh = value;
      }
    }
  }
}
