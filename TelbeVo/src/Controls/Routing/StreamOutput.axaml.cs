/*
 * Declares two command properties and a preview flag as Avalonia styled properties, so a parent
 * view can set or bind them, and opens a name-editing flyout from a routed event handler. The
 * constructor loads the markup that creates the named flyout element the handler uses.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.Data;
using Avalonia.Data.Converters;
using System.Dynamic;
using System.Net.NetworkInformation;
using Newtonsoft.Json;
using System.Windows.Input;
using Avalonia.Input;
using Avalonia.Input.TextInput;
using Avalonia.Controls.Shapes;
using Avalonia.Metadata;
using Avalonia.Rendering;
using System.Diagnostics.CodeAnalysis;
using CommunityToolkit.Mvvm.Messaging;
using TelbeVo.Controls.Common;
using TelbeVo.Controls.Common.DataTable;

namespace TelbeVo.Controls.Routing;

public partial class StreamOutput : UserControl
{
    /// <summary>
    /// Registered without a default value, so it reads null until the owner sets or binds it.
    /// </summary>
    public static readonly StyledProperty<ICommand> ShowListenerCommandProperty =
	    AvaloniaProperty.Register<StreamOutput, ICommand>(
		    nameof(ShowListenerCommand));

    public static readonly StyledProperty<ICommand> RenameTalkerStreamCommandProperty =
	    AvaloniaProperty.Register<StreamOutput, ICommand>(
		    nameof(RenameTalkerStreamCommand));

    /// <summary>
    /// Registered without a default, so it stays false unless the owner sets or binds it.
    /// </summary>
    public static readonly StyledProperty<bool> ShowPreviewFeaturesProperty =
	    AvaloniaProperty.Register<StreamOutput, bool>(
		    nameof(ShowPreviewFeatures));

    public ICommand ShowListenerCommand
    {
	    get => GetValue(ShowListenerCommandProperty);
	    set => SetValue(ShowListenerCommandProperty, value);
    }

    public ICommand RenameTalkerStreamCommand
    {
	    get => GetValue(RenameTalkerStreamCommandProperty);
	    set => SetValue(RenameTalkerStreamCommandProperty, value);
    }

    public bool ShowPreviewFeatures
    {
	    get => GetValue(ShowPreviewFeaturesProperty);
	    set => SetValue(ShowPreviewFeaturesProperty, value);
    }

    public StreamOutput()
    {
	    // This must run first because it creates the named element that the handler below reaches
	    // through a generated field.
	    InitializeComponent();
    }

    /// <summary>
    /// The header's context menu opens the name editor; the edited name goes to the owner's rename
    /// command.
    /// </summary>
    private void OpenEditNameFlyout(object? sender, RoutedEventArgs e)
    {
        // The handler only sets this flag and ignores the sender and event arguments.
        EditableFlyoutText_Header_StreamName.IsFlyoutOpen = true;
    }
}
