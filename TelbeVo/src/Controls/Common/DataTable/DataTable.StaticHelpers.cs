/*
 * Static helpers that each carry out one step of the DataTable's instance logic, taking the
 * control as a context argument. They cover detaching expandable group rows, syncing the inner
 * list box's selection with the SelectedItems collection, writing styled properties and building
 * row and cell containers. Several helpers perform an action and then return the enumerator's
 * MoveNext result or a follow-up test, so a caller's loop can fold one step and its advance into a
 * single call. They share the context's _listBox, SelectedItems, DataItems and ProcessedItems, and
 * every helper that touches _listBox needs it to be non-null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Media;
using ViewModels;

namespace TelbeVo.Controls.Common.DataTable;

public partial class DataTable : TemplatedControl
{
    private static void RemoveExpandableRows(IExpandable expandable, DataTable context)
    {
        // Both handlers are detached before the rows go, so a later expand or children change on
        // this object no longer reaches the table.
        expandable.IsExpandedChanged -= context.IsExpandedChanged;
        expandable.ChildrenChanged -= context.ChildrenCollectionChanged;

        context.RemoveChildItemsOf(expandable);
        // A fresh GroupItemData is passed, so the existing group row can only be found through
        // equality with it, not by reference.
        context.DataItems.Remove(new GroupItemData(expandable));
    }

    private static void DisposeSelectedItemsEnumerator(IDisposable selectedItemsEnumeratorDisposable)
    {
        selectedItemsEnumeratorDisposable.Dispose();
    }

    private static void DisposeOldItemsEnumerator(IDisposable oldItemsEnumeratorDisposable)
    {
        oldItemsEnumeratorDisposable.Dispose();
    }

    private static bool IsExpandableExpanded(IExpandable expandable)
    {
        return expandable.IsExpanded;
    }

    private static bool IsSelectionModeChange(AvaloniaPropertyChangedEventArgs e)
    {
        return e.Property == SelectionModeProperty;
    }

    private static bool UpdateSingleSelectionAndCheckSelectedItems(DataTable context, AvaloniaPropertyChangedEventArgs e)
    {
        // The single-selection update always runs, whichever property changed; only the return
        // value depends on the property.
        context.UpdateCoreCollectionSingleSelection();

        return e.Property == SelectedItemsProperty;
    }

    private static void SetSelectedItemValue(DataTable context, object value)
    {
        context.SetValue(SelectedItemProperty, value);
    }

    private static bool InvokeFilterDefinitionFor(DataTable context, object item)
    {
        return context.InvokeFilterDefinition(item);
    }

    private static Avalonia.Controls.ListBox GetListBox(DataTable context)
    {
        return context._listBox;
    }

    private static bool HasWidthPerColumn(DataTable context)
    {
        // Compares counts only: three widths for three columns gives true, two widths for three
        // columns gives false.
        return context.ColumnsWidth.Count == context.Columns.Count;
    }

    private static void ReadListBoxSelection(out List<object> selectedItems, out List<object>.Enumerator selectedItemsListEnumerator, DataTable context)
    {
        IList currentSelection = context._listBox.SelectedItems;

        // Group header rows are dropped and every other row is reduced to its non-null CoreItem; a
        // null list box selection gives an empty list.
        List<object> listBoxItems = currentSelection
            ?.Cast<BaseItem>()
            .Where(item => item is not GroupItemData)
            .Select(item => item.CoreItem)
            .Where(item => item != null)
            .ToList() ?? new List<object>();
        selectedItems = listBoxItems;

        // Keeps only the SelectedItems entries that are also in the list box selection. For
        // example, with list box rows G (a group), A (core a) and B (core b) and SelectedItems
        // holding a and c, selectedItems becomes [a, b] and the enumerator yields a. ToList
        // snapshots these entries, so the caller may change SelectedItems while it iterates.
        selectedItemsListEnumerator = context.SelectedItems
            .Cast<object>()
            .Where(selectedItem => selectedItem != null)
            .Where(selectedItem => listBoxItems.Contains(selectedItem))
            .ToList()
            .GetEnumerator();
    }

    private static void RemoveChildItemsAndRefresh(IExpandable expandable, DataTable context)
    {
        context.RemoveChildItemsOf(expandable);
        // ProcessedItems may be null, in which case the rows are removed without a refresh.
        context.ProcessedItems?.Refresh();
    }

    private static bool ReleaseExpandableAndMoveNext(IEnumerator oldItemsEnumerator, object oldItem, IExpandable expandable, DataTable context)
    {
        expandable.IsExpandedChanged -= context.IsExpandedChanged;
        expandable.ChildrenChanged -= context.ChildrenCollectionChanged;
        
        // Unobserving comes after the expandable's own handlers are detached; it returns whether
        // another old item follows.
        context.UnobserveDataItem(oldItem);
        
        return oldItemsEnumerator.MoveNext();
    }

    private static IEnumerator RemoveOldItemsAndEnumerate(DataTable context, NotifyCollectionChangedEventArgs args)
    {
        // The rows are removed before the enumerator is returned, so the caller's per-item cleanup
        // runs on items whose rows are already gone. OldItems must be non-null here; HasOldItems
        // is the matching test.
        context.RemoveDataItems(args.OldItems);

        return args.OldItems.GetEnumerator();
    }

    private static bool IsListBoxMissing(DataTable context)
    {
        return context._listBox == null;
    }

    private static bool InsertNewChildrenAndCheckRemove(IExpandable expandable, DataTable context, ExpandableChildrenChangedEventArgs e)
    {
        // The new children are placed at NewStartingIndex. The return tells the caller whether the
        // same change is also a removal.
        context.AddChildrenFor(expandable, e.AlterData.NewItems, e.AlterData.NewStartingIndex);

        return e.AlterData?.Action == NotifyCollectionChangedAction.Remove;
    }

    private static void SetSortingDelegateValue(DataTable context, Func<object, object, int, ListSortDirection, int?, int> sortingDelegate)
    {
        context.SetValue(SortingDelegateProperty, sortingDelegate);
    }

    private static bool HasOldItems(NotifyCollectionChangedEventArgs args)
    {
        return args.OldItems != null;
    }

    private static bool MoveNextNestedItem(IEnumerator nestedItemsEnumerator)
    {
        return nestedItemsEnumerator.MoveNext();
    }

    private static void SetListBoxSingleSelectionMode(DataTable context)
    {
        context._listBox.SelectionMode = Avalonia.Controls.SelectionMode.Single;
    }

    private static bool UnobserveAndMoveNext(IEnumerator oldItemsEnumerator, object oldItem, DataTable context)
    {
        context.UnobserveDataItem(oldItem);

        return oldItemsEnumerator.MoveNext();
    }

    private static bool IsListPresent(IList items)
    {
        return items != null;
    }

    private static bool IsSingleSelectionMode(DataTable context)
    {
        return context.SelectionMode == DataTableSelectionMode.Single;
    }

    private static void SetColumnsDefinitionValue(DataTable context, List<object> value)
    {
        context.SetValue(ColumnsDefinitionProperty, value);
    }

    private static bool IsItemTemplateMissing(DataTable context)
    {
        return context.ItemTemplate == null;
    }

    private static bool IsChildrenAdd(ExpandableChildrenChangedEventArgs e)
    {
        // When AlterData is null, the null-conditional result never equals Add, so the answer is
        // false.
        return e.AlterData?.Action == NotifyCollectionChangedAction.Add;
    }

    private static IDisposable GetOldItemsEnumeratorDisposable(IEnumerator oldItemsEnumerator)
    {
        // Gives null when the enumerator does not implement IDisposable, so the caller has to
        // check before disposing.
        return oldItemsEnumerator as IDisposable;
    }

    private static bool IsSelectedItemsChange(AvaloniaPropertyChangedEventArgs e)
    {
        return e.Property == SelectedItemsProperty;
    }

    private static bool HasProcessedItems(DataTable context)
    {
        return context.ProcessedItems != null;
    }

    private static bool AddListBoxSelectedItemAndMoveNext(IEnumerator selectedItemsEnumerator, BaseItem item, DataTable context)
    {
        // Adds the row wrapper, not its CoreItem, because the list box's selection holds BaseItem
        // rows.
        context._listBox.SelectedItems.Add(item);

        return selectedItemsEnumerator.MoveNext();
    }

    private static bool HasOldItemsEnumerator(IEnumerator<BaseItem> oldItemsEnumerator)
    {
        return oldItemsEnumerator != null;
    }

    private static void SetColumnsWidthValue(DataTable context, IList<double> value)
    {
        context.SetValue(ColumnsWidthProperty, value);
    }

    /// <summary>
    /// The enumerator is a List&lt;object&gt;.Enumerator struct passed by ref, so MoveNext advances
    /// the caller's copy. Current is read before the removal and the move. Because it walks a
    /// separate list, removing from SelectedItems does not disturb it.
    /// </summary>
    private static bool RemoveSelectedItemAndMoveNext(ref List<object>.Enumerator selectedItemsCopyEnumerator, out object selectedItem, DataTable context)
    {
        selectedItem = selectedItemsCopyEnumerator.Current;
        context.SelectedItems.Remove(selectedItem);

        return selectedItemsCopyEnumerator.MoveNext();
    }

    private static bool IsSortingDirectionChange(AvaloniaPropertyChangedEventArgs e)
    {
        return e.Property == SortingDirectionProperty;
    }

    private static bool HasSortingDelegate(DataTable context)
    {
        return context.SortingDelegate != null;
    }

    private static void SetPreferedRowHeightValue(DataTable context, double value)
    {
        context.SetValue(PreferedRowHeightProperty, value);
    }

    private static void AddRowContainerTemplates(DataTable context)
    {
        // One template per row wrapper type; the list box picks whichever template matches the
        // item's runtime type, so plain, group and nested rows get different containers.
        context._listBox.DataTemplates.AddRange(new IDataTemplate[]
        {
            new FuncDataTemplate<ItemData>(context.CreateItemContainer),
            new FuncDataTemplate<GroupItemData>(context.CreateGroupItemContainer),
            new FuncDataTemplate<NestedItemData>(context.CreateNestedItemContainer),
        });
    }

    private static Control CreateColumnHeader(DataTableColumn column, DataTable context)
    {
        return column.CreateHeaderControl(context.CommonColumnHeaderTemplate);
    }

    private static void SetCommonColumnHeaderTemplateValue(DataTable context, IDataTemplate value)
    {
        context.SetValue(CommonColumnHeaderTemplateProperty, value);
    }

    private static void AssignColumn(DataTableColumn value, ref DataTableColumn column)
    {
        column = value;
    }

    private static bool IsSelectedItemsMissing(DataTable context)
    {
        return context.SelectedItems == null;
    }

    private static void SetSortingIndexValue(DataTable context, int sortingIndex)
    {
        context.SetValue(SortingIndexProperty, sortingIndex);
    }

    private static bool MoveNextSelectedItemCopy(ref List<object>.Enumerator selectedItemsCopyEnumerator)
    {
        return selectedItemsCopyEnumerator.MoveNext();
    }

    private static Control BindContainerToCoreItem(Control container, DataTable context, ItemData item)
    {
        // The container's bindings resolve against the wrapped CoreItem rather than the ItemData
        // wrapper.
        container.DataContext = item.CoreItem;
        return container;
    }

    private static void DisposeSelectedItemsListEnumerator(ref List<object>.Enumerator selectedItemsListEnumerator)
    {
        // Passed by ref so the caller's own struct enumerator is the one disposed.
        selectedItemsListEnumerator.Dispose();
    }

    private static bool UpdateSelectionModeAndCheckSelectedItem(DataTable context, AvaloniaPropertyChangedEventArgs e)
    {
        // The selection-mode handling always runs first; the return only reports whether the
        // change was to SelectedItem.
        context.HandleCoreCollectionSelectionMode();

        return e.Property == SelectedItemProperty;
    }

    private static IDisposable GetSelectedItemsEnumeratorDisposable(IEnumerator selectedItemsEnumerator)
    {
        return selectedItemsEnumerator as IDisposable;
    }

    private static Control CreateItemCellsPresenter(DataTable context)
    {
        var cellsPresenter = new DataTableCellsPresenter
        {
            Background = new SolidColorBrush(Colors.Transparent),
            ContextFlyout = context.ItemContextFlyout
        };

        // The cell containers come from the instance method and fill the presenter in the order it
        // returns them.
        cellsPresenter.Children.AddRange(context.CreateCellContainers());

        return cellsPresenter;
    }

    private static bool HasInsertPosition(int index)
    {
        // Collection change arguments use -1 for an unknown position, so only zero or above counts
        // as an insert index.
        return index >= 0;
    }

    private static bool MoveNextOldItem(IEnumerator oldItemsEnumerator)
    {
        return oldItemsEnumerator.MoveNext();
    }

    private static bool ApplyDefaultGroupItemTemplate(DataTable context, out IDataTemplate template)
    {
        template = context.CreateGroupItemTemplate();
        // The created template is both stored on the control and handed back through the out
        // parameter; the return tells the caller whether the nested template still needs a default
        // too.
        context.GroupItemTemplate = template;

        return context.NestedItemTemplate == null;
    }

    private static IDataTemplate GetGroupItemTemplateValue(DataTable context)
    {
        return context.GetValue(GroupItemTemplateProperty);
    }

    private static DataTableSelectionMode GetSelectionModeValue(DataTable context)
    {
        return context.GetValue(SelectionModeProperty);
    }

    private static bool IsNotResetAction(NotifyCollectionChangedEventArgs args)
    {
        // A Reset change carries no item lists, so callers use this test to choose between
        // per-item handling and a full rebuild.
        return args.Action != NotifyCollectionChangedAction.Reset;
    }

    private static bool IsRowCoreItemNotSelected(DataTable context, BaseItem item)
    {
        // A null row is looked up as a null entry in SelectedItems, so it counts as selected only
        // if SelectedItems contains null.
        return !(context.SelectedItems.Contains(item?.CoreItem));
    }

    private static bool ApplyDefaultHeaderTemplate(DataTable context, out IDataTemplate template)
    {
        template = context.CreateDefaultHeaderTemplate();
        // As with the group template, the default is assigned first, and the return reports
        // whether ItemTemplate is still unset.
        context.HeaderTemplate = template;

        return context.ItemTemplate == null;
    }

    private static bool RebuildChildrenAndCheckReplace(IExpandable expandable, DataTable context, ExpandableChildrenChangedEventArgs e)
    {
        // All child rows are removed and then rebuilt from the expandable's current children, so
        // the visible rows match its state whatever the change was.
        context.RemoveChildItemsOf(expandable);
        context.AddChildrenOf(expandable);

        return e.ChangeType == ExpandableChildrenChangedEventType.Replaced;
    }

    private static bool ReadListBoxLacksSelectedItems(DataTable context, out DataTableListBox listBox)
    {
        listBox = context._listBox;

        // Hands the list box out even when its SelectedItems is null, so the caller can act on it
        // without reading _listBox again.
        return listBox.SelectedItems == null;
    }

    private static bool RemoveListBoxSelectedItemAndMoveNext(IEnumerator selectedItemsEnumerator, BaseItem item, DataTable context)
    {
        // Removes the row wrapper from the list box selection and returns whether the enumerator
        // has another item.
        context._listBox.SelectedItems.Remove(item);

        return selectedItemsEnumerator.MoveNext();
    }

    private static Control CreateEmptyControl()
    {
        return new Control();
    }

    private static bool HasNoListBox(DataTable context)
    {
        return context._listBox == null;
    }
}
