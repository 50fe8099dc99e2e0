/*
 * Lists how dragging on the map may behave; Undefined comes first, so it is the default value.
 */
namespace ViewModels.CommandArgs;

public enum NavigliMapDraggingStrategy
{
   Undefined,
   Relaxed,
   Pressed
}
