using System;
using Avalonia;
using Avalonia.Controls;

namespace TelbeVo.Controls.Common.NavigliGraph;

/// <summary>
/// The item that holds the ports of a NavigliGraph: the graph reports each port's state through
/// the setters below, which the item's styles read as pseudo-classes; every change is raised as
/// <see cref="PseudoClassesChanged"/>.
/// </summary>
public class PortContainer : Panel
{
    public static readonly StyledProperty<bool> IsConnectedToHoveredProperty =
        AvaloniaProperty.Register<PortContainer, bool>(nameof(IsConnectedToHovered));

    public event EventHandler<PseudoClassesChangedEventArgs>? PseudoClassesChanged;

    /// <summary>
    /// True while an item connected to this one is under the pointer.
    /// </summary>
    public bool IsConnectedToHovered
    {
        get => GetValue(IsConnectedToHoveredProperty);
        set => SetValue(IsConnectedToHoveredProperty, value);
    }

    /// <summary>
    /// The item's model, which a line drawn from one of its ports carries.
    /// </summary>
    public object? ModelContext => DataContext;

    public void SetIsDragging(bool value) => SetPseudoClass(":isDragging", value);

    public void SetIsDraggingSource(bool value) => SetPseudoClass(":isDraggingSource", value);

    public void SetIsPressedHovered(bool value) => SetPseudoClass(":isPressedHovered", value);

    /// <summary>
    /// Null clears both states: the item is no target of the running drag.
    /// </summary>
    public void SetIsValidTarget(bool? value)
    {
        SetPseudoClass(":isValidTarget", value == true);
        SetPseudoClass(":isInvalidTarget", value == false);
    }

    public void SetIsIteractionDisabled(bool value) => SetPseudoClass(":isInteractionDisabled", value);

    public void SetHasConnection(bool value) => SetPseudoClass(":hasConnection", value);

    public void SetHasInputConnection(bool value) => SetPseudoClass(":hasInputConnection", value);

    public void SetHasOutputConnection(bool value) => SetPseudoClass(":hasOutputConnection", value);

    public void SetIsInputPortDisabled(bool value) => SetPseudoClass(":isInputPortDisabled", value);

    public void SetIsOutputPortDisabled(bool value) => SetPseudoClass(":isOutputPortDisabled", value);

    public void SetIsSelected(bool value) => SetPseudoClass(":isSelected", value);

    public void SetAnyConnectedItemHovered(bool value)
    {
        SetPseudoClass(":anyConnectedItemHovered", value);
        IsConnectedToHovered = value;
    }

    public void SetAnyConnectedItemSelected(bool value) => SetPseudoClass(":anyConnectedItemSelected", value);

    private void SetPseudoClass(string name, bool value)
    {
        if (PseudoClasses.Contains(name) == value)
        {
            return;
        }

        PseudoClasses.Set(name, value);
        PseudoClassesChanged?.Invoke(this, new PseudoClassesChangedEventArgs(this, name, value));
    }
}

/// <summary>
/// One pseudo-class of a <see cref="PortContainer"/> set or cleared.
/// </summary>
public class PseudoClassesChangedEventArgs(Control control, string name, bool value) : EventArgs
{
    public Control Control { get; } = control;

    public string Name { get; } = name;

    public bool Value { get; } = value;
}
