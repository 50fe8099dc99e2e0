/*
 * Code-behind for a routing control that shows one input stream. The owning view supplies its
 * delete, talker, talker-channel and rename commands, plus a preview flag, through styled
 * properties. The only behaviour here is opening the listener-name editor.
 */
using System.CodeDom.Compiler;
using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.Threading;
using TelbeVo.Controls.Common;

namespace TelbeVo.Controls.Routing;

public partial class StreamInput : UserControl {
    public StreamInput() {
        // Loads the markup and assigns named elements such as
        // EditableFlyoutText_Header_ListenerName, so it must run before any handler touches them.
        InitializeComponent();
    }

    /// <summary>
    /// Each command is a styled property so the owning view can bind it. A command stays null until
    /// something sets it.
    /// </summary>
    public static readonly StyledProperty<ICommand> DeleteCommandProperty =
        AvaloniaProperty.Register<StreamInput, ICommand>(nameof(DeleteCommand));
    public static readonly StyledProperty<ICommand> ShowTalkerCommandProperty =
        AvaloniaProperty.Register<StreamInput, ICommand>(nameof(ShowTalkerCommand));
    public static readonly StyledProperty<ICommand> ShowTalkerChannelCommandProperty =
        AvaloniaProperty.Register<StreamInput, ICommand>(nameof(ShowTalkerChannelCommand));
    public static readonly StyledProperty<ICommand> RenameListenerStreamCommandProperty =
        AvaloniaProperty.Register<StreamInput, ICommand>(nameof(RenameListenerStreamCommand));
    /// <summary>
    /// Defaults to false when the owner does not set it.
    /// </summary>
    public static readonly StyledProperty<bool> ShowPreviewFeaturesProperty =
        AvaloniaProperty.Register<StreamInput, bool>(nameof(ShowPreviewFeatures));

    public ICommand DeleteCommand {
        get => GetValue(DeleteCommandProperty);
        set => SetValue(DeleteCommandProperty, value);
    }

    public ICommand ShowTalkerCommand {
        get => GetValue(ShowTalkerCommandProperty);
        set => SetValue(ShowTalkerCommandProperty, value);
    }

    public ICommand ShowTalkerChannelCommand {
        get => GetValue(ShowTalkerChannelCommandProperty);
        set => SetValue(ShowTalkerChannelCommandProperty, value);
    }

    public ICommand RenameListenerStreamCommand {
        get => GetValue(RenameListenerStreamCommandProperty);
        set => SetValue(RenameListenerStreamCommandProperty, value);
    }

    public bool ShowPreviewFeatures {
        get => GetValue(ShowPreviewFeaturesProperty);
        set => SetValue(ShowPreviewFeaturesProperty, value);
    }

    /// <summary>
    /// The header's context menu opens the name editor; the edited name goes to the owner's rename
    /// command.
    /// </summary>
    private void OpenEditNameFlyout(object? sender, RoutedEventArgs e) {
        // Ignores sender and event arguments, so any routed event wired to this handler opens the
        // editor.
        EditableFlyoutText_Header_ListenerName.IsFlyoutOpen = true;
    }
}
