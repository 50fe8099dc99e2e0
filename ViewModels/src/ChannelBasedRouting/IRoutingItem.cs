/*
 * Settable flags on a routing item for hover, drag-over and invalid-drop display.
 */
namespace ViewModels.ChannelBasedRouting;

public interface IRoutingItem
{
   bool IsConnectedToHovered { get; set; }
   bool IsDragOver { get; set; }
   bool IsDropInvalid { get; set; }
}
