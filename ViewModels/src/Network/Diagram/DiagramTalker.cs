using Model;
using Model.SystemId;

namespace ViewModels.Network.Diagram
{

    /// <summary>
    /// Talker.
    /// </summary>
    /// <remarks>
    /// Left part of diagram.
    /// </remarks>
    public class DiagramTalker : DiagramEntity
    {
        public DiagramTalker(IDevice device, ushort avbInterfaceIndex, IDeviceSystemService deviceSystemService)
            : base(device, avbInterfaceIndex, deviceSystemService)
        {
        }
    }
}
