/*
 * Avalonia user control that holds five styled properties, each wrapped in a plain CLR property,
 * so markup bindings and styles can supply a message text, two device flags, a count and a
 * command. The values live in Avalonia's property store rather than in fields, and the control
 * itself adds no logic on top of them.
 */
using System.Diagnostics.CodeAnalysis;
using Avalonia;
using Avalonia.Controls;
using CommunityToolkit.Mvvm.Input;

namespace TelbeVo.Controls.Common;

/// <summary>
///     Control that displays a panel in the case there are no devices or no devices match the current filter.
/// </summary>
public partial class NoDevicesPanel : UserControl
{
    public NoDevicesPanel()
    {
        // Loads the control's paired markup; without this call the control has no visual content.
        InitializeComponent();
    }

    /// <summary>
    /// Each registration uses nameof so the property's registered name matches its wrapper, which
    /// bindings rely on.
    /// </summary>
    public static readonly StyledProperty<string> MissingDevicesTextProperty =
        AvaloniaProperty.Register<NoDevicesPanel, string>(
            nameof(MissingDevicesText));

    public static readonly StyledProperty<bool> IsAnyDevicesAvailableProperty =
        AvaloniaProperty.Register<NoDevicesPanel, bool>(
            nameof(IsAnyDevicesAvailable));

    /// <summary>
    /// Defaults to true, so until something sets it the control treats the filter as matching; the
    /// other properties start at their type defaults.
    /// </summary>
    public static readonly StyledProperty<bool> HasDevicesMatchingFiltersProperty =
        AvaloniaProperty.Register<NoDevicesPanel, bool>(
            nameof(HasDevicesMatchingFilters), true);

    public static readonly StyledProperty<int> NonMilanDevicesCountProperty =
        AvaloniaProperty.Register<NoDevicesPanel, int>(
            nameof(NonMilanDevicesCount));

    /// <summary>
    /// Has no default, so the command stays null until a binding supplies one.
    /// </summary>
    public static readonly StyledProperty<IRelayCommand> ShowNonMilanDevicesCommandProperty =
        AvaloniaProperty.Register<NoDevicesPanel, IRelayCommand>(
            nameof(ShowNonMilanDevicesCommand));

    /// <summary>
    ///     sets missing devices text
    /// </summary>
    // ReSharper disable once UnusedMember.Global - used in bindings
    public string MissingDevicesText
    {
        // Reads and writes go through the property store, so a set raises change notifications
        // that bindings observe.
        get => GetValue(MissingDevicesTextProperty);
        set => SetValue(MissingDevicesTextProperty, value);
    }

    [SuppressMessage("Style", "IDE0060", Justification = "Called from axaml")]
    public bool IsAnyDevicesAvailable
    {
        get => GetValue(IsAnyDevicesAvailableProperty);
        set => SetValue(IsAnyDevicesAvailableProperty, value);
    }

    public bool HasDevicesMatchingFilters
    {
        get => GetValue(HasDevicesMatchingFiltersProperty);
        set => SetValue(HasDevicesMatchingFiltersProperty, value);
    }

    public int NonMilanDevicesCount
    {
        get => GetValue(NonMilanDevicesCountProperty);
        set => SetValue(NonMilanDevicesCountProperty, value);
    }

    public IRelayCommand ShowNonMilanDevicesCommand
    {
        get => GetValue(ShowNonMilanDevicesCommandProperty);
        set => SetValue(ShowNonMilanDevicesCommandProperty, value);
    }
}
