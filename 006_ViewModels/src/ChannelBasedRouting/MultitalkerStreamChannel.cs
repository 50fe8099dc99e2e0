
namespace ViewModels.ChannelBasedRouting;

public class MultitalkerStreamChannel : MultideviceStreamChannel
{
    /// <summary>
    /// This cast throws if the base parent is not a MultitalkerCollapsableStream.
    /// </summary>
    public new MultitalkerCollapsableStream Parent => (MultitalkerCollapsableStream)base.Parent;

    public MultitalkerStreamChannel(MultitalkerCollapsableStream parent) : base(parent)
    {
        // The suffix depends only on the traffic kind, so one parent Id gives four distinct
        // channels. For example, Id "7" gives "7-1" through "7-4". Other stream types leave
        // Channel unassigned here.
        switch (parent.StreamType)
        {
            case StreamType.DirectRxTrunkTraffic:
                Channel = Parent.Id + "-1";
                break;
            case StreamType.DircetTxTrunkTrafic:
                Channel = Parent.Id + "-2";
                break;
            case StreamType.ConferenceRxTrunkTraffic:
                Channel = Parent.Id + "-3";
                break;
            case StreamType.ConferenceTxTrunkTraffic:
                Channel = Parent.Id + "-4";
                break;
        }
    }
}
