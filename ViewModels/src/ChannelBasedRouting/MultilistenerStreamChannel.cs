/*
 * A listener-side channel row whose Parent is exposed as the multilistener stream instead of the
 * base type.
 */
using Model;
using ViewModels.CommonObservables;

namespace ViewModels.ChannelBasedRouting
{
    public class MultilistenerStreamChannel(int index, MultilistenerCollapsableStream parent) : MultideviceStreamChannel(index, parent)
    {
        protected new MultilistenerCollapsableStream Parent => (MultilistenerCollapsableStream)base.Parent;
    }
}
