/*
 * Sorts a routing channel into one of three kinds: online Milan, offline or non-Milan.
 */
using Communication;
using Model.Controller;
using ViewModels;
using ViewModels.CommonObservables;
using ViewModels.Routing;
using ViewModels.Services.Interfaces;

namespace ViewModels.Routing
{
    public enum ChannelType
    {
        OnlineMilan,
        Offline,
        NonMilan,
    }
}
