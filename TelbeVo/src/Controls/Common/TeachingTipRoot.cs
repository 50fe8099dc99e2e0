/*
 * Holds the data for a teaching tip as Avalonia styled properties: a title plus three button
 * slots, accept, dismiss and remind-later. Each slot pairs an ICommand with the content to
 * display. The class adds no behavior of its own, and its body comes from ContentControl. Because
 * the values live in the property system, they can be set from markup, styles or bindings.
 */
using Avalonia;
using Avalonia.Controls;
using System.Windows.Input;

namespace TelbeVo.Controls.Common;

public class TeachingTipRoot : ContentControl
{
    /// <summary>
    /// Typed as object, so the title may be plain text or any control.
    /// </summary>
    public static readonly StyledProperty<object> TitleProperty = AvaloniaProperty.Register<TeachingTipRoot, object>(nameof(Title));
    /// <summary>
    /// Registered without a default, so each command reads null until it is assigned.
    /// </summary>
    public static readonly StyledProperty<ICommand> ButtonAcceptCommandProperty = AvaloniaProperty.Register<TeachingTipRoot, ICommand>(nameof(ButtonAcceptCommand));
    /// <summary>
    /// Typed as object for the same reason as Title, and each content property pairs with the
    /// command registered just before it.
    /// </summary>
    public static readonly StyledProperty<object> ButtonAcceptContentProperty = AvaloniaProperty.Register<TeachingTipRoot, object>(nameof(ButtonAcceptContent));
    public static readonly StyledProperty<ICommand> ButtonDismissCommandProperty = AvaloniaProperty.Register<TeachingTipRoot, ICommand>(nameof(ButtonDismissCommand));
    public static readonly StyledProperty<object> ButtonDismissContentProperty = AvaloniaProperty.Register<TeachingTipRoot, object>(nameof(ButtonDismissContent));
    public static readonly StyledProperty<ICommand> ButtonRemindLaterCommandProperty = AvaloniaProperty.Register<TeachingTipRoot, ICommand>(nameof(ButtonRemindLaterCommand));
    public static readonly StyledProperty<object> ButtonRemindLaterContentProperty = AvaloniaProperty.Register<TeachingTipRoot, object>(nameof(ButtonRemindLaterContent));

    /// <summary>
    /// Like every accessor below, this wraps GetValue and SetValue, so a value set here takes
    /// precedence over one applied by a style.
    /// </summary>
    public object Title
    {
        get { return GetValue(TitleProperty); }
        set { SetValue(TitleProperty, value); }
    }

    public ICommand ButtonAcceptCommand
    {
        get { return GetValue(ButtonAcceptCommandProperty); }
        set { SetValue(ButtonAcceptCommandProperty, value); }
    }

    public object ButtonAcceptContent
    {
        get { return GetValue(ButtonAcceptContentProperty); }
        set { SetValue(ButtonAcceptContentProperty, value); }
    }

    public ICommand ButtonDismissCommand
    {
        get { return GetValue(ButtonDismissCommandProperty); }
        set { SetValue(ButtonDismissCommandProperty, value); }
    }

    public object ButtonDismissContent
    {
        get { return GetValue(ButtonDismissContentProperty); }
        set { SetValue(ButtonDismissContentProperty, value); }
    }

    public ICommand ButtonRemindLaterCommand
    {
        get { return GetValue(ButtonRemindLaterCommandProperty); }
        set { SetValue(ButtonRemindLaterCommandProperty, value); }
    }

    public object ButtonRemindLaterContent
    {
        get { return GetValue(ButtonRemindLaterContentProperty); }
        set { SetValue(ButtonRemindLaterContentProperty, value); }
    }
}
