namespace ViewModels.CommonObservables;

/// <summary>
/// Identifies one of a device's two network interfaces.
/// </summary>
public enum InterfaceType
{
   // For Milan 1.2 network there is no distinguish between primary and secondary network interfaces
   // so this type denotes just one network interface of device / controller
   Primary,
   Secondary
}
