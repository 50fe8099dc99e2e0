/*
 * Declares the styled properties of the NavigliMap user control and builds its visual tree in code
 * rather than from markup. Origin and target properties feed two ListBoxes, and header, footer and
 * center properties feed ContentPresenters placed around them in a three-row root grid.
 * InitializeLayout creates a name scope and registers each element in it under its own name. It
 * also adds a style that keeps list items transparent in every interaction state, and binds each
 * child property to the matching property of the control. CreateItemPresenterStyle builds the
 * nested style for each item state.
 */
using System.Collections;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Styling;
using Avalonia.Threading;

namespace TelbeVo.Controls.Import;

public partial class NavigliMap : UserControl
{
    #region Origin

    /// <summary>
    /// Collection shown by the origin ListBox; InitializeLayout binds xe_OriginItems.ItemsSource to
    /// it, so replacing it repopulates that list.
    /// </summary>
    public static readonly StyledProperty<IEnumerable?> OriginItemsSourceProperty = AvaloniaProperty.Register<NavigliMap, IEnumerable?>(nameof(OriginItemsSource));

    public static readonly StyledProperty<IDataTemplate?> OriginItemTemplateProperty =
        AvaloniaProperty.Register<NavigliMap, IDataTemplate?>(nameof(OriginItemTemplate));

    /// <summary>
    /// Forwarded to xe_OriginItems.SelectionMode; registered without a default, so it starts at
    /// default(SelectionMode).
    /// </summary>
    public static readonly StyledProperty<SelectionMode> OriginItemsSelectionModeProperty =
        AvaloniaProperty.Register<NavigliMap, SelectionMode>(nameof(OriginItemsSelectionMode));

    /// <summary>
    /// Any object; the presenter above the origin list shows it, using a data template when it is
    /// not a control.
    /// </summary>
    public static readonly StyledProperty<object?> OriginHeaderContentProperty = AvaloniaProperty.Register<NavigliMap, object?>(nameof(OriginHeaderContent));

    public static readonly StyledProperty<object?> OriginFooterContentProperty = AvaloniaProperty.Register<NavigliMap, object?>(nameof(OriginFooterContent));

    #endregion

    #region Target

    /// <summary>
    /// Target counterpart of OriginItemsSource, bound to xe_TargetItems.ItemsSource.
    /// </summary>
    public static readonly StyledProperty<IEnumerable?> TargetItemsSourceProperty = AvaloniaProperty.Register<NavigliMap, IEnumerable?>(nameof(TargetItemsSource));

    public static readonly StyledProperty<IDataTemplate?> TargetItemTemplateProperty =
        AvaloniaProperty.Register<NavigliMap, IDataTemplate?>(nameof(TargetItemTemplate));

    public static readonly StyledProperty<SelectionMode> TargetItemsSelectionModeProperty =
        AvaloniaProperty.Register<NavigliMap, SelectionMode>(nameof(TargetItemsSelectionMode));

    public static readonly StyledProperty<object?> TargetHeaderContentProperty = AvaloniaProperty.Register<NavigliMap, object?>(nameof(TargetHeaderContent));

    public static readonly StyledProperty<object?> TargetFooterContentProperty = AvaloniaProperty.Register<NavigliMap, object?>(nameof(TargetFooterContent));

    #endregion

    #region Center

    /// <summary>
    /// Shown by xe_CenterContentContainer, which spans the middle and footer rows in column 1.
    /// </summary>
    public static readonly StyledProperty<object?> CenterContentProperty = AvaloniaProperty.Register<NavigliMap, object?>(nameof(CenterContent));

    #endregion

    #region Layout

