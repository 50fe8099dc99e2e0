/*
 * Lists the map input actions: a port invoked, a drag started and a drag submitted.
 */
namespace ViewModels.CommandArgs;

public enum NavigliMapInputActionType
{
   PortInvoked,
   DragStarted,
   DragSubmitted
}
