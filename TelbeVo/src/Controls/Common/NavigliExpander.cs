/*
 * An Avalonia Expander with extra styled properties for its template to show: collapsed and
 * expanded content, a subheader, side content, the chevron margin, the header size and a header
 * context flyout. It also adds a CanExpand switch. When the template is applied, it looks up the
 * collapsed-content border and the header toggle by name. A pointer release on that border expands
 * the control unless CanExpand is false or the pointer is over the header. Every Expanding event
 * is cancelled while CanExpand is false.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;

namespace TelbeVo.Controls.Common;

public class NavigliExpander : Expander
{
  /// <summary>
  /// Assigned in OnApplyTemplate; it stays null if the template has no ToggleButton named
  /// "ExpanderHeader", and then the header-pointer check in the border handler never returns early.
  /// </summary>
  private Control? _headerContainer;

  /// <summary>
  /// The header's toggle button of the applied template; null before the template is applied.
  /// </summary>
  public Control? HeaderContainer => _headerContainer;

  /// <summary>
  /// Only sets IsExpanded, so while CanExpand is false the Expanding handler added in
  /// OnApplyTemplate cancels it like any other expand.
  /// </summary>
  public void Expand() => IsExpanded = true;

  public static readonly StyledProperty<object?> CollapsedContentProperty =
    AvaloniaProperty.Register<NavigliExpander, object?>(nameof(CollapsedContent));

  public static readonly StyledProperty<object?> ExpandedContentProperty =
    AvaloniaProperty.Register<NavigliExpander, object?>(nameof(ExpandedContent));

  public static readonly StyledProperty<object?> SubheaderContentProperty =
    AvaloniaProperty.Register<NavigliExpander, object?>(nameof(SubheaderContent));

  public static readonly StyledProperty<object?> HeaderSideContentProperty =
    AvaloniaProperty.Register<NavigliExpander, object?>(nameof(HeaderSideContent));

  public static readonly StyledProperty<Avalonia.Thickness> ExpanderChevronMarginProperty =
    AvaloniaProperty.Register<NavigliExpander, Avalonia.Thickness>(nameof(ExpanderChevronMargin));

  /// <summary>
  /// Defaults to true, so the control acts like a plain Expander until this is set to false.
  /// </summary>
  public static readonly StyledProperty<bool> CanExpandProperty =
    AvaloniaProperty.Register<NavigliExpander, bool>(nameof(CanExpand), true);

  /// <summary>
  /// NaN is Avalonia's unset Width or Height value, so a template bound to these properties sizes
  /// the header automatically until a number is assigned.
  /// </summary>
  public static readonly StyledProperty<double> HeaderHeightProperty =
    AvaloniaProperty.Register<NavigliExpander, double>(nameof(HeaderHeight), double.NaN);

  public static readonly StyledProperty<double> HeaderWidthProperty =
    AvaloniaProperty.Register<NavigliExpander, double>(nameof(HeaderWidth), double.NaN);

  public static readonly StyledProperty<FlyoutBase?> HeaderContextFlyoutProperty =
    AvaloniaProperty.Register<NavigliExpander, FlyoutBase?>(nameof(HeaderContextFlyout));

  public object? CollapsedContent
  {
    get => GetValue(CollapsedContentProperty);
    set => SetValue(CollapsedContentProperty, value);
  }

  public object? ExpandedContent
  {
    get => GetValue(ExpandedContentProperty);
    set => SetValue(ExpandedContentProperty, value);
  }

  public object? SubheaderContent
  {
    get => GetValue(SubheaderContentProperty);
    set => SetValue(SubheaderContentProperty, value);
  }

  public object? HeaderSideContent
  {
    get => GetValue(HeaderSideContentProperty);
    set => SetValue(HeaderSideContentProperty, value);
  }

  public Avalonia.Thickness ExpanderChevronMargin
  {
    get => GetValue(ExpanderChevronMarginProperty);
    set => SetValue(ExpanderChevronMarginProperty, value);
  }

  public bool CanExpand
  {
    get => GetValue(CanExpandProperty);
    set => SetValue(CanExpandProperty, value);
  }

  public double HeaderHeight
  {
    get => GetValue(HeaderHeightProperty);
    set => SetValue(HeaderHeightProperty, value);
  }

  public double HeaderWidth
  {
    get => GetValue(HeaderWidthProperty);
    set => SetValue(HeaderWidthProperty, value);
  }

  public FlyoutBase? HeaderContextFlyout
  {
    get => GetValue(HeaderContextFlyoutProperty);
    set => SetValue(HeaderContextFlyoutProperty, value);
  }
  
  protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
  {
    base.OnApplyTemplate(e);

    // The border is optional; without it in the template, clicking the collapsed content never
    // expands the control.
    if ((e.NameScope.Find("PART_CollapsedContentBorder") as Border) is { } collapsedContentBorder)
    {
      collapsedContentBorder.PointerReleased += (_, args) =>
      {
        if (!CanExpand)
          return;

        // A release over the header is left to the header toggle, so the same click is not also
        // turned into a forced expand here.
        if (_headerContainer?.IsPointerOver == true)
          return;

        IsExpanded = true;
      };
    }

    _headerContainer = e.NameScope.Find<ToggleButton>("ExpanderHeader");

    // Setting Cancel from CanExpand blocks every path to IsExpanded = true, including Expand(),
    // the header toggle and the border handler above.
    Expanding += (_, args) =>
    {
      // Prevent opening expander when CanExpand is false
      args.Cancel = !CanExpand;
    };
    
  }
}
