/*
 * Declares an Avalonia user control exposing two bindable ICommand styled properties, each wrapped
 * by a CLR property that reads and writes the Avalonia property store.
 */
#nullable disable

using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;

namespace TelbeVo.Controls.Network.DiagramBoxes;

public partial class ListenerBox : UserControl
{
    /// <summary>
    /// Registered with no default value, so this command and the one below stay null until a
    /// binding or setter supplies one.
    /// </summary>
    public static readonly StyledProperty<ICommand> ErrorCircleCommandProperty
        = AvaloniaProperty.Register<ListenerBox, ICommand>(
            nameof(ErrorCircleCommand));

    public static readonly StyledProperty<ICommand> IdentifyCommandProperty
        = AvaloniaProperty.Register<ListenerBox, ICommand>(
            nameof(IdentifyCommand));

    public ListenerBox()
    {
        InitializeComponent();
    }

    public ICommand ErrorCircleCommand
    {
        get => GetValue(ErrorCircleCommandProperty);
        set => SetValue(ErrorCircleCommandProperty, value);
    }

    public ICommand IdentifyCommand
    {
        get => GetValue(IdentifyCommandProperty);
        set => SetValue(IdentifyCommandProperty, value);
    }
}
