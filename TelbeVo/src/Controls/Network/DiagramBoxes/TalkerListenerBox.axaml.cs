using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;

namespace TelbeVo.Controls.Network.DiagramBoxes;

/// <summary>
/// The class of talker/listener box. It's used in network diagram and options.
/// </summary>
public partial class TalkerListenerBox : UserControl
{
    public TalkerListenerBox()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Error circle command property.
    /// </summary>
    public static readonly StyledProperty<ICommand> ErrorCircleCommandProperty =
        AvaloniaProperty.Register<TalkerListenerBox, ICommand>("ErrorCircleCommand");

    /// <summary>
    /// The command to identify the corresponding device.
    /// </summary>
    public static readonly StyledProperty<ICommand> IdentifyCommandProperty =
        AvaloniaProperty.Register<TalkerListenerBox, ICommand>("IdentifyCommand");

    /// <summary>
    /// Error circle command.
    /// </summary>
    public ICommand ErrorCircleCommand
    {
        // Backed by a styled property so the XAML can bind to it through #thisControl; the error
        // button passes the box's DataContext as the command parameter.
        get => GetValue(ErrorCircleCommandProperty);
        set => SetValue(ErrorCircleCommandProperty, value);
    }

    /// <summary>
    /// The command to identify the corresponding device.
    /// </summary>
    public ICommand IdentifyCommand
    {
        // The context menu invokes this with the box's DataContext, and only when the device is
        // online and the diagram is not read-only.
        get => GetValue(IdentifyCommandProperty);
        set => SetValue(IdentifyCommandProperty, value);
    }
}
