/*
 * Step methods for the DataTable control. Each one does one small piece of work and then writes a
 * number into its ref int outputs for the code that calls it. The work covers applying the control
 * template, building cell presenters for plain and group rows, turning the items source into row
 * items, keeping list box selection in step with the SelectedItems collection, and reading or
 * writing styled properties. Branching steps turn a condition into 0 or 1 and map it onto one of
 * two numbers written to nextState. Finishing steps set exitState instead, and some of them also
 * set resumeState.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Threading;
using Sentry;
using ViewModels;

#endregion

namespace TelbeVo.Controls.Common.DataTable;

public partial class DataTable : TemplatedControl
{
    /// <summary>
    /// Handles a SelectionChanged event by clearing the list box's single selected item. Trace for
    /// Single mode: (1 + -1) * -1 * 5 + 179 = 179. For any other mode: (0 + -1) * -1 * 5 + 179 =
    /// 184.
    /// </summary>
    private static void ClearListBoxSelectedItem(ref int nextState, ref int exitState, ref int resumeState,
        ref int rowIndex, DataTable table, SelectionChangedEventArgs args)
    {
        // Needs _listBox to be set already. AttachTemplateListBox assigns it when the template is
        // applied.
        table._listBox!.SelectedItem = null;
        // Marking the routed event handled stops handlers that skip handled events from seeing
        // this selection change.
        args.Handled = true;
        var state = ((table.SelectionMode == DataTableSelectionMode.Single
                          ? 1
                          : 0) + -1) * -1 * 5 +
                    179;
        nextState = state;
    }

    /// <summary>
    /// Creates the default item template and writes it to both the ref output and ItemTemplate, so
    /// the caller and the control hold the same instance. The next step is 105 when
    /// GroupItemTemplate is set, otherwise 104.
    /// </summary>
    private static void ApplyDefaultItemTemplate(ref int nextState, ref int exitState, ref int resumeState,
        ref IDataTemplate defaultItemTemplate, DataTable table,
        TemplateAppliedEventArgs args)
    {
        var target = table;
        var createdTemplate = table.CreateDefaultItemTemplate();
        var template = createdTemplate;
        defaultItemTemplate = template;
        target.ItemTemplate = createdTemplate;
        int hasGroupTemplate;
        if (table.GroupItemTemplate == null) hasGroupTemplate = 0;
        else
        {
            hasGroupTemplate = 1;
        }

        var state = hasGroupTemplate * 1 +
                    104;
        nextState = state;
    }

    /// <summary>
    /// Registers the default and then the alternate list box templates. Filtering and sorting are
    /// refreshed only after that, and then the step exits with 0.
    /// </summary>
    private static void InitializeTemplatesAndView(ref int nextState, ref int exitState, ref int resumeState,
        ref IDataTemplate defaultItemTemplate, DataTable table,
        TemplateAppliedEventArgs args)
    {
        table.AddDefaultListBoxTemplates();
        table.AddAlternateListBoxTemplates();
        // Filtering is refreshed here with true. RebuildDataItems passes false for the same call.
        table.UpdateFiltering(true);
        table.UpdateSorting();
        exitState = 0;
    }

    /// <summary>
    /// Builds the cell row for a plain item and returns it as the step's result, with exitState 0.
    /// </summary>
    private static Control? CreateRowCellsPresenter(ref int nextState, ref int exitState, ref int resumeState,
        ref IEnumerable<Control> cells,
        ref Control? firstCell, DataTable table)
    {
        var presenter = new DataTableCellsPresenter();
        var containers = table.CreateCellContainers();
        cells = containers;
        var first = cells.FirstOrDefault();
        firstCell = first;
        // The 40-unit left margin on the first cell applies only to plain rows. If there are no
        // cells, firstCell is null and no margin is set.
        if (firstCell != null) firstCell.Margin = new Thickness(40, 0, 0, 0);
        presenter.Children.AddRange(cells);
        exitState = 0;
        return presenter;
    }

    private static object? ReturnConversionValue(ref int nextState, ref int exitState,
        ref int resumeState,
        ref Type targetType, ref object? value, ref string?[] arguments, ref int index, ref string argument,
        string? parameter,
        object? source)
    {
        var result = value;
        exitState = 0;
        return result;
    }

    /// <summary>
    /// Builds the cell row for a group item. A two-column grid ("Auto, *") holds the chevron and
    /// the first cell, and the remaining cells follow the grid in the presenter. Example with four
    /// containers: the grid holds the chevron and cell 0, and the presenter's children are the
    /// grid, cell 1, cell 2 and cell 3.
    /// </summary>
    private static Control CreateGroupRowCellsPresenter(ref int nextState, ref int exitState, ref int resumeState,
        ref Grid stackGrid,
        ref IEnumerable<Control> cells,
        ref Control? firstCell, DataTable table)
    {
        var presenter = new DataTableCellsPresenter();
        var grid = new Grid { ColumnDefinitions = new ColumnDefinitions("Auto, *") };
        stackGrid = grid;
        var containers = table.CreateCellContainers();
        cells = containers;
        var first = cells.FirstOrDefault();
        firstCell = first;
        // The cells after the first are copied into a list here. From this point, cells no longer
        // includes the cell that goes inside the grid.
        containers = cells.Skip(1).ToList();
        cells = containers;
        // The chevron is added without a column setting, so it stays in column 0, the "Auto"
        // column.
        stackGrid.Children.Add(new ContentControl { Template = table.ChevronTemplate });
        if (firstCell != null)
        {
            // Column 1 is the "*" column, so the first cell takes the space left after the
            // chevron.
            firstCell.SetValue(Grid.ColumnProperty, 1);

            stackGrid.Children.Add(firstCell);
        }

        presenter.Children.Add(stackGrid);
        presenter.Children.AddRange(cells);
        exitState = 0;
        return presenter;
    }

    /// <summary>
    /// Starts walking the root children through a non-generic enumerator and moves on to step 258.
    /// </summary>
    private static void BeginRootChildrenEnumeration(ref int nextState, ref int exitState, ref int resumeState,
        Exception error,
        ref IEnumerator hierarchicalEnumerator, ref object? item, ref IExpandable? hierarchicalItem,
        ref ArgumentOutOfRangeException outOfDataItemsError, ref IDisposable? hierarchicalEnumeratorDisposable,
        IEnumerable rootChildren, DataTable table)
    {
        var enumerator = rootChildren.GetEnumerator();
        hierarchicalEnumerator = enumerator;
        nextState = 258;
    }

    /// <summary>
    /// Does no work. It only passes control on to step 276.
    /// </summary>
    private static void ContinueInsertChildren(ref int nextState, ref int exitState, ref int resumeState,
        Exception error, ref GroupItemData groupItem, ref int dataItemIndex, ref IEnumerator childrenEnumerator,
        ref object? item,
        ref IDisposable? childrenDisposable, IList dataItems, IExpandable hierarchicalParent, DataTable table,
        int index)
    {
        nextState = 276;
    }

    /// <summary>
    /// Queues a refresh of ProcessedItems on the UI thread instead of running it inline, so the
    /// refresh happens after the current work returns.
    /// </summary>
    private static void PostRefreshToUIThread(ref int nextState, ref int exitState, ref int resumeState,
        ref DispatcherPriority priority, DataTable table)
    {
        var dispatcher = Dispatcher.UIThread;
        // The null-conditional call is checked when the posted action runs, not when it is queued.
        // If ProcessedItems is null at that point, nothing happens.
        var action = new Action(() => table.ProcessedItems?.Refresh());
        // The priority is set to the enum's default value and also written back through the ref
        // parameter.
        priority = default;
        dispatcher.Post(action, priority);
        exitState = 0;
    }

    /// <summary>
    /// Reads the ChevronTemplate styled property. CreateGroupRowCellsPresenter uses this value
    /// through ChevronTemplate.
    /// </summary>
    private static IControlTemplate? GetChevronTemplateCore(ref int nextState, ref int exitState, ref int resumeState,
        DataTable table)
    {
        var template = table.GetValue(ChevronTemplateProperty);
        exitState = 0;
        return template;
    }

    /// <summary>
    /// Sets exitState 5 and resumeState 316 and does nothing else.
    /// </summary>
    private static void LeaveCollectionChangedHandler(ref int nextState, ref int exitState, ref int resumeState,
        Exception error, ref List<BaseItem>.Enumerator newRowsEnumerator,
        ref BaseItem? dataItem,
        ref int dataItemIndex, ref IEnumerator itemsEnumerator, ref object? item,
        ref IDisposable? itemsDisposable,
        ref IEnumerator<BaseItem>? dataItemsEnumerator, ref BaseItem? currentDataItem,
        NotifyCollectionChangedEventArgs e,
        DataTable table)
    {
        exitState = 5;
        resumeState = 316;
    }

    /// <summary>
    /// Branches on a negative index: index -1 gives 1 * 1 + 68 = 69, and index 0 or higher gives
    /// 68. The null return carries no result; only nextState matters here.
    /// </summary>
    private static string? CheckRowIndexNegative(ref int nextState, ref int exitState, ref int resumeState,
        ref string result, int index,
        DataTable table)
    {
        var state = (index < 0
                         ? 1
                         : 0) * 1 +
                    68;
        nextState = state;
        string? value = null;
        return value;
    }

    /// <summary>
    /// Does no work. It only passes control on to step 161, the same step MatchSelectedItem reaches
    /// when no row matches.
    /// </summary>
    private static void ContinueSelectionSync(ref int nextState, ref int exitState, ref int resumeState,
        Exception error,
        ref DataTableListBox? listBox, ref IList? selectedItems, ref IEnumerator selectedItemsEnumerator,
        ref BaseItem? correspondingItem, ref IDisposable? selectedItemsEnumeratorDisposable,
        DataTable table)
    {
        nextState = 161;
    }

    /// <summary>
    /// Wraps the current source item as an ItemData row and registers it with ObserveDataItem. It
    /// then advances the enumerator: if another item exists, 1 * -16 + 252 = 236, and if the
    /// sequence is finished, 252.
    /// </summary>
    private static List<BaseItem>? AddRootDataItem(ref int nextState, ref int exitState, ref int resumeState,
        Exception error,
        ref List<BaseItem> items, ref IEnumerator itemsEnumerator,
        ref object? item, ref IExpandable? expandable,
        ref GroupItemData groupItem,
        ref IEnumerator? nestedEnumerator, ref object? nestedItem, ref IDisposable? enumeratorDisposable,
        IEnumerable rootChildren, DataTable table)
    {
        // item must already hold the enumerator's current element, so the enumerator must have
        // been advanced before this step runs.
        items.Add(new ItemData(item));
        table.ObserveDataItem(item);
        var state = (itemsEnumerator.MoveNext()
                         ? 1
                         : 0) * -16 +
                    252;
        nextState = state;
        List<BaseItem>? result = null;
        return result;
    }

    /// <summary>
    /// Checks whether index is still inside arguments. Example with three arguments: index 2 gives
    /// 359 - 4 = 355, and index 3 gives 359.
    /// </summary>
    private static object? CheckArgumentIndex(ref int nextState, ref int exitState, ref int resumeState,
        ref Type targetType,
        ref object? value, ref string?[] arguments,
        ref int index, ref string argument, string? parameter, object? source)
    {
        var state = (index < arguments.Length
                         ? 1
                         : 0) * -4 +
                    359;
        nextState = state;
        object? result = null;
        return result;
    }

    /// <summary>
    /// Connects the templated list box to the control. It looks up PART_ListBox, copies the
    /// virtualization setting to it, subscribes to its selection changes, then syncs the selection
    /// mode, the single selection and the multi selection.
    /// </summary>
    private static void
        AttachTemplateListBox(ref int nextState, ref int exitState, ref int resumeState,
            ref IDataTemplate defaultItemTemplate,
            DataTable table,
            TemplateAppliedEventArgs args)
    {
        table.OnApplyTemplate(args);
        // A template without a DataTableListBox named PART_ListBox fails here with
        // InvalidOperationException, before any other list box setup runs.
        table._listBox =
            args.NameScope.Find<DataTableListBox>("PART_ListBox") ??
            throw new InvalidOperationException("PART_ListBox element not found.");
        table._listBox.UseDefaultVirtualization = table.UseDefaultVirtualization;
        // The handler is attached before the three selection updates below run, so any
        // SelectionChanged they raise reaches CoreCollectionSelectionChanged.
        table._listBox.SelectionChanged += table.CoreCollectionSelectionChanged;
        table.HandleCoreCollectionSelectionMode();
        table.UpdateCoreCollectionSingleSelection();
        table.UpdateCoreCollectionMultiSelection();
        int hasHeaderTemplate;
        if (table.HeaderTemplate == null) hasHeaderTemplate = 0;
        else
        {
            hasHeaderTemplate = 1;
        }

        // The next step is 101 when a HeaderTemplate is set, otherwise 100.
        var state = hasHeaderTemplate * 1 + 100;
        nextState = state;
    }

    /// <summary>
    /// Finds where the children of a group should go: the slot right after the group's row in
    /// DataItems.
    /// </summary>
    private static void FindGroupInsertIndex(ref int nextState, ref int exitState, ref int resumeState,
        ref int index,
        DataTable table, IExpandable hierarchicalParent, IList selectedItems)
    {
        // IndexOf compares with Equals against a new GroupItemData, so an existing row is found
        // only through that type's equality. A missing group gives -1 + 1 = 0.
        var groupIndex = table.DataItems.IndexOf(new GroupItemData(hierarchicalParent)) + 1;
        index = groupIndex;
        // Because of the +1, index is at least 0 here whenever IndexOf returns -1 or higher, and
        // the state is then 294. A negative index would give 7 + 294 = 301.
        var state = (index < 0
                         ? 1
                         : 0) * 7 +
                    294;
        nextState = state;
    }

    /// <summary>
    /// Ends a conversion-style step with a null result and exitState 0.
    /// </summary>
    private static object? ReturnNullConversionValue(ref int nextState, ref int exitState, ref int resumeState,
        ref Type targetType,
        ref object? value, ref string?[] arguments,
        ref int index, ref string argument, string? parameter, object? source)
    {
        exitState = 0;
        return null;
    }

    /// <summary>
    /// Checks whether the children enumerator needs disposing. Enumerators from a non-generic
    /// IEnumerable do not have to implement IDisposable, so the cast can yield null. A disposable
    /// enumerator leads to 279, a missing one to 280.
    /// </summary>
    private static void ResolveChildrenEnumeratorDisposable(ref int nextState, ref int exitState, ref int resumeState,
        Exception error,
        ref GroupItemData dataItem, ref int dataItemIndex,
        ref IEnumerator childrenEnumerator, ref object? item, ref IDisposable? childrenDisposable,
        IList dataItems, IExpandable hierarchicalParent,
        DataTable table, int index)
    {
        var disposable = childrenEnumerator as IDisposable;
        childrenDisposable = disposable;
        int isMissing;
        if (childrenDisposable != null) isMissing = 0;
        else
        {
            isMissing = 1;
        }

        var state = isMissing * 1 + 279;
        nextState = state;
    }

    /// <summary>
    /// Reads the SortingDirection styled property and exits with 0.
    /// </summary>
    private static ListSortDirection GetSortingDirectionCore(ref int nextState, ref int exitState, ref int resumeState,
        DataTable table)
    {
        var direction = table.GetValue(SortingDirectionProperty);
        exitState = 0;
        return direction;
    }

    /// <summary>
    /// Adds the children of the given parent through AddChildrenOf and then goes on to step 353.
    /// </summary>
    private static void AddChildrenOfParent(ref int nextState, ref int exitState, ref int resumeState,
        ref IExpandable hierarchicalParent, object? item, DataTable table)
    {
        table.AddChildrenOf(hierarchicalParent);
        nextState = 353;
    }

    /// <summary>
    /// Checks whether the collection change is a Reset. Trace: Reset gives (1 + -1) * -1 * 9 + 327
    /// = 327. Any other action gives (0 + -1) * -1 * 9 + 327 = 336.
    /// </summary>
    private static void CheckResetAction(ref int nextState, ref int exitState, ref int resumeState, Exception error,
        ref List<BaseItem>.Enumerator newRowsEnumerator, ref BaseItem? dataItem,
        ref int dataItemIndex, ref IEnumerator itemsEnumerator,
        ref object? item,
        ref IDisposable? itemsDisposable,
        ref IEnumerator<BaseItem>? dataItemsEnumerator,
        ref BaseItem? currentDataItem, NotifyCollectionChangedEventArgs e, DataTable table)
    {
        var state = ((e.Action == NotifyCollectionChangedAction.Reset
                          ? 1
                          : 0) + -1) * -1 *
                    9 +
                    327;
        nextState = state;
    }

    /// <summary>
    /// Sets exitState 6 and resumeState 217 and does nothing else.
    /// </summary>
    private static void LeaveItemsSourceChangedHandler(ref int nextState, ref int exitState, ref int resumeState,
        Exception error,
        ref INotifyCollectionChanged oldNotifier, ref INotifyCollectionChanged newNotifier,
        ref IEnumerable oldItems, ref IEnumerator newItemsEnumerator,
        ref object? item, ref IExpandable? expandable, ref IDisposable? newItemsDisposable,
        ref IEnumerable? newItems, ref object? newItem, object? e,
        DataTable table,
        object? sender)
    {
        exitState = 6;
        resumeState = 217;
    }

    /// <summary>
    /// Handles an error raised while walking the root children. The error is cast to
    /// ArgumentOutOfRangeException, so any other exception type fails here with
    /// InvalidCastException.
    /// </summary>
    private static void ReportFilteredItemRemovalError(ref int nextState,
        ref int exitState, ref int resumeState,
        Exception error, ref IEnumerator hierarchicalEnumerator, ref object? item,
        ref IExpandable? hierarchicalItem,
        ref ArgumentOutOfRangeException exception, ref IDisposable? hierarchicalEnumeratorDisposable,
        IEnumerable rootChildren, DataTable table)
    {
        var outOfRangeError = (ArgumentOutOfRangeException)error;
        exception = outOfRangeError;
        // The exception is sent to Sentry wrapped in a DataTableException and is not rethrown by
        // this step. It then sets exitState 4 and resumeState 265.
        SentrySdk.CaptureException(
            new DataTableException(
                "The underlying DataGridCollectionView thrown an exception while trying to remove item which was filtered out. This is happening because of bug in DataGridCollectionView. This should not have any impact on a user, but we log it to check how often this is reproduced in standard usage.",
                exception));
        exitState = 4;
        resumeState = 265;
    }

    /// <summary>
    /// Copies one saved selected item back into SelectedItems. The struct enumerator is passed by
    /// ref, so MoveNext advances the caller's enumerator and not a copy. With more items left the
    /// state is 199 - 2 = 197, otherwise 199.
    /// </summary>
    private static void RestoreNextSelectedItem(ref int nextState, ref int exitState, ref int resumeState,
        Exception error,
        ref List<object?> selectedItems,
        ref List<object?>.Enumerator selectedItemsEnumerator, ref object item, ref object? currentItem,
        DataTable table)
    {
        // Current is valid only because a MoveNext that returned true came before this step.
        var current = selectedItemsEnumerator.Current;
        currentItem = current;
        table.SelectedItems.Add(currentItem);
        var state = (selectedItemsEnumerator.MoveNext()
                         ? 1
                         : 0) * -2 +
                    199;
        nextState = state;
    }

    /// <summary>
    /// Returns the backing _dataItems collection. It sets exitState 1, where the other getters in
    /// this file set 0.
    /// </summary>
    private static ObservableCollection<BaseItem> GetDataItemsCore(ref int nextState, ref int exitState,
        ref int resumeState,
        DataTable table)
    {
        var items = table._dataItems;
        exitState = 1;
        return items;
    }

    /// <summary>
    /// Moves the SelectedItemsCollectionChanged subscription away from the old collection. The
    /// unsubscribe happens first, so the old collection stops raising into this table even when the
    /// new value is not usable.
    /// </summary>
    private static void DetachOldItemsSource(ref int nextState, ref int exitState, ref int resumeState,
        ref INotifyCollectionChanged collection, ref IList? list,
        ref INotifyCollectionChanged? newCollection, AvaloniaPropertyChangedEventArgs args, DataTable table)
    {
        collection.CollectionChanged -= table.SelectedItemsCollectionChanged;
        var newList = args.NewValue as IList;
        list = newList;
        int isMissing;
        // A new value that is null or not an IList gives 2 + 78 = 80. An IList gives 78.
        if (list != null) isMissing = 0;
        else
        {
            isMissing = 1;
        }

        var state = isMissing * 2 +
                    78;
        nextState = state;
    }

    /// <summary>
    /// Sets exitState 0 and does nothing else.
    /// </summary>
    private static void LeaveChildrenInsertion(ref int nextState, ref int exitState, ref int resumeState,
        Exception error,
        ref GroupItemData dataItem, ref int dataItemIndex,
        ref IEnumerator childrenEnumerator, ref object? item, ref IDisposable? childrenDisposable,
        IExpandable hierarchicalParent, DataTable table)
    {
        exitState = 0;
    }

    /// <summary>
    /// Branches on UseManualProcessing: enabled gives 2 + 130 = 132, disabled gives 130. The value
    /// argument is not read in this step.
    /// </summary>
    private static void CheckManualProcessing(ref int nextState, ref int exitState, ref int resumeState,
        DataTable table,
        bool value)
    {
        var state = (table.UseManualProcessing
                         ? 1
                         : 0) * 2 +
                    130;
        nextState = state;
    }

    /// <summary>
    /// Advances the column enumerator, which is passed by ref so the caller's position moves. More
    /// columns gives 125 - 2 = 123. The end gives 125, and DisposeColumnEnumerator then releases
    /// the enumerator.
    /// </summary>
    private static void MoveNextColumn(ref int nextState, ref int exitState, ref int resumeState, Exception error,
        ref ImmutableList<DataTableColumn>.Enumerator enumerator, DataTable dataTable)
    {
        var state = (enumerator.MoveNext()
                         ? 1
                         : 0) * -2 +
                    125;
        nextState = state;
    }

    /// <summary>
    /// Picks the first alternate template, in list order, whose Match accepts host. Later matches
    /// are ignored. A found template leads to 389, none to 390, and the null return carries no
    /// control.
    /// </summary>
    private static Control? FindAlternateItemTemplate(ref int nextState, ref int exitState, ref int resumeState,
        ref IDataTemplate? alternateItemTemplate,
        object? host, DataTable table)
    {
        var template = table._alternateTemplates.FirstOrDefault(template => template.Match(host));
        alternateItemTemplate = template;
        int isMissing;
        if (alternateItemTemplate != null) isMissing = 0;
        else
        {
            isMissing = 1;
        }

        var state = isMissing * 1 +
                    389;
        nextState = state;
        Control? result = null;
        return result;
    }

    /// <summary>
    /// Maps a newly added selected item to its row by comparing each row's CoreItem with Equals. If
    /// ProcessedItems is null, no row is found.
    /// </summary>
    private static void MatchAddedSelectedItem(ref int nextState, ref int exitState, ref int resumeState,
        Exception error,
        ref DataTableListBox? listBox, ref IList? selectedItems,
        ref IEnumerator selectedItemsEnumerator,
        ref IDisposable? selectedItemsEnumeratorDisposable,
        ref BaseItem? correspondingItem, DataTable table,
        NotifyCollectionChangedEventArgs e)
    {
        var item = selectedItemsEnumerator.Current;
        var processedItems = table.ProcessedItems;
        BaseItem? found;
        if (processedItems == null)
        {
            found = null;
        }
        else found = processedItems.Cast<BaseItem>().FirstOrDefault(row => Equals(row.CoreItem, item));

        correspondingItem = found;
        var match = found;
        // Rows are compared by reference here, while CoreItem was compared with Equals. When no
        // row matched, match is null and the check looks for a null entry among the list box's
        // selected items. Already selected leads to 370, not yet selected to 369.
        var state = (table._listBox!.SelectedItems!
                         .Cast<object>()
                         .Any(selected => selected == match)
                        ? 1
                        : 0) * 1 +
                    369;
        nextState = state;
    }

    /// <summary>
    /// Branches on whether the header cells presenter exists: present gives 141, absent gives 140.
    /// </summary>
    private static void CheckHeaderCellsPresenter(ref int nextState, ref int exitState, ref int resumeState,
        DataTable table)
    {
        int hasPresenter;
        if (table._headerCellsPresenter == null) hasPresenter = 0;
        else
        {
            hasPresenter = 1;
        }

        var state = hasPresenter * 1 + 140;
        nextState = state;
    }

    /// <summary>
    /// Ends the building of root items with exitState 2 and a null result. ReturnRootItems is the
    /// step that hands back the list.
    /// </summary>
    private static List<BaseItem>? LeaveRootItemsCreation(ref int nextState, ref int exitState, ref int resumeState,
        Exception error,
        ref List<BaseItem> items, ref IEnumerator itemsEnumerator,
        ref object? item, ref IExpandable? expandable,
        ref GroupItemData groupItem,
        ref IEnumerator? nestedEnumerator, ref object? nestedItem,
        ref IDisposable? enumeratorDisposable, IEnumerable rootChildren,
        DataTable table)
    {
        exitState = 2;
        List<BaseItem>? result = null;
        return result;
    }

    /// <summary>
    /// Releases the items enumerator and sets exitState 4. itemsDisposable must be non-null here,
    /// so this step is reached only when the enumerator turned out to be disposable.
    /// </summary>
    private static void DisposeDataItemsEnumerator(ref int nextState, ref int exitState, ref int resumeState,
        Exception error,
        ref List<BaseItem>.Enumerator newRowsEnumerator, ref BaseItem? dataItem,
        ref int dataItemIndex, ref IEnumerator itemsEnumerator,
        ref object? item,
        ref IDisposable? itemsDisposable,
        ref IEnumerator<BaseItem>? dataItemsEnumerator,
        ref BaseItem? currentDataItem, NotifyCollectionChangedEventArgs e, DataTable table)
    {
        itemsDisposable!.Dispose();
        exitState = 4;
    }

    /// <summary>
    /// Sets exitState 4 and resumeState 292 and does nothing else.
    /// </summary>
    private static void LeaveChildrenInsertionWithFinally(ref int nextState, ref int exitState, ref int resumeState,
        Exception error,
        ref GroupItemData dataItem, ref int dataItemIndex,
        ref IEnumerator childrenEnumerator, ref object? item, ref IDisposable? childrenDisposable,
        IExpandable hierarchicalParent, DataTable table)
    {
        exitState = 4;
        resumeState = 292;
    }

    /// <summary>
    /// Writes the UseDefaultVirtualization styled property. AttachTemplateListBox copies this value
    /// to the list box when the template is applied.
    /// </summary>
    private static void SetUseDefaultVirtualizationCore(ref int nextState, ref int exitState, ref int resumeState,
        DataTable table, bool value)
    {
        table.SetValue(UseDefaultVirtualizationProperty, value);
        exitState = 0;
    }

    /// <summary>
    /// Compares the selected entry at rowIndex with the list box's SelectedItem by reference. The
    /// same object gives 182, a different one 181. rowIndex must lie within SelectedItems.
    /// </summary>
    private static void CheckSelectedItemAtRow(ref int nextState, ref int exitState, ref int resumeState,
        ref int rowIndex,
        DataTable table,
        SelectionChangedEventArgs args)
    {
        var state = (table._listBox!.SelectedItems![rowIndex] ==
                     table._listBox.SelectedItem
                        ? 1
                        : 0) *
                    1 +
                    181;
        nextState = state;
    }

    /// <summary>
    /// Starts pushing newly added items into the list box selection. _canModifySelectionCollection
    /// is cleared for the duration, and ResetListBoxSelection sets it back to true.
    /// </summary>
    private static void
        BeginAddedItemsSync(ref int nextState, ref int exitState, ref int resumeState,
            Exception error,
            ref DataTableListBox? listBox, ref IList? selectedItems, ref IEnumerator selectedItemsEnumerator,
            ref IDisposable? selectedItemsEnumeratorDisposable,
            ref BaseItem? correspondingItem, DataTable table,
            NotifyCollectionChangedEventArgs e)
    {
        table._canModifySelectionCollection = false;
        // A change without NewItems walks an empty array, so the loop that follows finishes at
        // once.
        var newItemsEnumerator = (e.NewItems ?? Array.Empty<object?>()).GetEnumerator();
        selectedItemsEnumerator = newItemsEnumerator;
        nextState = 367;
    }

    /// <summary>
    /// Branches on whether a sort member path is set: present gives 147, absent gives 146.
    /// </summary>
    private static void CheckSortMemberPath(ref int nextState, ref int exitState, ref int resumeState,
        ref int rowIndex,
        ref ListSortDirection value, ref string? sortMemberPath,
        DataTable table)
    {
        int hasPath;
        if (sortMemberPath == null) hasPath = 0;
        else
        {
            hasPath = 1;
        }

        var state = hasPath * 1 + 146;
        nextState = state;
    }

    /// <summary>
    /// Finds the row whose CoreItem equals the current selected item. A match leads to 160. No
    /// match, including a null ProcessedItems, leads to 161.
    /// </summary>
    private static void MatchSelectedItem(ref int nextState, ref int exitState, ref int resumeState,
        Exception error,
        ref DataTableListBox? listBox, ref IList? selectedItems, ref IEnumerator selectedItemsEnumerator,
        ref BaseItem? correspondingItem, ref IDisposable? selectedItemsEnumeratorDisposable,
        DataTable table)
    {
        var item = selectedItemsEnumerator.Current;
        var processedItems = table.ProcessedItems;
        BaseItem? found;
        if (processedItems == null)
        {
            found = null;
        }
        else found = processedItems.Cast<BaseItem>().FirstOrDefault(row => Equals(row.CoreItem, item));

        var match = found;
        correspondingItem = match;
        int isMissing;
        if (correspondingItem != null) isMissing = 0;
        else
        {
            isMissing = 1;
        }

        var state = isMissing * 1 +
                    160;
        nextState = state;
    }

    /// <summary>
    /// Sets exitState 0 and does nothing else.
    /// </summary>
    private static void LeaveSelectedItemsRestore(ref int nextState, ref int exitState,
        ref int resumeState,
        Exception error, ref List<object?> selectedItems,
        ref List<object?>.Enumerator selectedItemsEnumerator, ref object item, ref object? currentItem,
        DataTable table)
    {
        exitState = 0;
    }

    /// <summary>
    /// Rebuilds everything after the items source changes. A new DataItems collection is filled
    /// from CreateDataItems, and a new DataGridCollectionView is built over it. Filtering and
    /// sorting are refreshed only after the new view is in place.
    /// </summary>
    private static void RebuildDataItems(ref int nextState, ref int exitState, ref int resumeState,
        Exception error,
        ref INotifyCollectionChanged oldNotifier, ref INotifyCollectionChanged newNotifier,
        ref IEnumerable oldItems, ref IEnumerator newItemsEnumerator,
        ref object? item, ref IExpandable? expandable, ref IDisposable? newItemsDisposable,
        ref IEnumerable? newItems, ref object? newItem, object? e,
        DataTable table,
        object? sender)
    {
        table.DataItems = [..
            table.CreateDataItems(newItems)
        ];
        table.ProcessedItems = new DataGridCollectionView(table.DataItems);
        table.UpdateFiltering(false);
        table.UpdateSorting();
        // newItems is treated as non-null here. After the rebuild it is walked again from the
        // start at step 219.
        var enumerator = newItems!.GetEnumerator();
        newItemsEnumerator = enumerator;
        nextState = 219;
    }

    /// <summary>
    /// Sets exitState 3 and does nothing else.
    /// </summary>
    private static void LeaveGroupInsertion(ref int nextState, ref int exitState, ref int resumeState,
        Exception error,
        ref GroupItemData dataItem, ref int dataItemIndex,
        ref IEnumerator childrenEnumerator, ref object? item, ref IDisposable? childrenDisposable,
        IList dataItems, IExpandable hierarchicalParent,
        DataTable table, int index)
    {
        exitState = 3;
    }

    /// <summary>
    /// Checks that the insert index is inside DataItems. Example with five rows: index 4 gives (1 +
    /// -1) * -1 + 300 = 300, and index 5 gives (0 + -1) * -1 + 300 = 301.
    /// </summary>
    private static void
        CheckIndexInRange(ref int nextState, ref int exitState, ref int resumeState, ref int index,
            DataTable table, IExpandable hierarchicalParent, IList dataItems)
    {
        var state = ((index <
                      table.DataItems.Count
                          ? 1
                          : 0) + -1) * -1 *
                    1 +
                    300;
        nextState = state;
    }

    /// <summary>
    /// Empties DataItems in place and exits with 0. CheckResetAction's Reset path shares this
    /// step's parameters.
    /// </summary>
    private static void ClearDataItems(ref int nextState, ref int exitState, ref int resumeState,
        Exception error,
        ref List<BaseItem>.Enumerator newRowsEnumerator, ref BaseItem? dataItem,
        ref int dataItemIndex, ref IEnumerator itemsEnumerator,
        ref object? item,
        ref IDisposable? itemsDisposable,
        ref IEnumerator<BaseItem>? dataItemsEnumerator,
        ref BaseItem? currentDataItem, NotifyCollectionChangedEventArgs e, DataTable table)
    {
        table.DataItems.Clear();
        exitState = 0;
    }

    /// <summary>
    /// Advances the added-items enumerator: more items gives 380 - 3 = 377, the end gives 380.
    /// </summary>
    private static void MoveNextAddedItem(ref int nextState, ref int exitState, ref int resumeState,
        Exception error,
        ref DataTableListBox? listBox, ref IList? selectedItems,
        ref IEnumerator selectedItemsEnumerator,
        ref IDisposable? selectedItemsEnumeratorDisposable,
        ref BaseItem? correspondingItem, DataTable table, NotifyCollectionChangedEventArgs e)
    {
        var state = (selectedItemsEnumerator.MoveNext()
                         ? 1
                         : 0) * -3 +
                    380;
        nextState = state;
    }

    /// <summary>
    /// Sets exitState 0 and does nothing else.
    /// </summary>
    private static void LeaveViewChange(ref int nextState, ref int exitState, ref int resumeState,
        DataTable table)
    {
        exitState = 0;
    }

    /// <summary>
    /// Sets exitState 0 and does nothing else.
    /// </summary>
    private static void LeaveDataItemsChange(ref int nextState, ref int exitState, ref int resumeState,
        Exception error,
        ref List<BaseItem>.Enumerator newRowsEnumerator, ref BaseItem? dataItem,
        ref int dataItemIndex, ref IEnumerator itemsEnumerator,
        ref object? item,
        ref IDisposable? itemsDisposable,
        ref IEnumerator<BaseItem>? dataItemsEnumerator,
        ref BaseItem? currentDataItem, NotifyCollectionChangedEventArgs e, DataTable table)
    {
        exitState = 0;
    }

    /// <summary>
    /// Uses the same lookup as MatchAddedSelectedItem, but for a removed item. A matching row leads
    /// to 378, no match to 379.
    /// </summary>
    private static void MatchRemovedSelectedItem(ref int nextState, ref int exitState, ref int resumeState,
        Exception error,
        ref DataTableListBox? listBox, ref IList? selectedItems, ref IEnumerator selectedItemsEnumerator,
        ref IDisposable? selectedItemsEnumeratorDisposable,
        ref BaseItem? correspondingItem, DataTable table,
        NotifyCollectionChangedEventArgs e)
    {
        var item = selectedItemsEnumerator.Current;
        var processedItems = table.ProcessedItems;
        BaseItem? found;
        if (processedItems == null)
        {
            found = null;
        }
        else found = processedItems.Cast<BaseItem>().FirstOrDefault(row => Equals(row.CoreItem, item));

        var match = found;
        correspondingItem = match;
        int isMissing;
        if (correspondingItem != null) isMissing = 0;
        else
        {
            isMissing = 1;
        }

        var state = isMissing * 1 +
                    378;
        nextState = state;
    }

    /// <summary>
    /// Reports whether item is missing from the list box selection, by comparing each selected
    /// row's CoreItem with Contains. A null SelectedItems returns false, so the item counts as
    /// selected in that case. Every selected entry must be a BaseItem for the cast to succeed.
    /// </summary>
    private static
        bool IsItemNotSelected(ref int nextState, ref int exitState, ref int resumeState, DataTable table,
            object? item)
    {
        var selectedItems = table._listBox!.SelectedItems;
        if (selectedItems == null)
        {
            var result = false;
            exitState = 0;
            return result;
        }

        var notSelected = !selectedItems.Cast<BaseItem>().Select(i => i.CoreItem).Contains(item);
        exitState = 0;
        return notSelected;
    }

    /// <summary>
    /// Sets exitState 4 and resumeState 270 and does nothing else.
    /// </summary>
    private static void LeaveRootChildrenEnumeration(ref int nextState, ref int exitState, ref int resumeState,
        Exception error,
        ref IEnumerator hierarchicalEnumerator, ref object? item, ref IExpandable? hierarchicalItem,
        ref ArgumentOutOfRangeException exception, ref IDisposable? hierarchicalEnumeratorDisposable,
        IEnumerable rootChildren, DataTable table)
    {
        exitState = 4;
        resumeState = 270;
    }

    /// <summary>
    /// Reads the flag that BeginAddedItemsSync clears. Modification allowed gives 189, blocked
    /// gives 12 + 189 = 201.
    /// </summary>
    private static void CheckCanModifySelection(ref int nextState, ref int exitState, ref int resumeState,
        Exception error, ref List<object?> selectedItems,
        ref List<object?>.Enumerator selectedItemsEnumerator, ref object item, ref object? currentItem, DataTable table)
    {
        int isLocked;
        if (table._canModifySelectionCollection) isLocked = 0;
        else
        {
            isLocked = 1;
        }

        var state = isLocked * 12 +
                    189;
        nextState = state;
    }

    /// <summary>
    /// Prepares to insert a group's children right after the group's row. Example: a group row at
    /// position 3 gives a start index of 4. A group that is not found gives 0, the start of the
    /// list.
    /// </summary>
    private static void BeginGroupChildrenEnumeration(ref int nextState, ref int exitState, ref int resumeState,
        Exception error,
        ref GroupItemData dataItem, ref int dataItemIndex,
        ref IEnumerator childrenEnumerator, ref object? item, ref IDisposable? childrenDisposable,
        IExpandable hierarchicalParent, DataTable table)
    {
        var groupItem = new GroupItemData(hierarchicalParent);
        dataItem = groupItem;
        var groupIndex = table.DataItems.IndexOf(dataItem) +
                         1;
        dataItemIndex = groupIndex;
        var children = hierarchicalParent.Children.GetEnumerator();
        childrenEnumerator = children;
        nextState = 285;
    }

    /// <summary>
    /// Hands off to AssignSelectedItems and exits with 0.
    /// </summary>
    private static void AssignSelection(ref int nextState, ref int exitState, ref int resumeState,
        ref int rowIndex,
        DataTable table,
        SelectionChangedEventArgs args)
    {
        table.AssignSelectedItems();
        exitState = 0;
    }

    /// <summary>
    /// Returns the built list of root items with exitState 0.
    /// </summary>
    private static List<BaseItem>? ReturnRootItems(ref int nextState,
        ref int exitState, ref int resumeState,
        Exception error, ref List<BaseItem> items,
        ref IEnumerator itemsEnumerator,
        ref object? item, ref IExpandable? expandable,
        ref GroupItemData groupItem,
        ref IEnumerator? nestedEnumerator, ref object? nestedItem, ref IDisposable? enumeratorDisposable,
        IEnumerable rootChildren, DataTable table)
    {
        var result = items;
        exitState = 0;
        return result;
    }

    /// <summary>
    /// Switches the list box to multiple selection and exits with 0. _listBox must already be
    /// attached.
    /// </summary>
    private static void EnableMultipleSelection(ref int nextState, ref int exitState, ref int resumeState,
        DataTable table)
    {
        table._listBox!.SelectionMode = Avalonia.Controls.SelectionMode.Multiple;
        exitState = 0;
    }

    /// <summary>
    /// Adds the current child as a NestedItemData linked to groupItem, so it is tied to the group
    /// row made for its parent. More children gives 244 - 2 = 242, the end gives 244.
    /// </summary>
    private static List<BaseItem>? AddNestedDataItem(ref int nextState, ref int exitState,
        ref int resumeState,
        Exception error, ref List<BaseItem> items,
        ref IEnumerator itemsEnumerator,
        ref object? item, ref IExpandable? expandable,
        ref GroupItemData groupItem,
        ref IEnumerator? nestedEnumerator, ref object? nestedItem,
        ref IDisposable? enumeratorDisposable, IEnumerable rootChildren,
        DataTable table)
    {
        var child = nestedEnumerator!.Current;
        nestedItem = child;
        items.Add(new NestedItemData(nestedItem,
            groupItem));
        var state = (nestedEnumerator.MoveNext()
                         ? 1
                         : 0) * -2 +
                    244;
        nextState = state;
        List<BaseItem>? result = null;
        return result;
    }

    /// <summary>
    /// Advances the new-rows enumerator. Because the struct List enumerator is passed by ref, the
    /// caller's enumerator moves too. More rows gives 312, the end gives 314.
    /// </summary>
    private static void MoveNextDataItem(ref int nextState, ref int exitState, ref int resumeState, Exception error,
        ref List<BaseItem>.Enumerator enumerator, ref BaseItem? dataItem,
        ref int dataItemIndex, ref IEnumerator itemsEnumerator, ref object? item, ref IDisposable? itemsDisposable,
        ref IEnumerator<BaseItem>? dataItemsEnumerator, ref BaseItem? currentDataItem,
        NotifyCollectionChangedEventArgs e,
        DataTable table)
    {
        var state = (enumerator.MoveNext()
                         ? 1
                         : 0) * -2 +
                    314;
        nextState = state;
    }

    /// <summary>
    /// Reapplies sorting after a property change and exits with 0. The change details in args are
    /// not read.
    /// </summary>
    private static void RefreshSorting(ref int nextState, ref int exitState, ref int resumeState,
        DataTable table,
        AvaloniaPropertyChangedEventArgs args)
    {
        table.UpdateSorting();
        exitState = 0;
    }

    /// <summary>
    /// Releases the new-items enumerator and sets exitState 4. newItemsDisposable must be non-null
    /// when this step runs.
    /// </summary>
    private static void DisposeItemsSourceEnumerator(ref int nextState, ref int exitState, ref int resumeState,
        Exception error,
        ref INotifyCollectionChanged oldNotifier, ref INotifyCollectionChanged newNotifier,
        ref IEnumerable oldItems, ref IEnumerator newItemsEnumerator,
        ref object? item, ref IExpandable? expandable, ref IDisposable? newItemsDisposable,
        ref IEnumerable? newItems, ref object? newItem, object? e,
        DataTable table,
        object? sender)
    {
        newItemsDisposable!.Dispose();
        exitState = 4;
    }

    /// <summary>
    /// Ends the sync of added items. It clears the list box selection first and only then sets
    /// _canModifySelectionCollection back to true, so CheckCanModifySelection goes on taking its
    /// blocked branch until the clear is done.
    /// </summary>
    private static void ResetListBoxSelection(ref int nextState, ref int exitState, ref int resumeState,
        Exception error,
        ref DataTableListBox? listBox, ref IList? selectedItems, ref IEnumerator selectedItemsEnumerator,
        ref IDisposable? selectedItemsEnumeratorDisposable,
        ref BaseItem? correspondingItem, DataTable table,
        NotifyCollectionChangedEventArgs e)
    {
        table._listBox!.SelectedItems!.Clear();
        table._canModifySelectionCollection = true;
        exitState = 0;
    }

    /// <summary>
    /// Releases the column enumerator that MoveNextColumn advanced and sets exitState 6.
    /// </summary>
    private static void DisposeColumnEnumerator(ref int nextState, ref int exitState, ref int resumeState,
        Exception error,
        ref ImmutableList<DataTableColumn>.Enumerator enumerator,
        DataTable dataTable)
    {
        enumerator.Dispose();
        exitState = 6;
    }
}
