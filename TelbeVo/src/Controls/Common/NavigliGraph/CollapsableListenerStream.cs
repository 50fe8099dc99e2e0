/*
 * Extends the collapsible port container with bindable hooks: a remove-connection command, a
 * navigate-to-talker command, a drop command, a cursor-update function and an indicator data
 * template. The class declares no logic of its own, so when each command runs is left to the code
 * that reads these properties. The two commands and the indicator template are styled properties,
 * which styles and bindings can set and which resolve by Avalonia's value priority. The drop
 * command and the cursor delegate are direct properties backed by private fields, so styles cannot
 * set them, and SetAndRaise notifies listeners only when the new value differs from the stored
 * one.
 */
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Controls.Templates;
using Avalonia.Layout;
using Avalonia.Media;
using System.Windows.Input;
using System;
using Avalonia;

namespace TelbeVo.Controls.Common.NavigliGraph;

public class CollapsableListenerStream : CollapsablePortContainer
{

    #region Remove Command

    public static readonly StyledProperty<ICommand?> RemoveConnectionCommandProperty = AvaloniaProperty.Register<CollapsableListenerStream, ICommand?>(nameof(RemoveConnectionCommand));

    public ICommand? RemoveConnectionCommand
    {
        get => GetValue(RemoveConnectionCommandProperty);
        set => SetValue(RemoveConnectionCommandProperty, value);
    }

    #endregion

    #region NavigateToTalker Command

    public static StyledProperty<ICommand?> NavigateToTalkerCommandProperty = AvaloniaProperty.Register<CollapsableListenerStream, ICommand?>(nameof(NavigateToTalkerCommand));

    public ICommand? NavigateToTalkerCommand {
        get => GetValue(NavigateToTalkerCommandProperty);
        set => SetValue(NavigateToTalkerCommandProperty, value);
    }

    #endregion

    #region CursorUpdateDelegate

    public static readonly DirectProperty<CollapsableListenerStream, Func<object, object, object>?> CursorUpdateDelegateProperty =
        AvaloniaProperty.RegisterDirect<CollapsableListenerStream, Func<object, object, object>?>(nameof(CursorUpdateDelegate), o => o.CursorUpdateDelegate, (o, v) => o.CursorUpdateDelegate = v);

    /// <summary>
    /// Backing field that the direct property reads and writes without the value store; it stays
    /// null until a binding or caller assigns a function.
    /// </summary>
    private Func<object, object, object>? _cursorUpdateDelegate;

    public Func<object, object, object>? CursorUpdateDelegate {
        get => _cursorUpdateDelegate;
        set => SetAndRaise(CursorUpdateDelegateProperty, ref _cursorUpdateDelegate, value);
    }

    #endregion

    #region Drop Command

    public static readonly DirectProperty<CollapsableListenerStream, ICommand?> DropCommandProperty =
        AvaloniaProperty.RegisterDirect<CollapsableListenerStream, ICommand?>(nameof(DropCommand), o => o.DropCommand, (o, v) => o.DropCommand = v);

    private ICommand? _dropCommand;

    public ICommand? DropCommand {
        get => _dropCommand;
        set => SetAndRaise(DropCommandProperty, ref _dropCommand, value);
    }

    #endregion

    #region IndicatorTemplate

    /// <summary>
    /// No default value is registered, so this stays null unless a style or binding supplies a
    /// template.
    /// </summary>
    public static readonly StyledProperty<IDataTemplate?> IndicatorTemplateProperty = AvaloniaProperty.Register<CollapsableListenerStream, IDataTemplate?>(nameof(IndicatorTemplate));

    public IDataTemplate? IndicatorTemplate {
        get => GetValue(IndicatorTemplateProperty);
        set => SetValue(IndicatorTemplateProperty, value);
    }

    #endregion
}
