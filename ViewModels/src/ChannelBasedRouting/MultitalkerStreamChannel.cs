
namespace ViewModels.ChannelBasedRouting;

public class MultitalkerStreamChannel : MultideviceStreamChannel
{
    /// <summary>
    /// This cast throws if the base parent is not a MultitalkerCollapsableStream.
    /// </summary>
    public new MultitalkerCollapsableStream Parent => (MultitalkerCollapsableStream)base.Parent;

    /// <summary>
    /// A channel of a talker stream; its label is the output cluster mapped onto it.
    /// </summary>
    public MultitalkerStreamChannel(int index, MultitalkerCollapsableStream parent) : base(index, parent)
    {
    }
}
