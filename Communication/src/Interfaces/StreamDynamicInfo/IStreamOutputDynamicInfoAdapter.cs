namespace Communication.Interfaces.StreamDynamicInfo;

/// <summary>
///     Adapter of the output stream dynamic info updates, and of the presentation time.
/// </summary>
public interface IStreamOutputDynamicInfoAdapter : IBaseAdapter<OutputStreamDynamicInfoUpdateReceivedEventArgs>
{
    Task SetPresentationTime(ulong entityId, ushort index, uint presentationTime);
}
