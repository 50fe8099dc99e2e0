/*
 * Lists Normal and four other states that channel routing can report.
 */
namespace ViewModels.ChannelBasedRouting;

public  enum ChannelRoutingState
{
   Normal,
   SameDeviceSelected,
   DifferentNumberOfClustersOrStreams,
   DifferentStreamFormats,
   NoDeviceSelected
}
