/*
 * A menu-bar user control that overrides Tab and Shift+Tab focus movement so focus steps through
 * its own visible, enabled tab stops.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.VisualTree;
using TelbeVo.Controls.Common;
using ViewModels;
using System;
using System.Linq;

namespace TelbeVo.Controls.MainWindow;

public partial class AppMenuBar : UserControl, ICustomKeyboardNavigation
{
    #region ICustomKeyboardNavigation

    /// <inheritdoc/>
    (bool handled, IInputElement? next) ICustomKeyboardNavigation.GetNext(IInputElement element, NavigationDirection direction)
    {
        // Arrow and other directions return unhandled, so default navigation still applies to
        // them.
        if ((direction != NavigationDirection.Next) && (direction != NavigationDirection.Previous))
            return (false, null);

        {
            // Tab candidates are this control's descendants in visual-tree order, limited to
            // focusable, enabled, visible tab stops.
            var tabElements = this.GetVisualDescendants().OfType<InputElement>().Where(e => e.IsTabStop && e.Focusable && e.IsEffectivelyEnabled && e.IsEffectivelyVisible);
            // Elements are taken up to the current one and the last is kept: for tabs A,B,C at B,
            // Next scans C,B and picks C, while Previous scans A,B and picks A; at the end of the
            // order the result is null but still marked handled.
            return (true, (direction == NavigationDirection.Next ? tabElements.Reverse() : tabElements).TakeWhile(e => e != element).LastOrDefault());
        }
    }

    #endregion //ICustomKeyboardNavigation
   
    public AppMenuBar()
    {
        InitializeComponent();
    }

    /// <inheritdoc/>
    protected override void OnLoaded(RoutedEventArgs e)
    {
        base.OnLoaded(e);
    }



}
