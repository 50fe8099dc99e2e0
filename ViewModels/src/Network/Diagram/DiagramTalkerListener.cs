using Model;
using Model.SystemId;

namespace ViewModels.Network.Diagram
{

    /// <summary>
    /// TalkerListener is both listener and talker.
    /// </summary>
    /// <remarks>
    /// This class should not be used anywhere.
    /// </remarks>
    public class DiagramTalkerListener : DiagramEntity
    {
        public DiagramTalkerListener(IDevice device, ushort avbInterfaceIndex, IDeviceSystemService deviceSystemService)
            : base(device, avbInterfaceIndex, deviceSystemService)
        {
        }
    }
}
