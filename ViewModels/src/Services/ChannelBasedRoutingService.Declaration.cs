using ViewModels.Services.Interfaces;

namespace ViewModels.Services
{
    public partial class ChannelBasedRoutingService : IChannelBasedRoutingService
    {
    }
}
