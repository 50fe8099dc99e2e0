using Model;
using Model.SystemId;

namespace ViewModels.Network.Diagram
{

    /// <summary>
    /// Listener.
    /// </summary>
    /// <remarks>
    /// Right part of diagram.
    /// </remarks>
    public class DiagramListener : DiagramEntity
    {
        public DiagramListener(IDevice device, ushort avbInterfaceIndex, IDeviceSystemService deviceSystemService)
            : base(device, avbInterfaceIndex, deviceSystemService)
        {
        }
    }
}
