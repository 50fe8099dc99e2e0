/*
 * A window that moves Tab focus itself: it gathers the enabled, visible tab stops in visual-tree
 * order and steps through them with wraparound. On opening it makes itself focusable and takes
 * focus.
 */
using System;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.VisualTree;

namespace TelbeVo.DialogsAndWindows;

public class FocusableWindow : Window, ICustomKeyboardNavigation
{
    public (bool handled, IInputElement? next) GetNext(IInputElement element,
        NavigationDirection direction)
    {
        try
        {
            // The query walks the visual tree in order. Next picks the match after the current
            // element and Previous the one before it, wrapping around at either end.
            var focusableElements = this.GetVisualDescendants()
                .OfType<InputElement>().Where(e => e.Focusable && e.IsEffectivelyEnabled && e.IsEffectivelyVisible && e.IsTabStop).ToList();
            // The index is -1 when the element is not in the list, such as the window itself; Next
            // then picks index 0 and Previous falls to the last entry.
            var currentIndex = focusableElements.FindIndex(e => ReferenceEquals(e, element));
            InputElement? selectedElement;
            if (direction == NavigationDirection.Next)
            {
                selectedElement = currentIndex + 1 < focusableElements.Count
                    ? focusableElements[currentIndex + 1]
                    : focusableElements.FirstOrDefault();
            }
            else if (direction == NavigationDirection.Previous)
            {
                selectedElement = currentIndex > 0
                    ? focusableElements[currentIndex - 1]
                    : focusableElements.LastOrDefault();
            }
            else
            {
                // Directions other than Next and Previous are reported as handled with no target.
                selectedElement = null;
                return (true, selectedElement);
            }

            // When the window itself has focus, the selection is dropped and the call reports
            // unhandled.
            if (ReferenceEquals(element, this))
            {
                return (false, null);
            }
            return (true, selectedElement);
        }
        catch (Exception)
        {
        }

        // Any exception thrown above ends up here as unhandled with no target.
        return (false, null);
    }

    protected override void OnOpened(EventArgs e)
    {
        base.OnOpened(e);
        // The window is made focusable first so that the Focus call can take effect.
        Focusable = true;
        Focus();
    }
}
