namespace ViewModels.CommonObservables;

/// <summary>
/// A node's connection state as shown to the user.
/// </summary>
public enum ConnectionState
{
   Connected,

   // there are 3 different reasons why nodes can be in Disconnect state:
   // 1. because not present in Advertise (explicitly disconnected by user)
   // 2. because present in Advertise but MILAN 1.3 state shows not connected (temporarily disconnected, probably because some critical error)
   // 3. because present in Advertise but MILAN 1.3 state shows not available (link is down)
   Disconnected,

   // because present in Advertise but MILAN 1.3 state shows UNADVERTISED (device announced but it's application is not available, typically check invalid CRF or configuration format pointers)
   Unavailable,

   /// <summary>
   /// Used for a state outside the described Connected, Disconnected and Unavailable cases.
   /// </summary>
   Error
}
