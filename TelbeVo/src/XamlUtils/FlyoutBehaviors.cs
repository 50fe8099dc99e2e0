/*
 * Lets XAML mark a Button so that clicking it closes the Popup that contains it. Setting the
 * attached CloseOnInvoke value adds or removes a shared click handler on that button. On click,
 * the handler reads the value again and may mark the click handled. It then finds the nearest
 * Popup among the button's parents and queues that popup's Close on the UI thread.
 */
using System.Diagnostics;
using System.Text.Json;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Reactive;
using Avalonia.Threading;
using Avalonia.VisualTree;

namespace TelbeVo.XamlUtils;

public class FlyoutBehaviors
{
    public static readonly AttachedProperty<bool> CloseOnInvokeProperty =
        AvaloniaProperty.RegisterAttached<FlyoutBehaviors, Button, bool>("CloseOnInvoke");
    
    static FlyoutBehaviors()
    {
        CloseOnInvokeProperty.Changed.Subscribe(new AnonymousObserver<AvaloniaPropertyChangedEventArgs<bool>>(args => CloseOnInvokeChanged(args.Sender, args.NewValue.GetValueOrDefault())));
    }

    public static bool GetCloseOnInvoke(AvaloniaObject obj)
    {
        return obj.GetValue(CloseOnInvokeProperty);
    }

    public static void SetCloseOnInvoke(AvaloniaObject obj, bool value)
    {
        obj.SetValue(CloseOnInvokeProperty, value);
    }

    private static void CloseOnInvokeChanged(AvaloniaObject obj, bool value)
    {
        if (obj is not Button button)
        {
            Debug.Assert(true, "Ожидается кнопка");
            return;
        }

        SetButtonHandler(button, value);
    }

    private static void SetButtonHandler(Button button, bool value)
    {
        if (value)
        {
            // handledEventsToo makes the handler run even when an earlier handler has already
            // marked the click handled.
            button.AddHandler(Button.ClickEvent, ButtonClickHandler, RoutingStrategies.Bubble, handledEventsToo: true);
        }
        else
        {
            button.RemoveHandler(Button.ClickEvent, ButtonClickHandler);
        }
    }

    private static void ButtonClickHandler(object? sender, RoutedEventArgs e)
    {
        if (sender is not Button button)
        {
            Debug.Assert(true, "Ожидается кнопка");
            return;
        }

        if (!GetCloseOnInvoke(button))
            return;

        // A button without a command stops the click from bubbling further; with a command, the
        // Handled state is left unchanged.
        if (button.Command is null)
            e.Handled = true;

        // The close is posted rather than called directly, so it runs after the current click
        // dispatch returns; when no Popup is found, the posted action does nothing.
        var nearestFlyout = FindNearestPopupTo(button);
        // close flyout on button click
        Dispatcher.UIThread.Post(() => nearestFlyout?.Close());
    }

    /// <summary>
    /// Walks the Parent chain upward from the button itself and returns the first Popup found, or
    /// null when the root is reached without one.
    /// </summary>
    private static Popup? FindNearestPopupTo(Control button)
    {
        StyledElement? controlToFindPopup = button;
        Popup? nearestFlyout = default;
        while (controlToFindPopup is not null)
        {
            nearestFlyout = controlToFindPopup as Popup;
            if (nearestFlyout is not null)
            {
                break;
            }
            controlToFindPopup = controlToFindPopup.Parent;
        }

        return nearestFlyout;
    }
}
