/*
 * Holds the single-action steps behind the DataTable control's property accessors, template setup,
 * column rebuilding, source and selection synchronisation, and child-row maintenance. Each static
 * step receives the table plus the working locals of its sequence by ref, so values one step
 * stores, such as enumerators, current items, indexes and notifiers, are seen by the next step. A
 * step either performs its action and writes a number into nextState, computed from one branch
 * condition, or ends its sequence by writing exitMode, sometimes together with leaveState.
 * Enumerators are advanced by MoveNext in one step and read through Current in a later one, and
 * disposal has its own step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using ViewModels;

namespace TelbeVo.Controls.Common.DataTable
{
    public partial class DataTable : TemplatedControl
    {
        /// <summary>
        /// Finds the group row that wraps the expandable by searching DataItems for a newly built
        /// GroupItemData. A match therefore depends on how GroupItemData compares for equality. One
        /// is added so childIndex points at the row just after the group row.
        /// </summary>
        private static void FindFirstChildIndexStep(ref int nextState, ref int exitMode, ref int leaveState, ref int childIndex, DataTable table, IExpandable expandable)
        {
            int num = table.DataItems.IndexOf(new GroupItemData(expandable)) + 1;
            childIndex = num;
            // A non-negative childIndex gives 303 and a negative one gives 307; for example, a
            // group row found at 2 sets childIndex to 3 and nextState to 303.
            int num2 = (childIndex < 0 ? 1 : 0) * 4 + 303;
            nextState = num2;
        }

        /// <summary>
        /// Branches on whether the inner list box exists: 153 when _listBox is null, 152 otherwise.
        /// </summary>
        private static void SyncSelectionCheckListBoxStep(ref int nextState, ref int exitMode, ref int leaveState, Exception exception, ref DataTableListBox listBox, ref IList listSelection, ref IEnumerator enumerator, ref BaseItem item, ref IDisposable disposable, DataTable table)
        {
            int num = ((table._listBox == null) ? 1 : 0) * 1 + 152;
            nextState = num;
        }

        /// <summary>
        /// Removes one child row at childIndex, which must lie between 0 and Count - 1. Later rows
        /// shift down by one, so the same index then addresses the next row.
        /// </summary>
        private static void RemoveChildItemStep(ref int nextState, ref int exitMode, ref int leaveState, ref int childIndex, DataTable table, IExpandable expandable)
        {
            table.DataItems.RemoveAt(childIndex);
            // While childIndex is still below Count, this gives (1 - 1) * -1 = 0 and 306. Once it
            // reaches Count, it gives (0 - 1) * -1 = 1 and 307.
            int num = (((childIndex < table.DataItems.Count) ? 1 : 0) - 1) * -1 * 1 + 306;
            nextState = num;
        }

        /// <summary>
        /// The return value is always null; the path read from the column at columnIndex is handed
        /// back through sortingMemberPath. columnIndex must be a valid index into Columns.
        /// </summary>
        private static string ReadSortingMemberPathStep(ref int nextState, ref int exitMode, ref int leaveState, ref string sortingMemberPath, int columnIndex, DataTable table)
        {
            sortingMemberPath = table.Columns[columnIndex].SortingMemberPath;
            int num = (sortingMemberPath != null) ? 1 : 0;
            // A non-null path gives 1 * 3 + 71 = 74, and a null path gives 71.
            int num2 = num * 3 + 71;
            nextState = num2;
            return null;
        }

        /// <summary>
        /// Unconditional transfer to step 330 in the reset sequence.
        /// </summary>
        private static void ResetItemsJumpStep(ref int nextState, ref int exitMode, ref int leaveState, Exception exception, ref List<BaseItem>.Enumerator listEnumerator, ref BaseItem listItem, ref int index, ref IEnumerator sourceEnumerator, ref object sourceItem, ref IDisposable disposable, ref IEnumerator<BaseItem> itemEnumerator, ref BaseItem item, NotifyCollectionChangedEventArgs args, DataTable table)
        {
            nextState = 330;
        }

        private static void SetShowFiltersStep(ref int nextState, ref int exitMode, ref int leaveState, DataTable table, bool value)
        {
            // Written at explicit LocalValue priority, the same level the plain two-argument
            // SetValue overloads in this class use.
            table.SetValue<bool>(ShowFiltersProperty, value, BindingPriority.LocalValue);
            exitMode = 0;
        }

        private static void ResetItemsLeaveStep(ref int nextState, ref int exitMode, ref int leaveState, Exception exception, ref List<BaseItem>.Enumerator listEnumerator, ref BaseItem listItem, ref int index, ref IEnumerator sourceEnumerator, ref object sourceItem, ref IDisposable disposable, ref IEnumerator<BaseItem> itemEnumerator, ref BaseItem item, NotifyCollectionChangedEventArgs args, DataTable table)
        {
            // Leaves the reset sequence with exit mode 5 and records 335 as the state to resume
            // at.
            exitMode = 5;
            leaveState = 335;
        }

        private static void SourceChangeGetDisposableStep(ref int nextState, ref int exitMode, ref int leaveState, Exception exception, ref INotifyCollectionChanged oldNotifier, ref INotifyCollectionChanged newNotifier, ref IEnumerable oldItems, ref IEnumerator enumerator, ref object current, ref IExpandable expandable, ref IDisposable disposable, ref IEnumerable newItems, ref object item, object oldValue, DataTable table, object newValue)
        {
            // A non-generic IEnumerator need not implement IDisposable, so the cast may yield
            // null. In that case the next state is 216 rather than 215.
            IDisposable disposable2 = enumerator as IDisposable;
            disposable = disposable2;
            int num = ((disposable == null) ? 1 : 0) * 1 + 215;
            nextState = num;
        }

        private static void SourceChangeCastNewItemsStep(ref int nextState, ref int exitMode, ref int leaveState, Exception exception, ref INotifyCollectionChanged oldNotifier, ref INotifyCollectionChanged newNotifier, ref IEnumerable oldItems, ref IEnumerator enumerator, ref object current, ref IExpandable expandable, ref IDisposable disposable, ref IEnumerable newItems, ref object item, object oldValue, DataTable table, object newValue)
        {
            // A new value that is not enumerable sends the sequence to 226, skipping item
            // observation; an enumerable sends it to 218.
            IEnumerable enumerable = newValue as IEnumerable;
            newItems = enumerable;
            int num = ((newItems == null) ? 1 : 0) * 8 + 218;
            nextState = num;
        }

        private static IList<double> GetColumnsWidthStep(ref int nextState, ref int exitMode, ref int leaveState, DataTable table)
        {
            // May return null when no widths have been supplied; the column rebuild step branches
            // on that case.
            IList<double>? value = table.GetValue<IList<double>?>(ColumnsWidthProperty);
            exitMode = 0;
            return value;
        }

        private static void DetachDisposeEnumeratorStep(ref int nextState, ref int exitMode, ref int leaveState, Exception exception, ref IEnumerator<BaseItem> enumerator, ref BaseItem item, DataTable table, VisualTreeAttachmentEventArgs args)
        {
            // Ends the detach enumeration: the BaseItem enumerator is disposed and the sequence
            // finishes with exit mode 1.
            enumerator.Dispose();
            exitMode = 1;
        }

        private static void SelectChildrenExitStep(ref int nextState, ref int exitMode, ref int leaveState, Exception exception, ref GroupItemData groupItem, ref int itemIndex, ref IEnumerator enumerator, ref object current, ref IDisposable disposable, IList selectedItems, IExpandable expandable, DataTable table, int index)
        {
            exitMode = 0;
        }

        /// <summary>
        /// Only branches and leaves groupDataTemplate untouched: a set GroupItemTemplate gives 105
        /// and a null one gives 104.
        /// </summary>
        private static void CheckGroupItemTemplateStep(ref int nextState, ref int exitMode, ref int leaveState, ref IDataTemplate? groupDataTemplate, DataTable table, TemplateAppliedEventArgs e)
        {
            int num = ((table.GroupItemTemplate != null) ? 1 : 0) * 1 + 104;
            nextState = num;
        }

        private static bool GetUseDefaultVirtualizationStep(ref int nextState, ref int exitMode, ref int leaveState, DataTable table)
        {
            bool value = table.GetValue<bool>(UseDefaultVirtualizationProperty);
            exitMode = 0;
            return value;
        }

        private static void SelectMatchingItemStep(ref int nextState, ref int exitMode, ref int leaveState, DataTable table)
        {
            // Selects the first row for which IsSelectedItemMatch holds, or null when none does,
            // which clears the list box selection. _listBox is dereferenced without a check and
            // must already exist.
            table._listBox!.SelectedItem = table.DataItems.FirstOrDefault(table.IsSelectedItemMatch);
            exitMode = 0;
        }

        /// <summary>
        /// Current is read before MoveNext, so this step needs the previous MoveNext to have
        /// returned true. Each source item is unobserved exactly once as the loop walks the
        /// collection.
        /// </summary>
        private static void ResetItemsUnobserveStep(ref int nextState, ref int exitMode, ref int leaveState, Exception exception, ref List<BaseItem>.Enumerator listEnumerator, ref BaseItem listItem, ref int index, ref IEnumerator sourceEnumerator, ref object sourceItem, ref IDisposable disposable, ref IEnumerator<BaseItem> itemEnumerator, ref BaseItem item, NotifyCollectionChangedEventArgs args, DataTable table)
        {
            object current = sourceEnumerator.Current;
            sourceItem = current;
            table.UnobserveDataItem(sourceItem);
            // More items give -2 + 322 = 320 and loop back; an exhausted enumerator gives 322.
            int num = (sourceEnumerator.MoveNext() ? 1 : 0) * -2 + 322;
            nextState = num;
        }

        private static void SelectionChangedGetListBoxStep(ref int nextState, ref int exitMode, ref int leaveState, Exception exception, ref DataTableListBox listBox, ref IList selection, ref IEnumerator enumerator, ref IDisposable disposable, ref BaseItem item, DataTable table, NotifyCollectionChangedEventArgs e)
        {
            // _listBox is copied into the shared local and then dereferenced without a null check.
            DataTableListBox currentListBox = table._listBox;
            listBox = currentListBox;
            // A non-null SelectedItems collection on the list box gives 366, and a null one gives
            // 365.
            int num = ((listBox.SelectedItems != null) ? 1 : 0) * 1 + 365;
            nextState = num;
        }

        private static void DetachMoveNextStep(ref int nextState, ref int exitMode, ref int leaveState, Exception exception, ref IEnumerator<BaseItem> enumerator, ref BaseItem item, DataTable table, VisualTreeAttachmentEventArgs args)
        {
            // Advancing succeeds to 92 (1 * -2 + 94) and ends at 94.
            int num = (enumerator.MoveNext() ? 1 : 0) * -2 + 94;
            nextState = num;
        }

        private static void SelectionChangedDisposeStep(ref int nextState, ref int exitMode, ref int leaveState, Exception exception, ref DataTableListBox listBox, ref IList selection, ref IEnumerator enumerator, ref IDisposable disposable, ref BaseItem item, DataTable table, NotifyCollectionChangedEventArgs e)
        {
            // Disposes the selection enumerator and leaves with exit mode 3.
            disposable.Dispose();
            exitMode = 3;
        }

        private static void RemoveChildItemsOnChangeStep(ref int nextState, ref int exitMode, ref int leaveState, ref IExpandable current, object sender, ExpandableChildrenChangedEventArgs e, DataTable table)
        {
            // Drops every child row of the expandable from DataItems.
            table.RemoveChildItemsOf(current);
            exitMode = 0;
        }

        private static void SelectionChangedJumpStep(ref int nextState, ref int exitMode, ref int leaveState, Exception exception, ref DataTableListBox listBox, ref IList selection, ref IEnumerator enumerator, ref IDisposable disposable, ref BaseItem item, DataTable table, NotifyCollectionChangedEventArgs e)
        {
            // Unconditional transfer to 370.
            nextState = 370;
        }

        private static void SelectionChangedAllowModificationStep(ref int nextState, ref int exitMode, ref int leaveState, Exception exception, ref DataTableListBox listBox, ref IList selection, ref IEnumerator enumerator, ref IDisposable disposable, ref BaseItem item, DataTable table, NotifyCollectionChangedEventArgs e)
        {
            // Sets _canModifySelectionCollection back to true as the last act of the
            // selection-changed handling, then ends.
            table._canModifySelectionCollection = true;
            exitMode = 0;
        }

        private static Func<IDictionary<string, object>, object, bool>? GetFilterDelegateStep(ref int nextState, ref int exitMode, ref int leaveState, DataTable table)
        {
            // Returns the filter predicate, which may be null, stored in FilterDelegateProperty.
            Func<IDictionary<string, object>, object, bool>? value = table.GetValue<Func<IDictionary<string, object>, object, bool>?>(FilterDelegateProperty);
            exitMode = 0;
            return value;
        }

        private static void SortExitStep(ref int nextState, ref int exitMode, ref int leaveState, ref int index, ref ListSortDirection direction, ref string sortingMemberPath, DataTable table)
        {
            exitMode = 0;
        }

        private static void SelectionChangedLeaveStep(ref int nextState, ref int exitMode, ref int leaveState, Exception exception, ref DataTableListBox listBox, ref IList selection, ref IEnumerator enumerator, ref IDisposable disposable, ref BaseItem item, DataTable table, NotifyCollectionChangedEventArgs e)
        {
            // Leaves selection-changed handling with exit mode 4 and resume state 375.
            exitMode = 4;
            leaveState = 375;
        }

        /// <summary>
        /// SelectedItems is read without a null check. A positive count gives -(1 - 1) * 11 + 155 =
        /// 155, and an empty collection gives -(0 - 1) * 11 + 155 = 166.
        /// </summary>
        private static void SyncSelectionCheckCountStep(ref int nextState, ref int exitMode, ref int leaveState, Exception exception, ref DataTableListBox listBox, ref IList listSelection, ref IEnumerator enumerator, ref BaseItem item, ref IDisposable disposable, DataTable table)
        {
            int num = -(((table.SelectedItems.Count > 0) ? 1 : 0) - 1) * 11 + 155;
            nextState = num;
        }

        private static void SourceChangeResubscribeStep(ref int nextState, ref int exitMode, ref int leaveState, Exception exception, ref INotifyCollectionChanged oldNotifier, ref INotifyCollectionChanged newNotifier, ref IEnumerable oldItems, ref IEnumerator enumerator, ref object current, ref IExpandable expandable, ref IDisposable disposable, ref IEnumerable newItems, ref object item, object oldValue, DataTable table, object newValue)
        {
            // Detaches from the old collection before looking at the new one, so changes to the
            // old source no longer reach SourceCollectionChanged. oldNotifier must be non-null
            // here.
            oldNotifier.CollectionChanged -= table.SourceCollectionChanged;
            INotifyCollectionChanged notifyCollectionChanged = newValue as INotifyCollectionChanged;
            newNotifier = notifyCollectionChanged;
            // A new value without change notification gives 206, and one with it gives 205.
            int num = ((newNotifier == null) ? 1 : 0) * 1 + 205;
            nextState = num;
        }

        private static void SourceChangeLeaveStep(ref int nextState, ref int exitMode, ref int leaveState, Exception exception, ref INotifyCollectionChanged oldNotifier, ref INotifyCollectionChanged newNotifier, ref IEnumerable oldItems, ref IEnumerator enumerator, ref object current, ref IExpandable expandable, ref IDisposable disposable, ref IEnumerable newItems, ref object item, object oldValue, DataTable table, object newValue)
        {
            // Leaves source-change handling with exit mode 6 and resume state 226.
            exitMode = 6;
            leaveState = 226;
        }

        private static void FocusFilterTextBoxStep(ref int nextState, ref int exitMode, ref int leaveState, ref TextBox searchFilterTextBox, DataTable table)
        {
            // Focus comes first and the text is then selected, so the next keystroke replaces the
            // existing filter text.
            searchFilterTextBox.Focus();
            searchFilterTextBox.SelectAll();
            exitMode = 0;
        }

        private static void SelectChildrenReturnStep(ref int nextState, ref int exitMode, ref int leaveState, Exception exception, ref GroupItemData groupItem, ref int itemIndex, ref IEnumerator enumerator, ref object current, ref IDisposable disposable, IList selectedItems, IExpandable expandable, DataTable table, int index)
        {
            exitMode = 0;
        }

        /// <summary>
        /// Returns null and leaves child collection with exit mode 4 and resume state 248; the
        /// gathered list stays in the items local.
        /// </summary>
        private static List<BaseItem> CollectChildrenLeaveStep(ref int nextState, ref int exitMode, ref int leaveState, Exception exception, ref List<BaseItem> items, ref IEnumerator childEnumerator, ref object child, ref IExpandable expandable, ref GroupItemData groupItem, ref IEnumerator nestedEnumerator, ref object nestedItem, ref IDisposable disposable, IEnumerable children, DataTable table)
        {
            exitMode = 4;
            leaveState = 248;
            return null;
        }

        private static void SubscribeSelectedItemsStep(ref int nextState, ref int exitMode, ref int leaveState, ref INotifyCollectionChanged oldNotifier, ref IList dataList, ref INotifyCollectionChanged newNotifier, AvaloniaPropertyChangedEventArgs e, DataTable table)
        {
            // Starts routing changes of the newly assigned selected-items collection into
            // SelectedItemsCollectionChanged.
            newNotifier.CollectionChanged += table.SelectedItemsCollectionChanged;
            exitMode = 0;
        }

        private static void CheckChildrenResetStep(ref int nextState, ref int exitMode, ref int leaveState, ref IExpandable current, object sender, ExpandableChildrenChangedEventArgs e, DataTable table)
        {
            // A null AlterData compares as not Reset, so both a null AlterData and any non-Reset
            // action give 348, and only a Reset gives 347.
            int num = ((e.AlterData?.Action != NotifyCollectionChangedAction.Reset) ? 1 : 0) * 1 + 347;
            nextState = num;
        }

        private static void RebuildColumnsStep(ref int nextState, ref int exitMode, ref int leaveState, DataTable table)
        {
            // Old columns are released while _columns still holds them; replacing the list first
            // would leave them unreleased and still observed.
            table.Columns.ForEach(ReleaseColumn);
            // Builds one column per definition, in definition order, and swaps in the new list.
            table._columns = table.ColumnsDefinition.Select(table.CreateColumn).ToList();
            table.Columns.ForEach(table.ObserveColumn);
            // Branches on ColumnsWidth: null gives 115 and a supplied list gives 114.
            int num = ((table.ColumnsWidth == null) ? 1 : 0) * 1 + 114;
            nextState = num;
        }

        private static void SyncSelectionLeaveStep(ref int nextState, ref int exitMode, ref int leaveState, Exception exception, ref DataTableListBox listBox, ref IList listSelection, ref IEnumerator enumerator, ref BaseItem item, ref IDisposable disposable, DataTable table)
        {
            exitMode = 4;
            // Leaves selection sync with exit mode 4 and resume state 166.
            leaveState = 166;
        }

        private static void ShowFiltersChangedStep(ref int nextState, ref int exitMode, ref int leaveState, DataTable table, AvaloniaPropertyChangedEventArgs e)
        {
            // Filtering is refreshed on every change of ShowFilters. Afterwards, a hidden filter
            // row gives 63 and a visible one gives 62.
            table.UpdateFiltering();
            int num = ((!table.ShowFilters) ? 1 : 0) * 1 + 62;
            nextState = num;
        }

        private static void TemplateAppliedStep(ref int nextState, ref int exitMode, ref int leaveState, ref IDataTemplate? nestedTemplate, DataTable table, TemplateAppliedEventArgs e)
        {
            // The nested template is created and stored before the list box templates are added.
            // Initial filtering then runs before sorting, so sorting works on the filtered view.
            nestedTemplate = table.CreateNestedItemTemplate();
            table.NestedItemTemplate = nestedTemplate;
            table.AddDefaultListBoxTemplates();
            table.AddAlternateListBoxTemplates();
            table.UpdateFiltering(initial: true);
            table.UpdateSorting();
            exitMode = 0;
        }

        private static void ResetItemsExitStep(ref int nextState, ref int exitMode, ref int leaveState, Exception exception, ref List<BaseItem>.Enumerator listEnumerator, ref BaseItem listItem, ref int index, ref IEnumerator sourceEnumerator, ref object sourceItem, ref IDisposable disposable, ref IEnumerator<BaseItem> itemEnumerator, ref BaseItem item, NotifyCollectionChangedEventArgs args, DataTable table)
        {
            exitMode = 4;
        }

        private static void SelectionChangedExitStep(ref int nextState, ref int exitMode, ref int leaveState, Exception exception, ref DataTableListBox listBox, ref IList selection, ref IEnumerator enumerator, ref IDisposable disposable, ref BaseItem item, DataTable table, NotifyCollectionChangedEventArgs e)
        {
            exitMode = 0;
        }

        private static void SelectedItemsExitStep(ref int nextState, ref int exitMode, ref int leaveState, Exception exception, ref List<object> selected, ref List<object>.Enumerator enumerator, ref object candidate, ref object item, DataTable table)
        {
            exitMode = 0;
        }

        private static void SetFilterDelegateStep(ref int nextState, ref int exitMode, ref int leaveState, DataTable table, Func<IDictionary<string, object>, object, bool>? filterFunc)
        {
            // Stores the predicate, which may be null.
            table.SetValue<Func<IDictionary<string, object>, object, bool>?>(FilterDelegateProperty, filterFunc);
            exitMode = 0;
        }

        private static void SourceChangeObserveItemStep(ref int nextState, ref int exitMode, ref int leaveState, Exception exception, ref INotifyCollectionChanged oldNotifier, ref INotifyCollectionChanged newNotifier, ref IEnumerable oldItems, ref IEnumerator enumerator, ref object current, ref IExpandable expandable, ref IDisposable disposable, ref IEnumerable newItems, ref object item, object oldValue, DataTable table, object newValue)
        {
            // Each item from the new source is observed once, then the enumerator is advanced:
            // more items give 220 and the end gives 222.
            item = enumerator.Current;
            table.ObserveDataItem(item);
            int num = (enumerator.MoveNext() ? 1 : 0) * -2 + 222;
            nextState = num;
        }

        private static void SelectionChangedMoveNextStep(ref int nextState, ref int exitMode, ref int leaveState, Exception exception, ref DataTableListBox listBox, ref IList selection, ref IEnumerator enumerator, ref IDisposable disposable, ref BaseItem item, DataTable table, NotifyCollectionChangedEventArgs e)
        {
            // A further item gives -3 + 371 = 368 and loops back; the end gives 371.
            int num = (enumerator.MoveNext() ? 1 : 0) * -3 + 371;
            nextState = num;
        }

        private static void SelectionChangedGetDisposableStep(ref int nextState, ref int exitMode, ref int leaveState, Exception exception, ref DataTableListBox listBox, ref IList selection, ref IEnumerator enumerator, ref IDisposable disposable, ref BaseItem item, DataTable table, NotifyCollectionChangedEventArgs e)
        {
            // As with the source-change enumerator, a non-disposable enumerator gives 383 and a
            // disposable one gives 382.
            IDisposable disposable2 = enumerator as IDisposable;
            disposable = disposable2;
            int num = ((disposable == null) ? 1 : 0) * 1 + 382;
            nextState = num;
        }

        private static IDataTemplate CreateNestedItemTemplateStep(ref int nextState, ref int exitMode, ref int leaveState, DataTable table)
        {
            // Builds a template whose controls come from BuildNestedItem; it is returned uncached,
            // so each call yields a new template.
            FuncDataTemplate item = new FuncDataTemplate<object>(table.BuildNestedItem);
            exitMode = 0;
            return item;
        }

        private static void SetSelectedItemsStep(ref int nextState, ref int exitMode, ref int leaveState, DataTable table, IList? value)
        {
            table.SetValue<IList?>(SelectedItemsProperty, value);
            exitMode = 0;
        }

        private static void SetHeaderTemplateStep(ref int nextState, ref int exitMode, ref int leaveState, DataTable table, IDataTemplate? value)
        {
            table.SetValue<IDataTemplate?>(HeaderTemplateProperty, value);
            exitMode = 0;
        }

        private static void AttachColumnStep(ref int nextState, ref int exitMode, ref int leaveState, DataTableColumn column, DataTable table)
        {
            // Gives the column its reference to the owning table.
            column.AttachToTable(table);
            exitMode = 0;
        }

        private static List<BaseItem> CollectChildrenReadChildStep(ref int nextState, ref int exitMode, ref int leaveState, Exception exception, ref List<BaseItem> items, ref IEnumerator childEnumerator, ref object child, ref IExpandable expandable, ref GroupItemData groupItem, ref IEnumerator nestedEnumerator, ref object nestedItem, ref IDisposable disposable, IEnumerable children, DataTable table)
        {
            // A null child skips to 251 (14 + 237), and any other child goes to 237 for further
            // checks.
            object current = childEnumerator.Current;
            child = current;
            int num = ((child == null) ? 1 : 0) * 14 + 237;
            nextState = num;
            return null;
        }

        private static void SyncSelectionMoveNextStep(ref int nextState, ref int exitMode, ref int leaveState, Exception exception, ref DataTableListBox listBox, ref IList listSelection, ref IEnumerator enumerator, ref BaseItem item, ref IDisposable disposable, DataTable table)
        {
            // Another selected item gives 159 and the end of the collection gives 162.
            int num = (enumerator.MoveNext() ? 1 : 0) * -3 + 162;
            nextState = num;
        }

        private static void SetProcessedItemsStep(ref int nextState, ref int exitMode, ref int leaveState, DataTable table, DataGridCollectionView value)
        {
            // SetAndRaise writes _processedItems and raises the ProcessedItems change notification
            // only when the new view differs from the stored one.
            table.SetAndRaise(ProcessedItemsProperty, ref table._processedItems, value);
            exitMode = 0;
        }

        private static string PrefixCoreItemPathStep(ref int nextState, ref int exitMode, ref int leaveState, ref string sortingMemberPath, int columnIndex, DataTable table)
        {
            // Prefixes the column path so sorting reads it from the wrapped item, for example
            // "Name" becomes "CoreItem.Name".
            string result = "CoreItem." + sortingMemberPath;
            exitMode = 0;
            return result;
        }

        private static void CheckSelectedItemPropertyStep(ref int nextState, ref int exitMode, ref int leaveState, DataTable table, AvaloniaPropertyChangedEventArgs e)
        {
            // A change to SelectedItemProperty gives 57, and any other property gives 58.
            int num = ((e.Property != SelectedItemProperty) ? 1 : 0) * 1 + 57;
            nextState = num;
        }

        private static void ResetItemsMoveNextStep(ref int nextState, ref int exitMode, ref int leaveState, Exception exception, ref List<BaseItem>.Enumerator listEnumerator, ref BaseItem listItem, ref int index, ref IEnumerator sourceEnumerator, ref object sourceItem, ref IDisposable disposable, ref IEnumerator<BaseItem> itemEnumerator, ref BaseItem item, NotifyCollectionChangedEventArgs args, DataTable table)
        {
            // Walks the BaseItem enumerator: another item gives 329 and the end gives 331.
            int num = (itemEnumerator.MoveNext() ? 1 : 0) * -2 + 331;
            nextState = num;
        }

        private static void SetUseDefaultSortingValueStep(ref int nextState, ref int exitMode, ref int leaveState, DataTable table, bool value)
        {
            table.SetValue<bool>(UseDefaultSortingValueProperty, value);
            exitMode = 0;
        }

        private static void ResetItemsDisposeItemEnumeratorStep(ref int nextState, ref int exitMode, ref int leaveState, Exception exception, ref List<BaseItem>.Enumerator listEnumerator, ref BaseItem listItem, ref int index, ref IEnumerator sourceEnumerator, ref object sourceItem, ref IDisposable disposable, ref IEnumerator<BaseItem> itemEnumerator, ref BaseItem item, NotifyCollectionChangedEventArgs args, DataTable table)
        {
            // Disposes the BaseItem enumerator and leaves with exit mode 4.
            itemEnumerator.Dispose();
            exitMode = 4;
        }

        private static void CheckChildSelectedStep(ref int nextState, ref int exitMode, ref int leaveState, ref int index, DataTable table, IExpandable expandable, IList selectedItems)
        {
            // Compares the wrapped CoreItem of the row at index, not the row itself, against the
            // selection. A selected item gives 297 and an unselected one gives 298.
            int num = (selectedItems.Contains(table.DataItems[index].CoreItem) ? 0 : 1) * 1 + 297;
            nextState = num;
        }

        private static void CheckSortingDirectionPropertyStep(ref int nextState, ref int exitMode, ref int leaveState, DataTable table, AvaloniaPropertyChangedEventArgs e)
        {
            // The filter box is focused for every property change that reaches this step, before
            // the branch. SortingDirectionProperty then gives 65 and any other property gives 64.
            table.FocusFilterTextBox();
            int num = ((e.Property == SortingDirectionProperty) ? 1 : 0) * 1 + 64;
            nextState = num;
        }

        private static void FilteringExitStep(ref int nextState, ref int exitMode, ref int leaveState, DataTable table)
        {
            exitMode = 0;
        }

        private static void SourceChangeCastOldItemsStep(ref int nextState, ref int exitMode, ref int leaveState, Exception exception, ref INotifyCollectionChanged oldNotifier, ref INotifyCollectionChanged newNotifier, ref IEnumerable oldItems, ref IEnumerator enumerator, ref object current, ref IExpandable expandable, ref IDisposable disposable, ref IEnumerable newItems, ref object item, object oldValue, DataTable table, object newValue)
        {
            IEnumerable enumerable = oldValue as IEnumerable;
            oldItems = enumerable;
            // A non-enumerable old value gives 217, skipping the old-item loop, while an
            // enumerable gives 207.
            int num = ((oldItems == null) ? 1 : 0) * 10 + 207;
            nextState = num;
        }

        private static List<BaseItem> CollectChildrenLeaveNestedStep(ref int nextState, ref int exitMode, ref int leaveState, Exception exception, ref List<BaseItem> items, ref IEnumerator childEnumerator, ref object child, ref IExpandable expandable, ref GroupItemData groupItem, ref IEnumerator nestedEnumerator, ref object nestedItem, ref IDisposable disposable, IEnumerable children, DataTable table)
        {
            // Leaves the nested enumeration with exit mode 4 and resume state 256.
            exitMode = 4;
            leaveState = 256;
            return null;
        }

        private static void ResetItemsDisposeListEnumeratorStep(ref int nextState, ref int exitMode, ref int leaveState, Exception exception, ref List<BaseItem>.Enumerator listEnumerator, ref BaseItem listItem, ref int index, ref IEnumerator sourceEnumerator, ref object sourceItem, ref IDisposable disposable, ref IEnumerator<BaseItem> itemEnumerator, ref BaseItem item, NotifyCollectionChangedEventArgs args, DataTable table)
        {
            // List<T>.Enumerator is a struct, and it arrives by ref so that this Dispose acts on
            // the shared enumerator rather than on a copy.
            listEnumerator.Dispose();
            exitMode = 4;
        }

        private static void DetachUnobserveItemStep(ref int nextState, ref int exitMode, ref int leaveState, Exception exception, ref IEnumerator<BaseItem> enumerator, ref BaseItem item, DataTable table, VisualTreeAttachmentEventArgs args)
        {
            // Unobserves the wrapped CoreItem, the same object the source steps pass to
            // ObserveDataItem, rather than the BaseItem row.
            BaseItem current = enumerator.Current;
            item = current;
            table.UnobserveDataItem(item.CoreItem);
            // Shares targets with the plain MoveNext step: 92 to continue and 94 at the end.
            int num = (enumerator.MoveNext() ? 1 : 0) * -2 + 94;
            nextState = num;
        }

        private static bool GetShowFiltersStep(ref int nextState, ref int exitMode, ref int leaveState, DataTable table)
        {
            bool value = table.GetValue<bool>(ShowFiltersProperty);
            exitMode = 0;
            return value;
        }

        private static void SelectChildrenDisposeStep(ref int nextState, ref int exitMode, ref int leaveState, Exception exception, ref GroupItemData groupItem, ref int itemIndex, ref IEnumerator enumerator, ref object current, ref IDisposable disposable, IList selectedItems, IExpandable expandable, DataTable table, int index)
        {
            // Disposes the child-selection enumerator and leaves with exit mode 3.
            disposable.Dispose();
            exitMode = 3;
        }

        private static void SyncSelectionClearStep(ref int nextState, ref int exitMode, ref int leaveState, Exception exception, ref DataTableListBox listBox, ref IList listSelection, ref IEnumerator enumerator, ref BaseItem item, ref IDisposable disposable, DataTable table)
        {
            // The list box selection is emptied first and then rebuilt from table.SelectedItems,
            // which is enumerated from its start. Both collections are assumed non-null.
            table._listBox!.SelectedItems!.Clear();
            IEnumerator selectedEnumerator = table.SelectedItems!.GetEnumerator();
            enumerator = selectedEnumerator;
            nextState = 158;
        }

        private static void CheckSelectionModeStep(ref int nextState, ref int exitMode, ref int leaveState, DataTable table)
        {
            // Single selection mode gives 170 and any other mode gives 172.
            int num = ((table.SelectionMode != DataTableSelectionMode.Single) ? 1 : 0) * 2 + 170;
            nextState = num;
        }

        private static object AdvancePathPartStep(ref int nextState, ref int exitMode, ref int leaveState, ref Type valueType, ref object value, ref string[] parts, ref int partIndex, ref string part, string path, object source)
        {
            // Records the runtime type of the current value so the next path part is resolved
            // against it. value must be non-null or GetType throws.
            Type type = value.GetType();
            valueType = type;
            int num2 = ++partIndex;
            // For a path split into ["A", "B"], the first call raises partIndex to 1, and 1 < 2
            // gives -4 + 359 = 355, so the next part is resolved. The next call reaches 2 and
            // gives 359.
            int num3 = ((num2 < parts.Length) ? 1 : 0) * -4 + 359;
            nextState = num3;
            return null;
        }

        private static string SortingMemberPathExitStep(ref int nextState, ref int exitMode, ref int leaveState, ref string sortingMemberPath, int columnIndex, DataTable table)
        {
            exitMode = 0;
            return null;
        }

        private static void SourceChangeCastExpandableStep(ref int nextState, ref int exitMode, ref int leaveState, Exception exception, ref INotifyCollectionChanged oldNotifier, ref INotifyCollectionChanged newNotifier, ref IEnumerable oldItems, ref IEnumerator enumerator, ref object current, ref IExpandable expandable, ref IDisposable disposable, ref IEnumerable newItems, ref object item, object oldValue, DataTable table, object newValue)
        {
            // A child that is not IExpandable gives 211, and an expandable one gives 210.
            object currentItem = enumerator.Current;
            current = currentItem;
            IExpandable currentExpandable = current as IExpandable;
            expandable = currentExpandable;
            int num = ((expandable == null) ? 1 : 0) * 1 + 210;
            nextState = num;
        }

        private static void AddChildrenDisposeStep(ref int nextState, ref int exitMode, ref int leaveState, Exception exception, ref GroupItemData groupItem, ref int itemIndex, ref IEnumerator enumerator, ref object current, ref IDisposable disposable, IExpandable expandable, DataTable table)
        {
            // Disposes the enumerator used while adding children and leaves with exit mode 3.
            disposable.Dispose();
            exitMode = 3;
        }

        private static void SourceChangeExitStep(ref int nextState, ref int exitMode, ref int leaveState, Exception exception, ref INotifyCollectionChanged oldNotifier, ref INotifyCollectionChanged newNotifier, ref IEnumerable oldItems, ref IEnumerator enumerator, ref object current, ref IExpandable expandable, ref IDisposable disposable, ref IEnumerable newItems, ref object item, object oldValue, DataTable table, object newValue)
        {
            exitMode = 0;
        }

        private static void ResetItemsContinueStep(ref int nextState, ref int exitMode, ref int leaveState, Exception exception, ref List<BaseItem>.Enumerator listEnumerator, ref BaseItem listItem, ref int index, ref IEnumerator sourceEnumerator, ref object sourceItem, ref IDisposable disposable, ref IEnumerator<BaseItem> itemEnumerator, ref BaseItem item, NotifyCollectionChangedEventArgs args, DataTable table)
        {
            // Unconditional transfer to 313.
            nextState = 313;
        }

        private static Control? BuildTemplateStep(ref int nextState, ref int exitMode, ref int leaveState, ref IDataTemplate template, object data, DataTable table)
        {
            // The template is built with null as its data; the data parameter is not passed on.
            Control? result = template.Build(null);
            exitMode = 0;
            return result;
        }
    }
}
