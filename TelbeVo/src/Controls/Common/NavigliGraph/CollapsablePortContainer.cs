/*
 * Adds expand and collapse state and a toggle command to PortContainer, both as styled properties
 * so styles and bindings can drive them.
 */
using Avalonia.Data;
using System.Windows.Input;
using Avalonia.Controls;
using Avalonia.Layout;

using Avalonia;

namespace TelbeVo.Controls.Common.NavigliGraph;

public class CollapsablePortContainer : PortContainer
{
    #region ToggleItemCommand

    public static readonly StyledProperty<ICommand?> ToggleItemCommandProperty = AvaloniaProperty.Register<CollapsablePortContainer, ICommand?>(nameof(ToggleItemCommand));

    public ICommand? ToggleItemCommand {
        get => GetValue(ToggleItemCommandProperty);
        set => SetValue(ToggleItemCommandProperty, value);
    }

    #endregion

    #region IsExpanded

    /// <summary>
    /// Registered without a default, so every container starts collapsed with IsExpanded false
    /// until something sets it.
    /// </summary>
    public static readonly StyledProperty<bool> IsExpandedProperty = AvaloniaProperty.Register<CollapsablePortContainer, bool>(nameof(IsExpanded));

    public bool IsExpanded {
        get => GetValue(IsExpandedProperty);
        set => SetValue(IsExpandedProperty, value);
    }

    #endregion
}