    /// <summary>
    /// Each run creates a new name scope, adds another style and replaces Content with a new tree.
    /// </summary>
    private void InitializeLayout()
    {
        // Without a name scope on this control, the Register calls below would have nowhere to go
        // and name lookups on it would find none of these elements.
        var nameScope = new NameScope();
        NameScope.SetNameScope(this, nameScope);

        Name = "thisControl";
        nameScope.Register("thisControl", this);

        // One immutable brush is shared by all setters and the canvas; it cannot change, so one
        // instance is enough.
        var transparent = new ImmutableSolidColorBrush(Colors.Transparent);

        // Matches only ListBoxes carrying the TransparentListBox class, which both lists below
        // add, so other ListBoxes keep their theme background.
        var listBoxStyle = new Style(x => x.OfType<ListBox>().Class("TransparentListBox"));
        listBoxStyle.Setters.Add(new Setter(TemplatedControl.BackgroundProperty, transparent));

        // Nested selector, equivalent to "^ ListBoxItem": any ListBoxItem inside a matching
        // ListBox.
        var itemStyle = new Style(x => x.Nesting().Descendant().OfType<ListBoxItem>());
        itemStyle.Setters.Add(new Setter(TemplatedControl.BackgroundProperty, transparent));
        // Setting the item Background alone is not enough, because the hover, press and selection
        // states paint the item's inner presenter; each state gets its own override.
        itemStyle.Children.Add(CreateItemPresenterStyle(":pointerover", transparent));
        itemStyle.Children.Add(CreateItemPresenterStyle(":pressed", transparent));
        itemStyle.Children.Add(CreateItemPresenterStyle(":selected", transparent));
        listBoxStyle.Children.Add(itemStyle);

        Styles.Add(listBoxStyle);

        // Rows: header (Auto), scrolling lists (*), footer (Auto).
        var rootGrid = new Grid
        {
            Name = "xe_RootGrid",
            RowDefinitions = new RowDefinitions("Auto,*,Auto")
        };
        nameScope.Register("xe_RootGrid", rootGrid);
        // Elements inside the grid that set no DataContext of their own inherit this control, so
        // their bindings resolve against its properties.
        rootGrid.Bind(DataContextProperty, new Binding { Source = this });
        Content = rootGrid;

        var headerOrigin = new ContentPresenter { Name = "xe_HeaderOriginContainer" };
        nameScope.Register("xe_HeaderOriginContainer", headerOrigin);
        // The ! indexer pair binds the presenter's Content to OriginHeaderContent, so later
        // changes to the property reach the presenter.
        headerOrigin[!ContentPresenter.ContentProperty] = this[!OriginHeaderContentProperty];
        rootGrid.Children.Add(headerOrigin);

        var headerTarget = new ContentPresenter { Name = "xe_HeaderTargetContainer" };
        nameScope.Register("xe_HeaderTargetContainer", headerTarget);
        Grid.SetColumn(headerTarget, 2);
        headerTarget[!ContentPresenter.ContentProperty] = this[!TargetHeaderContentProperty];
        rootGrid.Children.Add(headerTarget);

        // Only the middle row scrolls; headers and footers stay in place.
        var scrollViewer = new ScrollViewer { Name = "xe_ScrollViewer" };
        nameScope.Register("xe_ScrollViewer", scrollViewer);
        Grid.SetRow(scrollViewer, 1);
        rootGrid.Children.Add(scrollViewer);

        var innerGrid = new Grid { Name = "xe_Grid" };
        nameScope.Register("xe_Grid", innerGrid);
        scrollViewer.Content = innerGrid;

        // A transparent rather than null Background makes the canvas hit-testable over its empty
        // area. Added first, it sits beneath the list boxes added later to the same grid.
        var canvas = new Canvas { Name = "xe_Canvas", Background = transparent };
        nameScope.Register("xe_Canvas", canvas);
        Grid.SetColumn(canvas, 1);
        innerGrid.Children.Add(canvas);

        // Top alignment keeps the list at its content height instead of stretching it over the
        // row.
        var originItems = new ListBox { Name = "xe_OriginItems", VerticalAlignment = VerticalAlignment.Top };
        nameScope.Register("xe_OriginItems", originItems);
        originItems.Classes.Add("TransparentListBox");
        originItems[!ListBox.SelectionModeProperty] = this[!OriginItemsSelectionModeProperty];
        originItems[!ItemsControl.ItemsSourceProperty] = this[!OriginItemsSourceProperty];
        originItems[!ItemsControl.ItemTemplateProperty] = this[!OriginItemTemplateProperty];
        // Both the single-item and the collection selection properties are forwarded, covering
        // single and multiple selection modes.
        originItems[!SelectingItemsControl.SelectedItemProperty] = this[!SelectedOriginItemProperty];
        originItems[!ListBox.SelectedItemsProperty] = this[!SelectedOriginItemsProperty];
        innerGrid.Children.Add(originItems);

        // Same wiring as xe_OriginItems, using the target properties and column 2.
        var targetItems = new ListBox { Name = "xe_TargetItems", VerticalAlignment = VerticalAlignment.Top };
        nameScope.Register("xe_TargetItems", targetItems);
        targetItems.Classes.Add("TransparentListBox");
        Grid.SetColumn(targetItems, 2);
        targetItems[!ListBox.SelectionModeProperty] = this[!TargetItemsSelectionModeProperty];
        targetItems[!ItemsControl.ItemsSourceProperty] = this[!TargetItemsSourceProperty];
        targetItems[!ItemsControl.ItemTemplateProperty] = this[!TargetItemTemplateProperty];
        targetItems[!SelectingItemsControl.SelectedItemProperty] = this[!SelectedTargetItemProperty];
        targetItems[!ListBox.SelectedItemsProperty] = this[!SelectedTargetItemsProperty];
        innerGrid.Children.Add(targetItems);

        // Added to the root grid, not the scroll viewer, so it does not scroll with the lists.
        var centerContent = new ContentPresenter { Name = "xe_CenterContentContainer" };
        nameScope.Register("xe_CenterContentContainer", centerContent);
        Grid.SetRow(centerContent, 1);
        Grid.SetRowSpan(centerContent, 2);
        Grid.SetColumn(centerContent, 1);
        centerContent[!ContentPresenter.ContentProperty] = this[!CenterContentProperty];
        rootGrid.Children.Add(centerContent);

        var footerOrigin = new ContentPresenter { Name = "xe_FooterOriginContainer" };
        nameScope.Register("xe_FooterOriginContainer", footerOrigin);
        Grid.SetRow(footerOrigin, 2);
        footerOrigin[!ContentPresenter.ContentProperty] = this[!OriginFooterContentProperty];
        rootGrid.Children.Add(footerOrigin);

        // Row 2 and column 2 put it in the footer row under the target header's column.
        var footerTarget = new ContentPresenter { Name = "xe_FooterTargetContainer" };
        nameScope.Register("xe_FooterTargetContainer", footerTarget);
        Grid.SetRow(footerTarget, 2);
        Grid.SetColumn(footerTarget, 2);
        footerTarget[!ContentPresenter.ContentProperty] = this[!TargetFooterContentProperty];
        rootGrid.Children.Add(footerTarget);
    }

    /// <summary>
    /// The pseudoClass argument includes its leading colon, which makes Class match a pseudo-class
    /// rather than a style class.
    /// </summary>
    private static Style CreateItemPresenterStyle(string pseudoClass, IBrush background)
    {
        // For ":selected" this yields "^:selected /template/
        // ContentPresenter#PART_ContentPresenter", reaching into the item's template to the
        // presenter that paints the highlight.
        var style = new Style(x => x.Nesting().Class(pseudoClass).Template().OfType<ContentPresenter>().Name("PART_ContentPresenter"));
        style.Setters.Add(new Setter(ContentPresenter.BackgroundProperty, background));
        return style;
    }

    #endregion
}
