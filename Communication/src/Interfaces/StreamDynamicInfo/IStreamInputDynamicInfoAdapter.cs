namespace Communication.Interfaces.StreamDynamicInfo;

/// <summary>
///     Adapter of the input stream dynamic info updates.
/// </summary>
public interface IStreamInputDynamicInfoAdapter : IBaseAdapter<InputStreamDynamicInfoUpdateReceivedEventArgs>
{
}
