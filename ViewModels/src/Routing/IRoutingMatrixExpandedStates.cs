/*
 * Answers whether a matrix channel group or stream is expanded.
 */
namespace ViewModels.Routing;

internal interface IRoutingMatrixExpandedStates
{
    bool IsChannelGroupExpanded(int startingIndex);
    bool IsStreamExpanded(int streamIndex);
}
