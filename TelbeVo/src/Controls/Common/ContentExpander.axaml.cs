/*
 * Registers the styled properties of an expander-style user control (header, collapsed and
 * expanded content, plus expanded and can-expand flags), each wrapped by a CLR property that reads
 * and writes the property store through GetValue and SetValue.
 */
using Avalonia;
using Avalonia.Controls;

namespace TelbeVo.Controls.Common;

public partial class ContentExpander : UserControl
{
    // メイン表示
    public static readonly StyledProperty<object> HeaderContentProperty =
        AvaloniaProperty.Register<ContentExpander, object>(nameof(HeaderContent));
    // 折りたたみ表示
    public static readonly StyledProperty<object> CollapsedContentProperty =
        AvaloniaProperty.Register<ContentExpander, object>(nameof(CollapsedContent));
    // 展開表示
    public static readonly StyledProperty<object> ExpandedContentProperty =
        AvaloniaProperty.Register<ContentExpander, object>(nameof(ExpandedContent));
    // 展開状態
    public static readonly StyledProperty<bool> IsExpandedProperty =
        AvaloniaProperty.Register<ContentExpander, bool>(nameof(IsExpanded), false, false, Avalonia.Data.BindingMode.TwoWay, null, null, false);
    /// <summary>
    /// Defaults to true, unlike IsExpanded, so a new control starts collapsed but expandable.
    /// </summary>
    public static readonly StyledProperty<bool> CanExpandProperty =
        AvaloniaProperty.Register<ContentExpander, bool>(nameof(CanExpand), true);

    /// <summary>
    /// The content properties are typed object, so they accept a control or plain data, and start
    /// null since no default is registered.
    /// </summary>
    public object HeaderContent
    {
        get => GetValue(HeaderContentProperty);
        set => SetValue(HeaderContentProperty, value);
    }

    public object CollapsedContent
    {
        get => GetValue(CollapsedContentProperty);
        set => SetValue(CollapsedContentProperty, value);
    }

    public object ExpandedContent
    {
        get => GetValue(ExpandedContentProperty);
        set => SetValue(ExpandedContentProperty, value);
    }

    /// <summary>
    /// Registration makes bindings two-way by default, so a value set here flows back to a bound
    /// source without declaring Mode=TwoWay.
    /// </summary>
    public bool IsExpanded
    {
        get => GetValue(IsExpandedProperty);
        set => SetValue(IsExpandedProperty, value);
    }

    public bool CanExpand
    {
        get => GetValue(CanExpandProperty);
        set => SetValue(CanExpandProperty, value);
    }
}
