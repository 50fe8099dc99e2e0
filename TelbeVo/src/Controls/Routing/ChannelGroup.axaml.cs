using System.ComponentModel.Design;
using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Shapes;
using Avalonia.Data;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.LogicalTree;
using Avalonia.Media;
using Avalonia.Threading;
using Avalonia.VisualTree;
using TelbeVo.Controls.Common;
using ViewModels.Routing;

namespace TelbeVo.Controls.Routing;

public partial class ChannelGroup : UserControl
{
    /// <summary>
    /// Each cluster name editor in the item templates binds its Command to this property through
    /// the control's own name, so one command set here handles renames for every input and output
    /// cluster in the group.
    /// </summary>
    public ChannelGroup()
    {
        InitializeComponent();
    }

    /// <summary>
    /// The expander that shows the group's channels.
    /// </summary>
    public NavigliExpander Expander => xe_NavigliExpander;

    /// <summary>
    /// Defines the <see cref="ChangeClusterNameCommand"/> property.
    /// </summary>
    public static readonly StyledProperty<ICommand?> ChangeClusterNameCommandProperty =
        AvaloniaProperty.Register<ChannelGroup, ICommand?>(nameof(ChangeClusterNameCommand));

    /// <summary>
    /// Gets or sets the change cluster name command.
    /// </summary>
    public ICommand? ChangeClusterNameCommand
    {
        // Both templates read this same value.
        get => GetValue(ChangeClusterNameCommandProperty);
        set => SetValue(ChangeClusterNameCommandProperty, value);
    }
}
