/*
 * Carries out DataTable's work as small static steps that each do one slice of an operation and
 * then set the shared state, flow and resume integers passed by reference. These cover property
 * getters and setters, building header, column and nested-row containers, sorting and filtering,
 * selection sync, and walking DataItems or group children. The locals of one operation, such as
 * enumerators, partial lists and built controls, are passed as ref parameters, so a value set by
 * one step is still there for the next. Branch steps turn a 0/1 flag into the next state number
 * with a stride and a base. Within these methods, flow and resume are only written, never read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.LogicalTree;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Threading;
using Avalonia.VisualTree;
using ViewModels;

namespace TelbeVo.Controls.Common.DataTable;

public partial class DataTable : TemplatedControl
{
	/// <summary>
	/// Gives the static steps a way to run the base class handler, since a static method cannot
	/// call base itself; DetachBeginStep calls it before walking DataItems.
	/// </summary>
	private void CallBaseOnDetachedFromVisualTree(VisualTreeAttachmentEventArgs e)
	{
		base.OnDetachedFromVisualTree(e);
	}
	
	/// <summary>
	/// Builds the nested row control from NestedItemTemplate using the item's CoreItem and keeps it
	/// in the container ref parameter; the null return value is not the result.
	/// </summary>
	private static Control CreateNestedContainerBuildStep(ref int state, ref int flow, ref int resume, ref Control container, DataTable table, NestedItemData item){
		Control control = table.NestedItemTemplate.Build(item.CoreItem);
		container = control;
		int value;
		if (container != null)
		{
			unchecked
			{
				value = 0;
			}
		}
		else
		{
			unchecked
			{
				value = 1;
			}
		}
		// With a built container the flag is 0, so the state is 408; when Build gives null, the
		// state is 409.
		int value2 = (value * 1 + 408);
		state = value2;
		return null;
	}
	
	/// <summary>
	/// Property getter step; it sets flow to 0 and returns the stored value.
	/// </summary>
	private static List<object> GetColumnsDefinitionStep(ref int state, ref int flow, ref int resume, DataTable table){
		List<object> value = table.GetValue(ColumnsDefinitionProperty);
		flow = 0;
		return value;
	}
	
	private static void SelectionModeCheckListBoxStep(ref int state, ref int flow, ref int resume, DataTable table){
		int value;
		if (table._listBox == null)
		{
			unchecked
			{
				value = 0;
			}
		}
		else
		{
			unchecked
			{
				value = 1;
			}
		}
		// A null _listBox leads to state 168; an existing one leads to 169.
		int value2 = (value * 1 + 168);
		state = value2;
	}
	
	/// <summary>
	/// The column is built against the table's DataContext, not the definition object. It is kept
	/// in builtColumn for CreateColumnReturnBuiltStep to return, so the null returned here is not
	/// the result.
	/// </summary>
	private static DataTableColumn CreateColumnBuildTemplateStep(ref int state, ref int flow, ref int resume, ref DataTableColumn column, ref DataTableColumnTemplate template, ref DataTableColumn builtColumn, ref DefaultInterpolatedStringHandler handler, object definition, DataTable table){
		DataTableColumn result = template.Build(table.DataContext);
		builtColumn = result;
		state = 399;
		return null;
	}
	
	private static void DetachAdvanceEnumeratorStep(ref int state, ref int flow, ref int resume, Exception ex, ref IEnumerator<BaseItem> enumerator, ref BaseItem baseItem, DataTable table, VisualTreeAttachmentEventArgs args)
	{
		// MoveNext returning true gives 1 * -2 + 85 = 83; running out of items gives 85.
		int value = (enumerator.MoveNext() ? 1 : 0) * -2 + 85;
		state = value;
	}
	
	private static IEnumerable GetItemsSourceStep(ref int state, ref int flow, ref int resume, DataTable table){
		IEnumerable value = table.GetValue(ItemsSourceProperty);
		flow = 0;
		return value;
	}
	
	/// <summary>
	/// Runs the refresh for an item's PropertyChanged through the dispatcher instead of inline.
	/// </summary>
	private static void PostItemChangeRefreshStep(ref int state, ref int flow, ref int resume, ref DispatcherPriority dispatcherPriority, DataTable table, object sender, PropertyChangedEventArgs args){
		Dispatcher uIThread = Dispatcher.UIThread;
		Action action = () => table.RefreshAfterItemChange(args);
		// Passes the default DispatcherPriority explicitly. The lambda captures table and args,
		// so the work runs later on the UI thread instead of on the
		// thread that raised PropertyChanged.
		dispatcherPriority = default(DispatcherPriority);
		Action action2 = action;
		DispatcherPriority dispatcherPriority2 = dispatcherPriority;
		// Post queues the action and returns at once, so RefreshAfterItemChange runs only after
		// the current handler has returned.
		uIThread.Post(action2, dispatcherPriority2);
		flow = 0;
	}
	
	/// <summary>
	/// A non-generic IEnumerator may or may not be disposable, so this step records which is the
	/// case: a disposable enumerator leads to state 290, otherwise 291.
	/// </summary>
	private static void AddChildrenGetDisposableStep(ref int state, ref int flow, ref int resume, Exception ex, ref GroupItemData groupItemData, ref int index, ref IEnumerator enumerator, ref object child, ref IDisposable disposable, IExpandable expandable, DataTable table){
		IDisposable disposable2 = enumerator as IDisposable;
		disposable = disposable2;
		int value;
		if (disposable != null)
		{
			unchecked
			{
				value = 0;
			}
		}
		else
		{
			unchecked
			{
				value = 1;
			}
		}
		int value2 = (value * 1 + 290);
		state = value2;
	}
	
	private static void CaptureColumnsWidthStep(ref int state, ref int flow, ref int resume, DataTable table){
		// With no widths stored yet, it reads the ActualWidth of each header ColumnDefinition, and
		// that needs _headerCellsPresenter to exist. With widths already stored, it assigns a new
		// list holding the same values.
		table.ColumnsWidth = table.ColumnsWidth == null
			? (from ColumnDefinition colum in table._headerCellsPresenter.ColumnDefinitions
				select colum.ActualWidth).ToList()
			: table.ColumnsWidth.ToList();
		flow = 0;
	}
	
	/// <summary>
	/// Takes a snapshot, so columns added to or removed from _columns later do not change a list
	/// already returned.
	/// </summary>
	private static ImmutableList<DataTableColumn> GetColumnsStep(ref int state, ref int flow, ref int resume, DataTable table){
		ImmutableList<DataTableColumn> value = ImmutableList.Create(table._columns.ToArray());
		flow = 0;
		return value;
	}
	
	private static void ResetItemsCheckNewItemsStep(ref int state, ref int flow, ref int resume, Exception ex, ref List<BaseItem>.Enumerator enumerator, ref BaseItem baseItem, ref int index, ref IEnumerator itemsEnumerator, ref object item, ref IDisposable disposable, ref IEnumerator<BaseItem> notifications, ref BaseItem notification, NotifyCollectionChangedEventArgs args, DataTable table)
	{
		int value;
		if (args.NewItems != null)
		{
			unchecked
			{
				value = 0;
			}
		}
		else
		{
			unchecked
			{
				value = 1;
			}
		}
		// The stride is 6 here: non-null NewItems gives 310 and null NewItems gives 316.
		int value2 = (value * 6 + 310);
		state = value2;
	}
	
	private static void SetNestedItemTemplateStep(ref int state, ref int flow, ref int resume, DataTable table, IDataTemplate template)
	{
		table.SetValue(NestedItemTemplateProperty, template);
		flow = 0;
	}
	
	private static IDataTemplate GetHeaderTemplateStep(ref int state, ref int flow, ref int resume, DataTable table){
		IDataTemplate value = table.GetValue(HeaderTemplateProperty);
		flow = 0;
		return value;
	}
	
	private static void CheckShowFiltersPropertyStep(ref int state, ref int flow, ref int resume, DataTable table, AvaloniaPropertyChangedEventArgs args){
		int value;
		if (args.Property == ShowFiltersProperty)
		{
			unchecked
			{
				value = 0;
			}
		}
		else
		{
			unchecked
			{
				value = 1;
			}
		}
		// A ShowFilters change gives state 61; any other property gives 63.
		int value2 = (value * 2 + 61);
		state = value2;
	}
	
	/// <summary>
	/// Switches the list box to single selection and drops any multi-selection left from before.
	/// </summary>
	private static void SelectionModeSetSingleStep(ref int state, ref int flow, ref int resume, DataTable table)
	{
		table._listBox.SelectionMode = Avalonia.Controls.SelectionMode.Single;
		IList selectedItems = table._listBox.SelectedItems;
		// When SelectedItems is null, the clearing is skipped and control goes to state 171.
		if (selectedItems == null)
		{
			state = 171;
			return;
		}
		// The selected list is cleared before SelectedItem is set to null, so no earlier pick
		// survives in either place.
		selectedItems.Clear();
		table._listBox.SelectedItem = null;
		flow = 0;
	}
	
	private static void SetItemsSourceStep(ref int state, ref int flow, ref int resume, DataTable table, IEnumerable items)
	{
		table.SetValue(ItemsSourceProperty, items);
		flow = 0;
	}
	
	/// <summary>
	/// Starts observing the outer item, then advances the outer enumerator: a further item gives 1
	/// * -16 + 252 = 236, and the end of the source gives 252.
	/// </summary>
	private static List<BaseItem> CollectChildrenObserveItemStep(ref int state, ref int flow, ref int resume, Exception ex, ref List<BaseItem> list, ref IEnumerator enumerator, ref object item, ref IExpandable expandable, ref GroupItemData groupItemData, ref IEnumerator childEnumerator, ref object child, ref IDisposable disposable, IEnumerable source, DataTable table){
		table.ObserveDataItem(item);
		int value = (enumerator.MoveNext() ? 1 : 0) * -16 + 252;
		state = value;
		return null;
	}
	
	private static void DetachContinueStep(ref int state, ref int flow, ref int resume, Exception ex, ref IEnumerator<BaseItem> enumerator, ref BaseItem baseItem, DataTable table, VisualTreeAttachmentEventArgs args)
	{
		// Unconditional jump back into the detach loop.
		state = 84;
	}
	
	/// <summary>
	/// Handles a children-changed event only when the sender is an IExpandable: such a sender gives
	/// 338, any other sender gives 348.
	/// </summary>
	private static void ChildrenChangedCastSenderStep(ref int state, ref int flow, ref int resume, ref IExpandable child, object sender, ExpandableChildrenChangedEventArgs args, DataTable table){
		IExpandable expandable = sender as IExpandable;
		child = expandable;
		int value;
		if (child != null)
		{
			unchecked
			{
				value = 0;
			}
		}
		else
		{
			unchecked
			{
				value = 1;
			}
		}
		int value2 = (value * 10 + 338);
		state = value2;
	}
	
	private static void AssignSelectedItemsStep(ref int state, ref int flow, ref int resume, DataTable table)
	{
		table.AssignSelectedItems();
		flow = 0;
	}
	
	private static DataTableColumn CreateColumnReturnBuiltStep(ref int state, ref int flow, ref int resume, ref DataTableColumn column, ref DataTableColumnTemplate template, ref DataTableColumn builtColumn, ref DefaultInterpolatedStringHandler handler, object definition, DataTable table){
		DataTableColumn result = builtColumn;
		flow = 0;
		return result;
	}
	
	/// <summary>
	/// An IExpandable item gives 350; any other item gives 353 (stride 3).
	/// </summary>
	private static void CastExpandableItemStep(ref int state, ref int flow, ref int resume, ref IExpandable expandable, object item, DataTable table){
		IExpandable expandable2 = item as IExpandable;
		expandable = expandable2;
		int value;
		if (expandable != null)
		{
			unchecked
			{
				value = 0;
			}
		}
		else
		{
			unchecked
			{
				value = 1;
			}
		}
		int value2 = (value * 3 + 350);
		state = value2;
	}
	
	private static void DetachJumpStep(ref int state, ref int flow, ref int resume, Exception ex, ref IEnumerator<BaseItem> enumerator, ref BaseItem baseItem, DataTable table, VisualTreeAttachmentEventArgs args)
	{
		state = 93;
	}
	
	private static object GetSelectedItemStep(ref int state, ref int flow, ref int resume, DataTable table){
		object value = table.GetValue(SelectedItemProperty);
		flow = 0;
		return value;
	}
	
	/// <summary>
	/// Hands the new and old ItemsSource values to HandleNewSourceCollection first. It then tests
	/// the same args against SelectionModeProperty: a match gives 55, otherwise 56.
	/// </summary>
	private static void ItemsSourceChangedStep(ref int state, ref int flow, ref int resume, DataTable table, AvaloniaPropertyChangedEventArgs args)
	{
		table.HandleNewSourceCollection(args.NewValue, args.OldValue);
		int value;
		if (args.Property == SelectionModeProperty)
		{
			unchecked
			{
				value = 0;
			}
		}
		else
		{
			unchecked
			{
				value = 1;
			}
		}
		int value2 = (value * 1 + 55);
		state = value2;
	}
	
	/// <summary>
	/// A fresh GroupItemData is looked up in DataItems. IndexOf finds an entry only if
	/// GroupItemData equality counts a new wrapper of the same expandable as equal; otherwise the
	/// index is -1.
	/// </summary>
	private static void InsertChildrenBeginStep(ref int state, ref int flow, ref int resume, Exception ex, ref GroupItemData groupItemData, ref int index, ref IEnumerator enumerator, ref object child, ref IDisposable disposable, IList children, IExpandable expandable, DataTable table, int position){
		GroupItemData groupItemData2 = new GroupItemData(expandable);
		groupItemData = groupItemData2;
		int groupIndex = table.DataItems.IndexOf(groupItemData);
		index = groupIndex;
		IEnumerator enumerator2 = children.GetEnumerator();
		enumerator = enumerator2;
		state = 274;
	}
	
	private static void SetSortingDirectionStep(ref int state, ref int flow, ref int resume, DataTable table, ListSortDirection direction)
	{
		table.SetValue(SortingDirectionProperty, direction);
		flow = 0;
	}
	
	/// <summary>
	/// OffsetNext works out the whole new width list from the column index and drag delta, and that
	/// list replaces ColumnsWidth.
	/// </summary>
	private static void ApplyDraggingDeltaStep(ref int state, ref int flow, ref int resume, DataTable table, int columnIndex, double delta){
		table.ColumnsWidth = DataTableColumnsWidthResolver.OffsetNext(table, columnIndex, delta);
		flow = 0;
	}
	
	/// <summary>
	/// The base detach handler runs first, then an enumerator over DataItems is opened for the
	/// cleanup loop at state 91.
	/// </summary>
	private static void DetachBeginStep(ref int state, ref int flow, ref int resume, Exception ex, ref IEnumerator<BaseItem> enumerator, ref BaseItem baseItem, DataTable table, VisualTreeAttachmentEventArgs args)
	{
		table.CallBaseOnDetachedFromVisualTree(args);
		IEnumerator<BaseItem> enumerator2 = table.DataItems.GetEnumerator();
		enumerator = enumerator2;
		state = 91;
	}
	
	private static void FindFilterTextBoxStep(ref int state, ref int flow, ref int resume, ref TextBox filterBox, DataTable table){
		// Searches the header's visual tree, so it only finds the box once the header cells
		// presenter has been built and has its descendants; the first TextBox with the
		// ColumnFilter class wins.
		TextBox textBox = (from visual in table._headerCellsPresenter.GetVisualDescendants().OfType<TextBox>()
			where visual.Classes.Contains("ColumnFilter")
			select visual).FirstOrDefault();
		filterBox = textBox;
		int value;
		if (filterBox != null)
		{
			unchecked
			{
				value = 0;
			}
		}
		else
		{
			unchecked
			{
				value = 1;
			}
		}
		// A found filter box gives 414; none found gives 415.
		int value2 = (value * 1 + 414);
		state = value2;
	}
	
	/// <summary>
	/// An item passes only if every column with a filter accepts it; with no filtered columns, All
	/// returns true and every item passes.
	/// </summary>
	private static bool FilterByColumnsStep(ref int state, ref int flow, ref int resume, object item, DataTable table)
	{
		// Each column is tested on its own with a one-entry dictionary keyed by
		// FilteringMemberPath, or SortingMemberPath when that is null. If both paths are null, the
		// Dictionary indexer throws ArgumentNullException.
		bool result = System.Linq.Enumerable.All(from o in table.Columns
			where o.HasFilter
			select o, column => table.FilterDelegate(new Dictionary<string, object> { [column.FilteringMemberPath ?? column.SortingMemberPath] = column.Filter }, item));
		flow = 0;
		return result;
	}
	
	private static void SelectedItemsLeaveStep(ref int state, ref int flow, ref int resume, Exception ex, ref List<object> list, ref List<object>.Enumerator enumerator, ref object candidate, ref object item, DataTable table)
	{
		// Leaves the protected region with flow 4 and records 201 as the state to resume at.
		flow = 4;
		resume = 201;
	}
	
	private static void SelectedItemsChangedExitStep(ref int state, ref int flow, ref int resume, ref INotifyCollectionChanged oldObservable, ref IList list, ref INotifyCollectionChanged newObservable, AvaloniaPropertyChangedEventArgs args, DataTable table)
	{
		flow = 0;
	}
	
	private static void RemoveItemsMoveNextStep(ref int state, ref int flow, ref int resume, Exception ex, ref IEnumerator enumerator, ref object item, ref IExpandable expandable, ref ArgumentOutOfRangeException outOfRange, ref IDisposable disposable, IEnumerable items, DataTable table)
	{
		// A further item gives 1 * -7 + 266 = 259; the end of the items gives 266.
		int value = (enumerator.MoveNext() ? 1 : 0) * -7 + 266;
		state = value;
	}
	
	private static void CheckSingleSelectionModeStep(ref int state, ref int flow, ref int resume, DataTable table)
	{
		// Single mode gives ((1 - 1) * -1) + 173 = 173; any other mode gives ((0 - 1) * -1) + 173
		// = 174.
		int value = ((table.SelectionMode == DataTableSelectionMode.Single ? 1 : 0) + -1) * -1 * 1 + 173;
		state = value;
	}
	
	private static void UpdateFilteringExitStep(ref int state, ref int flow, ref int resume, DataTable table, bool value)
	{
		flow = 0;
	}
	
	/// <summary>
	/// Inserts the current child at the stored index, wrapped in a NestedItemData that points back
	/// to its group, and only then advances.
	/// </summary>
	private static void AddChildrenInsertChildStep(ref int state, ref int flow, ref int resume, Exception ex, ref GroupItemData groupItemData, ref int index, ref IEnumerator enumerator, ref object child, ref IDisposable disposable, IExpandable expandable, DataTable table)
	{
		object current = enumerator.Current;
		child = current;
		table.DataItems.Insert(index, new NestedItemData(child, groupItemData));
		// Another child gives 286; the end of the children gives 288.
		int value = (enumerator.MoveNext() ? 1 : 0) * -2 + 288;
		state = value;
	}
	
	/// <summary>
	/// The template ignores its data and builds a fresh cells presenter for every row container it
	/// is asked for.
	/// </summary>
	private static IDataTemplate CreateDefaultItemTemplateStep(ref int state, ref int flow, ref int resume, DataTable table){
		FuncDataTemplate<object> funcDataTemplate = new FuncDataTemplate<object>((_, _) => CreateItemCellsPresenter(table));
		flow = 0;
		return funcDataTemplate;
	}
	
	private static void SelectionChangedEndFinallyStep(ref int state, ref int flow, ref int resume, Exception ex, ref DataTableListBox listBox, ref IList selectedItems, ref IEnumerator enumerator, ref IDisposable disposable, ref BaseItem baseItem, DataTable table, NotifyCollectionChangedEventArgs args)
	{
		flow = 3;
	}
	
	private static void RemoveItemsEndFinallyStep(ref int state, ref int flow, ref int resume, Exception ex, ref IEnumerator enumerator, ref object item, ref IExpandable expandable, ref ArgumentOutOfRangeException outOfRange, ref IDisposable disposable, IEnumerable items, DataTable table)
	{
		flow = 3;
	}
	
	/// <summary>
	/// Every call replaces _headerCellsPresenter, so the field always points at the most recently
	/// built header, not the first one.
	/// </summary>
	private static Control CreateHeaderCellsPresenterStep(ref int state, ref int flow, ref int resume, DataTable table){
		table._headerCellsPresenter = new DataTableCellsPresenter
		{
			ShowGrip = true
		};
		// The header containers are added before the presenter is returned, so callers get a fully
		// filled row.
		table._headerCellsPresenter.Children.AddRange(table.CreateHeaderContainers());
		DataTableCellsPresenter headerCellsPresenter = table._headerCellsPresenter;
		flow = 0;
		return headerCellsPresenter;
	}
	
	/// <summary>
	/// Sets up an empty result list and the outer enumerator over the source; the list is filled by
	/// the later steps through the list ref.
	/// </summary>
	private static List<BaseItem> CollectChildrenBeginStep(ref int state, ref int flow, ref int resume, Exception ex, ref List<BaseItem> list, ref IEnumerator enumerator, ref object item, ref IExpandable expandable, ref GroupItemData groupItemData, ref IEnumerator childEnumerator, ref object child, ref IDisposable disposable, IEnumerable source, DataTable table){
		List<BaseItem> list2 = new List<BaseItem>();
		list = list2;
		IEnumerator enumerator3 = source.GetEnumerator();
		enumerator = enumerator3;
		state = 235;
		return null;
	}
	
	/// <summary>
	/// Reads the sort column and direction, and resolves the member path for that index, before
	/// touching the view.
	/// </summary>
	private static void SortPrepareStep(ref int state, ref int flow, ref int resume, ref int index, ref ListSortDirection direction, ref string memberPath, DataTable table)
	{
		int sortingIndex = table.SortingIndex;
		index = sortingIndex;
		ListSortDirection sortingDirection = table.SortingDirection;
		direction = sortingDirection;
		string text = table.ResolveMemberPathFromIndex(index);
		memberPath = text;
		DataGridCollectionView processedItems = table.ProcessedItems;
		// With no ProcessedItems view there is nothing to sort, so control goes to state 143
		// without clearing anything.
		if (processedItems == null)
		{
			state = 143;
			return;
		}
		// Old sort descriptions are cleared first, so an index of -1 leaves the view unsorted.
		processedItems.SortDescriptions.Clear();
		// Index -1 gives ((1 - 1) * -1) + 144 = 144; any other index gives 145.
		int value = ((index == -1 ? 1 : 0) + -1) * -1 * 1 + 144;
		state = value;
	}
	
	private static void SetDataItemsStep(ref int state, ref int flow, ref int resume, DataTable table, ObservableCollection<BaseItem> items)
	{
		// SetAndRaise writes the backing field and raises the property change only when the new
		// collection differs from the current one.
		table.SetAndRaise(DataItemsProperty, ref table._dataItems, items);
		flow = 0;
	}
	
	private static IDataTemplate GetNestedItemTemplateStep(ref int state, ref int flow, ref int resume, DataTable table){
		IDataTemplate value = table.GetValue(NestedItemTemplateProperty);
		flow = 0;
		return value;
	}
	
	private static void SelectedItemsMoveNextStep(ref int state, ref int flow, ref int resume, Exception ex, ref List<object> list, ref List<object>.Enumerator enumerator, ref object candidate, ref object item, DataTable table)
	{
		// A further candidate gives 191; the end of the list gives 193.
		int value = (enumerator.MoveNext() ? 1 : 0) * -2 + 193;
		state = value;
	}
	
	/// <summary>
	/// Returns an empty Control so a nested row still gets a container when its template builds
	/// nothing.
	/// </summary>
	private static Control CreateNestedContainerFallbackStep(ref int state, ref int flow, ref int resume, ref Control container, DataTable table, NestedItemData item){
		Control control = new Control();
		flow = 0;
		return control;
	}
	
	private static void RemoveItemsGetDisposableStep(ref int state, ref int flow, ref int resume, Exception ex, ref IEnumerator enumerator, ref object item, ref IExpandable expandable, ref ArgumentOutOfRangeException outOfRange, ref IDisposable disposable, IEnumerable items, DataTable table)
	{
		IDisposable disposable2 = enumerator as IDisposable;
		disposable = disposable2;
		int value;
		if (disposable != null)
		{
			unchecked
			{
				value = 0;
			}
		}
		else
		{
			unchecked
			{
				value = 1;
			}
		}
		// A disposable enumerator gives 268; otherwise the state is 269.
		int value2 = (value * 1 + 268);
		state = value2;
	}
	
	private static void SourceChangeEndFinallyStep(ref int state, ref int flow, ref int resume, Exception ex, ref INotifyCollectionChanged oldObservable, ref INotifyCollectionChanged newObservable, ref IEnumerable items, ref IEnumerator enumerator, ref object item, ref IExpandable expandable, ref IDisposable disposable, ref IEnumerable oldItems, ref object oldItem, object newValue, DataTable table, object oldValue)
	{
		flow = 4;
	}
	
	private static void ResetItemsCreateNewItemsStep(ref int state, ref int flow, ref int resume, Exception ex, ref List<BaseItem>.Enumerator enumerator, ref BaseItem baseItem, ref int index, ref IEnumerator itemsEnumerator, ref object item, ref IDisposable disposable, ref IEnumerator<BaseItem> notifications, ref BaseItem notification, NotifyCollectionChangedEventArgs args, DataTable table)
	{
		// The List<BaseItem>.Enumerator is a struct, and keeping it through the ref parameter
		// means later MoveNext calls advance this same copy rather than a fresh one.
		List<BaseItem>.Enumerator enumerator3 = table.CreateDataItems(args.NewItems).GetEnumerator();
		enumerator = enumerator3;
		state = 311;
	}
	
	/// <summary>
	/// Seeds ColumnsWidth from each column's current ActualWidth, and only then attaches the column
	/// listeners.
	/// </summary>
	private static void SeedColumnsWidthStep(ref int state, ref int flow, ref int resume, DataTable table){
		DataTable dataTable = table;
		List<double> list = new List<double>();
		list.AddRange(from DataTableColumn c in table.Columns
			select c.ActualWidth);
		dataTable.ColumnsWidth = list;
		table.AddColumnsListeners();
		flow = 0;
	}
	
	private static List<BaseItem> CollectChildrenGetDisposableStep(ref int state, ref int flow, ref int resume, Exception ex, ref List<BaseItem> list, ref IEnumerator enumerator, ref object item, ref IExpandable expandable, ref GroupItemData groupItemData, ref IEnumerator childEnumerator, ref object child, ref IDisposable disposable, IEnumerable source, DataTable table){
		IDisposable disposable2 = childEnumerator as IDisposable;
		disposable = disposable2;
		int value;
		if (disposable != null)
		{
			unchecked
			{
				value = 0;
			}
		}
		else
		{
			unchecked
			{
				value = 1;
			}
		}
		// A disposable child enumerator gives 246; otherwise the state is 247.
		int value2 = (value * 1 + 246);
		state = value2;
		return null;
	}
	
	private static void SelectedItemsBeginRestoreStep(ref int state, ref int flow, ref int resume, Exception ex, ref List<object> list, ref List<object>.Enumerator enumerator, ref object candidate, ref object item, DataTable table)
	{
		List<object>.Enumerator enumerator2 = list.GetEnumerator();
		enumerator = enumerator2;
		state = 196;
	}
	
	private static Control CreateNestedContainerReturnStep(ref int state, ref int flow, ref int resume, ref Control container, DataTable table, NestedItemData item){
		// The container's DataContext is set to the wrapped CoreItem, not to the NestedItemData
		// wrapper.
		container.DataContext = item.CoreItem;
		Control result = container;
		flow = 0;
		return result;
	}
	
	private static void ResetItemsMoveNextSourceStep(ref int state, ref int flow, ref int resume, Exception ex, ref List<BaseItem>.Enumerator enumerator, ref BaseItem baseItem, ref int index, ref IEnumerator itemsEnumerator, ref object item, ref IDisposable disposable, ref IEnumerator<BaseItem> notifications, ref BaseItem notification, NotifyCollectionChangedEventArgs args, DataTable table)
	{
		// A further source item gives 320; the end of the source gives 322.
		int value = (itemsEnumerator.MoveNext() ? 1 : 0) * -2 + 322;
		state = value;
	}
	
	private static void SourceChangeSubscribeNewStep(ref int state, ref int flow, ref int resume, Exception ex, ref INotifyCollectionChanged oldObservable, ref INotifyCollectionChanged newObservable, ref IEnumerable items, ref IEnumerator enumerator, ref object item, ref IExpandable expandable, ref IDisposable disposable, ref IEnumerable oldItems, ref object oldItem, object newValue, DataTable table, object oldValue)
	{
		// Needs newObservable to be non-null; the table's SourceCollectionChanged handler is
		// attached to the new collection.
		newObservable.CollectionChanged += table.SourceCollectionChanged;
		IEnumerable enumerable = newValue as IEnumerable;
		items = enumerable;
		int value;
		if (items != null)
		{
			unchecked
			{
				value = 0;
			}
		}
		else
		{
			unchecked
			{
				value = 1;
			}
		}
		// An enumerable new value gives 207; anything else gives 217 (stride 10).
		int value2 = (value * 10 + 207);
		state = value2;
	}
	
	private static List<BaseItem> CollectChildrenBeginNestedStep(ref int state, ref int flow, ref int resume, Exception ex, ref List<BaseItem> list, ref IEnumerator enumerator, ref object item, ref IExpandable expandable, ref GroupItemData groupItemData, ref IEnumerator childEnumerator, ref object child, ref IDisposable disposable, IEnumerable source, DataTable table){
		// Opens a second enumerator over the group's children, kept apart from the outer source
		// enumerator.
		IEnumerator enumerator3 = expandable.Children.GetEnumerator();
		childEnumerator = enumerator3;
		state = 241;
		return null;
	}
	
	private static string CheckSortingColumnIndexStep(ref int state, ref int flow, ref int resume, ref string memberPath, int index, DataTable table){
		int value;
		// The flags are set the other way round here: an index below Count gives 1 + 69 = 70, and
		// an index at or past Count gives 69. There is no lower-bound check, so a negative index
		// also gives 70.
		if (index < table.Columns.Count)
		{
			unchecked
			{
				value = 1;
			}
		}
		else
		{
			unchecked
			{
				value = 0;
			}
		}
		int value2 = (value * 1 + 69);
		state = value2;
		return null;
	}
	
	private static void DetachCheckEnumeratorStep(ref int state, ref int flow, ref int resume, Exception ex, ref IEnumerator<BaseItem> enumerator, ref BaseItem baseItem, DataTable table, VisualTreeAttachmentEventArgs args)
	{
		int value;
		if (enumerator != null)
		{
			unchecked
			{
				value = 0;
			}
		}
		else
		{
			unchecked
			{
				value = 1;
			}
		}
		// A non-null enumerator gives 96; a null one gives 97.
		int value2 = (value * 1 + 96);
		state = value2;
	}
	
	private static void ObserveItemExitStep(ref int state, ref int flow, ref int resume, ref INotifyPropertyChanged notifier, object item, DataTable table)
	{
		flow = 0;
	}
	
	private static List<BaseItem> CollectChildrenDisposeNestedStep(ref int state, ref int flow, ref int resume, Exception ex, ref List<BaseItem> list, ref IEnumerator enumerator, ref object item, ref IExpandable expandable, ref GroupItemData groupItemData, ref IEnumerator childEnumerator, ref object child, ref IDisposable disposable, IEnumerable source, DataTable table)
	{
		// Disposes the child enumerator and sets flow to 2 instead of choosing a next state.
		disposable.Dispose();
		flow = 2;
		return null;
	}
	
	private static IDataTemplate GetCommonColumnHeaderTemplateStep(ref int state, ref int flow, ref int resume, DataTable table){
		IDataTemplate value = table.GetValue(CommonColumnHeaderTemplateProperty);
		flow = 0;
		return value;
	}
	
	private static IDataTemplate CreateDefaultHeaderTemplateStep(ref int state, ref int flow, ref int resume, DataTable table){
		// Each build calls CreateHeaderCellsPresenter, which replaces _headerCellsPresenter with
		// the new header.
		FuncDataTemplate<object> funcDataTemplate = new FuncDataTemplate<object>((_, _) => table.CreateHeaderCellsPresenter());
		flow = 0;
		return funcDataTemplate;
	}
	
	private static void AddChildrenContinueStep(ref int state, ref int flow, ref int resume, Exception ex, ref GroupItemData groupItemData, ref int index, ref IEnumerator enumerator, ref object child, ref IDisposable disposable, IExpandable expandable, DataTable table)
	{
		state = 287;
	}
	
	private static void SelectionChangedLeaveRemovedStep(ref int state, ref int flow, ref int resume, Exception ex, ref DataTableListBox listBox, ref IList selectedItems, ref IEnumerator enumerator, ref IDisposable disposable, ref BaseItem baseItem, DataTable table, NotifyCollectionChangedEventArgs args)
	{
		flow = 4;
		resume = 384;
	}
	
	private static IList GetSelectedItemsStep(ref int state, ref int flow, ref int resume, DataTable table){
		IList value = table.GetValue(SelectedItemsProperty);
		flow = 0;
		return value;
	}
	
	private static void CheckChildIndexStep(ref int state, ref int flow, ref int resume, ref int index, DataTable table, IExpandable expandable)
	{
		// An index inside DataItems gives ((1 - 1) * -1) + 306 = 306; an index at or past Count
		// gives 307.
		int value = ((index < table.DataItems.Count ? 1 : 0) + -1) * -1 * 1 + 306;
		state = value;
	}
	
	private static void ResetItemsEndFinallyStep(ref int state, ref int flow, ref int resume, Exception ex, ref List<BaseItem>.Enumerator enumerator, ref BaseItem baseItem, ref int index, ref IEnumerator itemsEnumerator, ref object item, ref IDisposable disposable, ref IEnumerator<BaseItem> notifications, ref BaseItem notification, NotifyCollectionChangedEventArgs args, DataTable table)
	{
		flow = 4;
	}
	
	private static void SyncSelectionExitStep(ref int state, ref int flow, ref int resume, Exception ex, ref DataTableListBox listBox, ref IList selectedItems, ref IEnumerator enumerator, ref BaseItem baseItem, ref IDisposable disposable, DataTable table)
	{
		flow = 0;
	}
	
	private static void SyncSelectionEndFinallyStep(ref int state, ref int flow, ref int resume, Exception ex, ref DataTableListBox listBox, ref IList selectedItems, ref IEnumerator enumerator, ref BaseItem baseItem, ref IDisposable disposable, DataTable table)
	{
		flow = 1;
	}
	
	private static void DetachEndFinallyStep(ref int state, ref int flow, ref int resume, Exception ex, ref IEnumerator<BaseItem> enumerator, ref BaseItem baseItem, DataTable table, VisualTreeAttachmentEventArgs args)
	{
		flow = 1;
	}
	
	private static void CheckSortingIndexPropertyStep(ref int state, ref int flow, ref int resume, DataTable table, AvaloniaPropertyChangedEventArgs args)
	{
		int value;
		if (args.Property == SortingIndexProperty)
		{
			unchecked
			{
				value = 0;
			}
		}
		else
		{
			unchecked
			{
				value = 1;
			}
		}
		// A SortingIndex change gives 65; any other property gives 66.
		int value2 = (value * 1 + 65);
		state = value2;
	}
	
	private static List<BaseItem> CollectChildrenDisposeNestedOnExitStep(ref int state, ref int flow, ref int resume, Exception ex, ref List<BaseItem> list, ref IEnumerator enumerator, ref object item, ref IExpandable expandable, ref GroupItemData groupItemData, ref IEnumerator childEnumerator, ref object child, ref IDisposable disposable, IEnumerable source, DataTable table){
		// Same disposal as the nested-dispose step above, with flow set to 2.
		disposable.Dispose();
		flow = 2;
		return null;
	}
	
	private static void SelectionChangedContinueRemovedStep(ref int state, ref int flow, ref int resume, Exception ex, ref DataTableListBox listBox, ref IList selectedItems, ref IEnumerator enumerator, ref IDisposable disposable, ref BaseItem baseItem, DataTable table, NotifyCollectionChangedEventArgs args)
	{
		// Unconditional jump to state 379 for the removed-items path.
		state = 379;
	}
}
