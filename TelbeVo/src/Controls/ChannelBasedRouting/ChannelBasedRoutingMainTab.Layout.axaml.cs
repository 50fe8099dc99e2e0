/*
 * Lays out the tab's parent grid in code and builds item and flyout templates that bind to the
 * routing view model. On attach to the visual tree, a view-model DataContext gets a single
 * PropertyChanged subscription and the columns are built from its current IsRoutingOpen value.
 * Each later change to that property rebuilds the five columns. The template factories are static,
 * take no instance state, and bind by path to whatever data context the created controls receive.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using ViewModels.ChannelBasedRouting;
using System.ComponentModel;
using Avalonia.Markup.Xaml;
using Avalonia.VisualTree;
using TelbeVo.Controls.Common;
using TelbeVo.Converters;
using TelbeVo.XamlUtils;
using System.Collections.Generic;

namespace TelbeVo.Controls.ChannelBasedRouting;

public partial class ChannelBasedRoutingMainTab : UserControl
{
    private static readonly string _routingModePseudoclassName;

    static ChannelBasedRoutingMainTab()
    {
        _routingModePseudoclassName = "isRoutingMode";
    }
    
    public ChannelBasedRoutingMainTab()
    {
        this.InitializeComponent();
    }

    private void OnAttachToVisualTree(object? sender, VisualTreeAttachmentEventArgs e)
    {
        if(DataContext is ChannelBasedRoutingMainTabViewModel viewModel)
        {
            // Removing the handler before adding it leaves exactly one subscription when the
            // control is attached again, so each change rebuilds the columns only once.
            viewModel.PropertyChanged -= ViewModelPropertyChanged;
            viewModel.PropertyChanged += ViewModelPropertyChanged;
            // Applies the current mode right away, because no change event may arrive before the
            // first layout.
            UpdateColumnDefinitions(viewModel.IsRoutingOpen);
        }
    }

    /// <summary>
    /// This region configures the columns of the xe_ParentGrid to feature an 800 px minimum width on the center when not routing
    /// </summary>
    #region Configure Sizeable-Width Columns
    
    private void ViewModelPropertyChanged(object? pSender, PropertyChangedEventArgs pArgs)
    {
        if(pArgs.PropertyName != nameof(ChannelBasedRoutingMainTabViewModel.IsRoutingOpen)) return;
        // A sender that is not the view model gives false, so the non-routing layout is chosen.
        UpdateColumnDefinitions((pSender as ChannelBasedRoutingMainTabViewModel)?.IsRoutingOpen == true);
    }

    private void UpdateColumnDefinitions(bool pIsRoutingMode)
    {
        // Clearing first keeps the grid at exactly five columns; without it each rebuild would
        // append five more.
        xe_ParentGrid.ColumnDefinitions.Clear();
        xe_ParentGrid.ColumnDefinitions.AddRange(CreateCommonColumnDefinitions(pIsRoutingMode));
    }

    private IEnumerable<ColumnDefinition> CreateCommonColumnDefinitions(bool pIsRoutingMode = true)
    {
        double centerMaxWidth = double.MaxValue;
        // Stays zero in both branches, and the non-routing branch leaves the max unbounded, so
        // only the routing branch caps widths.
        double centerMinWidth = 0;
        if(pIsRoutingMode) {
            centerMaxWidth = 800;
            // Seven stars in total: at a grid width of 3500 px each middle column would get 500
            // px, but at 7000 px each would get 1000 px and is held to 800, with the excess going
            // to the outer 2-star columns.
            return new[]
            {
                new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star), MaxWidth = centerMaxWidth, MinWidth = centerMinWidth},
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star), MaxWidth = centerMaxWidth, MinWidth = centerMinWidth},
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star), MaxWidth = centerMaxWidth, MinWidth = centerMinWidth},
                new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) }
            };
        } else {
            double centerWidth = 800;
            // At a grid width of 1232 px the gutters take 32 px, and the center's one-star share
            // of the remaining 1200 px is about 63 px. Its 800 px minimum then applies, leaving
            // about 200 px for each 9-star side column.
            return new[]
            {
                new ColumnDefinition { Width = new GridLength(16, GridUnitType.Pixel)},
                new ColumnDefinition { Width = new GridLength(9, GridUnitType.Star), MaxWidth = centerMaxWidth, MinWidth = centerMinWidth},
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star), MinWidth = centerWidth},
                new ColumnDefinition { Width = new GridLength(9, GridUnitType.Star), MaxWidth = centerMaxWidth, MinWidth = centerMinWidth},
                new ColumnDefinition { Width = new GridLength(16, GridUnitType.Pixel)}
            };
        }
    }

    #endregion

    #region Templates

    private static StackPanel CreateDeviceItem(IServiceProvider pServiceProvider)
    {
        var panel = new StackPanel { Orientation = Orientation.Horizontal };
        panel.Classes.Add("SelectionGroupOption");
        // Toggles the class on the row whenever the item's HasMissingDevices value changes.
        panel.BindClass("HasMissingDevices", new Binding("HasMissingDevices"), null);

        var dot = new CircleItem { Margin = new Thickness(0, 0, 10, 0) };
        dot.Classes.Add("orangeDot");
        panel.Children.Add(dot);

        var text = new TextBlock();
        text.Bind(TextBlock.TextProperty, new Binding("Name"));
        // Runs the markup extension with the template's service provider and casts its result to
        // the trimming setting.
        text.TextTrimming = (TextTrimming)new PrefixTextTrimmingExtension().ProvideValue(pServiceProvider);
        panel.Children.Add(text);

        return panel;
    }

    private static IsEqualConverter CreateIsEqualConverter()
    {
        return new IsEqualConverter();
    }

    private static NavigliFlyout CreateClearTalkersFlyout()
    {
        var item = new NavigliMenuItem
        {
            Header = TelbeVo.Properties.Resources.CBR_Devices_ClearSelectionOfTalkers,
            FontSize = 14,
            IconWidth = 18,
            IconHeight = 18,
            IconPath = "/Assets/Icons/tab_close.svg"
        };
        item.Bind(MenuItem.CommandProperty, new Binding("ClearTalkerSelectionCommand"));
        // The item is enabled only while a talker is selected.
        item.Bind(InputElement.IsEnabledProperty, new Binding("SelectedTalker") { Converter = ObjectConverters.IsNotNull });

        var menu = new NavigliMenu();
        menu.Items.Add(item);

        return new NavigliFlyout
        {
            Placement = PlacementMode.BottomEdgeAlignedRight,
            Content = menu
        };
    }

    private static NavigliFlyout CreateClearListenersFlyout()
    {
        var item = new NavigliMenuItem();
        // The selected-listener count is inserted into the resource format string to form the
        // header text.
        item.Bind(HeaderedSelectingItemsControl.HeaderProperty, new Binding("SelectedListeners.Count")
        {
            StringFormat = TelbeVo.Properties.Resources.CBR_Devices_ClearSelectionOfListeners
        });
        item.FontSize = 14;
        item.IconWidth = 18;
        item.IconHeight = 18;
        item.IconPath = "/Assets/Icons/tab_close.svg";
        item.Bind(MenuItem.CommandProperty, new Binding("ClearListenerSelectionCommand"));
        // The double negation turns the count into a boolean: zero disables the item, and any
        // other count enables it.
        item.Bind(InputElement.IsEnabledProperty, new Binding("!!SelectedListeners.Count"));

        var menu = new NavigliMenu();
        menu.Items.Add(item);

        return new NavigliFlyout
        {
            Placement = PlacementMode.BottomEdgeAlignedRight,
            Content = menu
        };
    }

    #endregion

}
