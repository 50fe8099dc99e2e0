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
    /// <summary>
    /// Detach the handlers before removing the rows, so that no expand or children event from this
    /// item reaches the table after its rows are gone.
    /// </summary>
    private static void EventSourceGetCustomAttributes(IExpandable expandable, DataTable context)
    {
        expandable.IsExpandedChanged -= context.IsExpandedChanged;
        expandable.ChildrenChanged -= context.ChildrenCollectionChanged;

        // Child rows are removed before the group row. The group row is located through a new
        // GroupItemData, so that wrapper must compare equal by the expandable it wraps.
        context.RemoveChildItemsOf(expandable);
        context.DataItems.Remove(new GroupItemData(expandable));
    }

    private static void CODEBASEURLgetAppDomainInitializer(IDisposable selectedItemsEnumeratorDisposable)
    {
        selectedItemsEnumeratorDisposable.Dispose();
    }

    private static void VargetIsSpecialName(IDisposable oldItemsEnumeratorDisposable)
    {
        oldItemsEnumeratorDisposable.Dispose();
    }

    private static bool UnsafeValueTypeAttributeFileBasedResourceGroveler(IExpandable expandable)
    {
        return expandable.IsExpanded;
    }

    private static bool CompatibleFrameworksMetadataEntrysetWindowLeft(AvaloniaPropertyChangedEventArgs e)
    {
        return e.Property == SelectionModeProperty;
    }

    private static bool AsyncRenewalInAttribute(DataTable context, AvaloniaPropertyChangedEventArgs e)
    {
        // Single-selection sync runs on every property change that reaches this point, before the
        // SelectedItems check, not only when SelectedItems itself changed.
        context.UpdateCoreCollectionSingleSelection();

        return e.Property == SelectedItemsProperty;
    }

    private static void EnterprisePolicyLevelgetURI(DataTable context, object value)
    {
        context.SetValue(SelectedItemProperty, value);
    }

    private static bool IServiceProviderSourceException(DataTable context, object args)
    {
        return context.InvokeFilterDefinition(args);
    }

    private static Avalonia.Controls.ListBox EvidenceObjectDarkYellow(DataTable context)
    {
        return context._listBox;
    }

    private static bool FormattableStringFactoryOSArchitecture(DataTable context)
    {
        // Widths apply only when there is exactly one width per column; any other count means the
        // widths are not used.
        return context.ColumnsWidth.Count == context.Columns.Count;
    }

    private static void RemotingAssertgetFullDateTimePattern(out List<object> selectedItems, out List<object>.Enumerator selectedItemsListEnumerator, DataTable context)
    {
        // Reads the inner list's current selection; a null selection list yields an empty result
        // rather than an exception.
        IList currentSelection = context._listBox.SelectedItems;

        // Group header rows are dropped, and only the wrapped core items of real rows are kept, so
        // the result is in the same terms as the public SelectedItems.
        List<object> listBoxItems = currentSelection
            ?.Cast<BaseItem>()
            .Where(item => item is not GroupItemData)
            .Select(item => item.CoreItem)
            .Where(item => item != null)
            .ToList() ?? new List<object>();
        // The caller receives the projected core items as well as the enumerator, so both views
        // are built from one snapshot of the inner selection.
        selectedItems = listBoxItems;

        // Keeps only public selected items that are still selected in the inner list. The filter
        // runs before enumeration, so the caller can change SelectedItems while walking this list.
        selectedItemsListEnumerator = context.SelectedItems
            .Cast<object>()
            .Where(selectedItem => selectedItem != null)
            .Where(selectedItem => listBoxItems.Contains(selectedItem))
            .ToList()
            .GetEnumerator();
    }

    /// <summary>
    /// Refreshing the processed view afterwards lets sorting and filtering see the shorter row set;
    /// nothing happens when there is no view.
    /// </summary>
    private static void AppDomainInitializerKoreanCalendar(IExpandable expandable, DataTable context)
    {
        context.RemoveChildItemsOf(expandable);
        context.ProcessedItems?.Refresh();
    }

    /// <summary>
    /// Unhooks expand and children events before the item stops being observed. Returns whether the
    /// old-items walk has more entries.
    /// </summary>
    private static bool AssemblyRefBool(IEnumerator oldItemsEnumerator, object oldItem, IExpandable expandable, DataTable context)
    {
        expandable.IsExpandedChanged -= context.IsExpandedChanged;
        expandable.ChildrenChanged -= context.ChildrenCollectionChanged;
        
        context.UnobserveDataItem(oldItem);
        
        return oldItemsEnumerator.MoveNext();
    }

    private static IEnumerator ChangeNotifySyncRoot(DataTable context, NotifyCollectionChangedEventArgs args)
    {
        // Rows are removed first; the returned enumerator then walks the same OldItems to unhook
        // each item. A null OldItems must be caught by the caller's null check beforehand.
        context.RemoveDataItems(args.OldItems);

        return args.OldItems.GetEnumerator();
    }

    private static bool SetTypeUIntPtrTypeInfo(DataTable context)
    {
        return context._listBox == null;
    }

    /// <summary>
    /// New children are inserted at the index the source collection reports. The Remove test uses a
    /// null-safe read, but the insert above reads AlterData directly, so AlterData must not be null
    /// here.
    /// </summary>
    private static bool getEncodedTypegetOutputEncoding(IExpandable expandable, DataTable context, ExpandableChildrenChangedEventArgs e)
    {
        context.AddChildrenFor(expandable, e.AlterData.NewItems, e.AlterData.NewStartingIndex);

        return e.AlterData?.Action == NotifyCollectionChangedAction.Remove;
    }

    private static void AddArraygetOutArgCount(DataTable context, Func<object, object, int, ListSortDirection, int?, int> sortingDelegate)
    {
        context.SetValue(SortingDelegateProperty, sortingDelegate);
    }

    private static bool SetComObjectDatagetEnvoyInfo(NotifyCollectionChangedEventArgs args)
    {
        return args.OldItems != null;
    }

    private static bool EncodeHexStringgetIsBackground(IEnumerator nestedItemsEnumerator)
    {
        return nestedItemsEnumerator.MoveNext();
    }

    private static void IConvertibleZoneMembershipCondition(DataTable context)
    {
        context._listBox.SelectionMode = Avalonia.Controls.SelectionMode.Single;
    }

    private static bool StringToHGlobalAnsiSystemAlarm(IEnumerator oldItemsEnumerator, object oldItem, DataTable context)
    {
        context.UnobserveDataItem(oldItem);

        return oldItemsEnumerator.MoveNext();
    }

    private static bool PublisherMembershipConditionThreadPoolEnqueueWork(IList items)
    {
        return items != null;
    }

    private static bool AddCountBuiltInPermissionSets(DataTable context)
    {
        return context.SelectionMode == DataTableSelectionMode.Single;
    }

    private static void SystemAuditObjectCurrencySymbol(DataTable context, List<object> value)
    {
        context.SetValue(ColumnsDefinitionProperty, value);
    }

    private static bool SingleArrayLIBFLAGS(DataTable context)
    {
        return context.ItemTemplate == null;
    }

    private static bool IdentificationCompatibilitySwitches(ExpandableChildrenChangedEventArgs e)
    {
        return e.AlterData?.Action == NotifyCollectionChangedAction.Add;
    }

    private static IDisposable LastAccessTimeSHAManaged(IEnumerator oldItemsEnumerator)
    {
        return oldItemsEnumerator as IDisposable;
    }

    private static bool GetDynamicModuleUnhandledExceptionEventArgs(AvaloniaPropertyChangedEventArgs e)
    {
        return e.Property == SelectedItemsProperty;
    }

    private static bool CommonProgramsClassName(DataTable context)
    {
        return context.ProcessedItems != null;
    }

    /// <summary>
    /// Adds the row wrapper, not the core item, because the inner list holds BaseItem rows.
    /// </summary>
    private static bool ReplaceAllopModulus(IEnumerator selectedItemsEnumerator, BaseItem item, DataTable context)
    {
        context._listBox.SelectedItems.Add(item);

        return selectedItemsEnumerator.MoveNext();
    }

    private static bool FlushWriteAsyncdPrepareConstrainedRegions(IEnumerator<BaseItem> oldItemsEnumerator)
    {
        return oldItemsEnumerator != null;
    }

    private static void MachineKeyStoreRemoveSurrogate(DataTable context, IList<double> value)
    {
        context.SetValue(ColumnsWidthProperty, value);
    }

    /// <summary>
    /// Reads Current before removing, because the enumerator walks a separate copy. Removing from
    /// SelectedItems therefore does not break the walk; the return value says whether another item
    /// follows.
    /// </summary>
    private static bool EmitWriteLineMaximumConcurrencyLevel(ref List<object>.Enumerator selectedItemsCopyEnumerator, out object selectedItem, DataTable context)
    {
        // The value is passed out so the caller can still use the item after it has been removed.
        selectedItem = selectedItemsCopyEnumerator.Current;
        context.SelectedItems.Remove(selectedItem);

        return selectedItemsCopyEnumerator.MoveNext();
    }

    private static bool GetUnderlyingObjectgetIsGlobalTypeDefToken(AvaloniaPropertyChangedEventArgs e)
    {
        return e.Property == SortingDirectionProperty;
    }

    private static bool IsErrorRedirectedSafeArrayUserDefinedSubType(DataTable context)
    {
        return context.SortingDelegate != null;
    }

    private static void VarpopCommonOemLinks(DataTable context, double value)
    {
        context.SetValue(PreferedRowHeightProperty, value);
    }

    /// <summary>
    /// Registers one template per row kind, so plain, group and nested rows each get their own
    /// container from the matching factory.
    /// </summary>
    private static void AddOnLogSwitchLevelIDeploymentMetadataEntry(DataTable context)
    {
        context._listBox.DataTemplates.AddRange(new IDataTemplate[]
        {
            new FuncDataTemplate<ItemData>(context.CreateItemContainer),
            new FuncDataTemplate<GroupItemData>(context.CreateGroupItemContainer),
            new FuncDataTemplate<NestedItemData>(context.CreateNestedItemContainer),
        });
    }

    private static Control GCCollectionModesetAllInternalsVisible(DataTableColumn column, DataTable context)
    {
        return column.CreateHeaderControl(context.CommonColumnHeaderTemplate);
    }

    private static void NameNotFoundIsTypeVisibleFromCom(DataTable context, IDataTemplate value)
    {
        context.SetValue(CommonColumnHeaderTemplateProperty, value);
    }

    private static void DidNotExistPermissionToken(DataTableColumn value, ref DataTableColumn column)
    {
        column = value;
    }

    private static bool getAssemblygetUserInteractive(DataTable context)
    {
        return context.SelectedItems == null;
    }

    private static void GetTotalMemoryMessageDictionary(DataTable context, int e)
    {
        context.SetValue(SortingIndexProperty, e);
    }

    private static bool SelfAffectingThreadingAssemblyReferenceDependentAssemblySize(ref List<object>.Enumerator selectedItemsCopyEnumerator)
    {
        return selectedItemsCopyEnumerator.MoveNext();
    }

    private static Control SignatureIDNotNullableValueTypeConstraint(Control container, DataTable context, ItemData item)
    {
        // Cells bind to the wrapped core item, not the row wrapper, so cell bindings address the
        // user's data directly.
        container.DataContext = item.CoreItem;
        return container;
    }

    private static void getUseAttributeIResourceGroveler(ref List<object>.Enumerator selectedItemsListEnumerator)
    {
        selectedItemsListEnumerator.Dispose();
    }

    private static bool TimeoutExceptionsetDenySetInstance(DataTable context, AvaloniaPropertyChangedEventArgs e)
    {
        // Selection-mode handling also runs before the property test, so the inner list's mode is
        // set again even when the change concerns SelectedItem.
        context.HandleCoreCollectionSelectionMode();

        return e.Property == SelectedItemProperty;
    }

    private static IDisposable AccountControllersSidSoapIdrefs(IEnumerator selectedItemsEnumerator)
    {
        return selectedItemsEnumerator as IDisposable;
    }

    /// <summary>
    /// A transparent rather than null background makes the whole row area hit-testable, so clicks
    /// and the context flyout work between cells.
    /// </summary>
    private static Control LoadContextsetPermitOnlySetInstance(DataTable context)
    {
        var cellsPresenter = new DataTableCellsPresenter
        {
            Background = new SolidColorBrush(Colors.Transparent),
            ContextFlyout = context.ItemContextFlyout
        };

        cellsPresenter.Children.AddRange(context.CreateCellContainers());

        return cellsPresenter;
    }

    /// <summary>
    /// A negative index, such as the -1 a collection change reports when it has no position, means
    /// there is nothing to insert at.
    /// </summary>
    private static bool TCEAdapterGeneratorISymbolBinder(int index)
    {
        return index >= 0;
    }

    private static bool CMSSECTIONIDPERMISSIONSETSECTIONsyskind(IEnumerator oldItemsEnumerator)
    {
        return oldItemsEnumerator.MoveNext();
    }

    /// <summary>
    /// Builds and stores the default group template. The return value tells the caller whether a
    /// nested template still needs the same treatment.
    /// </summary>
    private static bool IMetadataSectionEntrysetTypeFormat(DataTable context, out IDataTemplate template)
    {
        template = context.CreateGroupItemTemplate();
        context.GroupItemTemplate = template;

        return context.NestedItemTemplate == null;
    }

    private static IDataTemplate BestFitMappingAttributeAppDomainHandle(DataTable context)
    {
        return context.GetValue(GroupItemTemplateProperty);
    }

    private static DataTableSelectionMode THAIPulse(DataTable context)
    {
        return context.GetValue(SelectionModeProperty);
    }

    /// <summary>
    /// A Reset carries no old or new items, so it cannot be handled item by item.
    /// </summary>
    private static bool ClaimsIdentityNamespaceName(NotifyCollectionChangedEventArgs args)
    {
        return args.Action != NotifyCollectionChangedAction.Reset;
    }

    /// <summary>
    /// The null-conditional passes null to Contains when the row itself is null, so a null row
    /// counts as selected only if SelectedItems holds null.
    /// </summary>
    private static bool lpvarValuePublisherIdentityPermissionAttribute(DataTable context, BaseItem item)
    {
        return !(context.SelectedItems.Contains(item?.CoreItem));
    }

    /// <summary>
    /// Same pattern for the header: the default is stored, then the caller learns whether an item
    /// template is still missing.
    /// </summary>
    private static bool GetFileNamesIsReaderLockHeld(DataTable context, out IDataTemplate template)
    {
        template = context.CreateDefaultHeaderTemplate();
        context.HeaderTemplate = template;

        return context.ItemTemplate == null;
    }

    /// <summary>
    /// Replacement is handled as remove-all then re-add, which rebuilds every child row of this
    /// item.
    /// </summary>
    private static bool IsHighSurrogateFileExists(IExpandable expandable, DataTable context, ExpandableChildrenChangedEventArgs e)
    {
        context.RemoveChildItemsOf(expandable);
        context.AddChildrenOf(expandable);

        return e.ChangeType == ExpandableChildrenChangedEventType.Replaced;
    }

    private static bool getIsSynchronizedTokenUserClaimAttributes(DataTable context, out DataTableListBox listBox)
    {
        listBox = context._listBox;

        return listBox.SelectedItems == null;
    }

    private static bool getXmlTypeNameSoapOption(IEnumerator selectedItemsEnumerator, BaseItem item, DataTable context)
    {
        context._listBox.SelectedItems.Remove(item);

        return selectedItemsEnumerator.MoveNext();
    }

    private static Control OnFinalReleasegetLengthInTextElements()
    {
        return new Control();
    }

    private static bool BothgetDigestMethod(DataTable context)
    {
        return context._listBox == null;
    }
}
