using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Interactivity;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Avalonia.Metadata;
using Avalonia.Collections;
using System.Linq.Expressions;
using System.Xml.Linq;
using Avalonia.Input;
using ViewModels;
using System.Collections.Immutable;
using Avalonia.Automation.Peers;
using CommunityToolkit.Mvvm.Input;
using Avalonia.Automation;
using TelbeVo.Controls.Common.DataTable;

#nullable disable

namespace TelbeVo.Controls.Common.DataTable
{
    public partial class DataTable : TemplatedControl
    {
        /// <summary>
        /// Gets or sets the delegate used for sorting.
        /// </summary>
        public Func<object, object, int, ListSortDirection, int?, int> SortingDelegate
        {
            get => GetValue(SortingDelegateProperty);
            set => SetValue(SortingDelegateProperty, value);
        }

        /// <summary>
        /// Gets or sets whether the default sorting value is used.
        /// </summary>
        public bool UseDefaultSortingValue
        {
            get => GetValue(UseDefaultSortingValueProperty);
            set => SetValue(UseDefaultSortingValueProperty, value);
        }

        /// <summary>
        /// Gets or sets the template of the group items.
        /// </summary>
        public IDataTemplate GroupItemTemplate
        {
            get => GetValue(GroupItemTemplateProperty);
            set => SetValue(GroupItemTemplateProperty, value);
        }

        /// <summary>
        /// Gets or sets the template of the items.
        /// </summary>
        public IDataTemplate ItemTemplate
        {
            get => GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        /// <summary>
        /// Gets or sets the template of the chevron.
        /// </summary>
        public IControlTemplate ChevronTemplate
        {
            get => GetValue(ChevronTemplateProperty);
            set => SetValue(ChevronTemplateProperty, value);
        }

        /// <summary>
        /// Gets or sets the prefered height of the rows.
        /// </summary>
        public double PreferedRowHeight
        {
            get => GetValue(PreferedRowHeightProperty);
            set => SetValue(PreferedRowHeightProperty, value);
        }

        /// <summary>
        /// Gets or sets whether the items are processed manually.
        /// </summary>
        public bool UseManualProcessing
        {
            get => GetValue(UseManualProcessingProperty);
            set => SetValue(UseManualProcessingProperty, value);
        }

        /// <summary>
        /// Filters the processed items.
        /// </summary>
        /// <param name="refresh">True when the processed items should be refreshed.</param>
        private void FilterItems(bool refresh)
        {
            // When ShowFilters is off the filter is replaced by one that accepts every item, so a
            // hidden filter row never keeps rows out of view.
            ProcessedItems.Filter = ShowFilters ? InvokeFilterDefinition : _ => true;
            // A refresh is forced when the caller asks for it even if the view does not report one
            // as pending, since a changed filter predicate alone may not mark the view as needing
            // a refresh.
            if (ProcessedItems.NeedsRefresh || refresh)
                ProcessedItems.Refresh();
        }

        /// <summary>
        /// Converts the <see cref="Columns"/> to controls.
        /// </summary>
        /// <returns>List of converted controls for the <see cref="Columns"/>.</returns>
        private List<Control> ConvertForItemsSource()
        {
            // One container is built per column, in column order, so the result lines up index by
            // index with Columns.
            return Columns.Select(GenerateContainer).ToList();
        }

        /// <summary>
        /// Finds the specific scroll viewer.
        /// </summary>
        private void FindScrollViewer()
        {
            // The header presenter exists only after the template is applied, and its ScrollViewer
            // ancestor exists only once it is in the visual tree.
            if (_headerCellsPresenter is not null)
            {
                _listBox.Scroll = _headerCellsPresenter.FindAncestorOfType<ScrollViewer>();
            }
            else
            {
                // The lookup is posted again at Loaded priority until the presenter is found, so a
                // template that never provides the presenter keeps this method being reposted.
                Dispatcher.UIThread.Post(FindScrollViewer, DispatcherPriority.Loaded);
            }
        }

        /// <summary>
        /// Event handler for the child expanded changed.
        /// </summary>
        /// <param name="sender">The object that rise the changed event.</param>
        /// <param name="e">Arguments for the changed event.</param>
        private void ChildrenCollectionChanged(object sender, ExpandableChildrenChangedEventArgs e)
        {
            if (sender is IExpandable generic)
            {
                // Children of a collapsed item are not present in DataItems, so there is nothing
                // to remove from the flat list.
                if (!generic.IsExpanded)
                {
                    return;
                }

                // Only removals are mirrored into DataItems; additions and other actions are
                // ignored here.
                if (e.AlterData?.Action == NotifyCollectionChangedAction.Remove)
                {
                    RemoveChildrenFor(generic, e.AlterData.OldItems);
                }
            }
        }

        /// <summary>
        /// Removes the children from the old item container.
        /// </summary>
        /// <param name="generic">The expandable item.</param>
        /// <param name="parameters">List of arguments to remove children.</param>
        private void RemoveChildrenFor(IExpandable generic, IList parameters)
        {
            if (generic.IsExpanded)
            {
                // The loop stops one short of the end because each check looks at the row after
                // the current one.
                for (var index = 0; index < DataItems.Count - 1; index++)
                {
                    // Only the first removed child is matched, and only when it directly follows a
                    // nested row. An empty OldItems list makes this index throw.
                    if (DataItems[index] is NestedItemData && DataItems[index + 1] == parameters[0])
                    {
                        // After a removal the loop keeps going, so the row that moved into index +
                        // 1 is checked against the same child.
                        DataItems.RemoveAt(index + 1);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the default sorting.
        /// </summary>
        /// <param name="direction">Direction of the sorting.</param>
        /// <param name="index">Sorting index.</param>
        private void SetDefaultSorting(ListSortDirection direction, int index)
        {
            if (ProcessedItems is null)
                return;

            // Sort descriptions are added, not replaced, so calling this again adds another key on
            // top of any existing ones. The index must be a valid position in _columns or this
            // throws.
            ProcessedItems.SortDescriptions.Add(DataGridSortDescription.FromComparer(
                new DefaultDataTableComparer(_columns[index].SortingMemberPath, index, direction, SortingDelegate, UseDefaultSortingValue, _columns[index].SortingMemberPathConverter), direction));
        }

        /// <summary>
        /// Subscribes the property changed event to data items if it is posible.
        /// </summary>
        /// <param name="item">Item which need to be checked.</param>
        private void ObserveDataItem(object item)
        {
            if (item is INotifyPropertyChanged generic)
            {
                // Removing the handler before adding it means observing the same item twice still
                // leaves exactly one subscription.
                generic.PropertyChanged -= DataItemPropertyChanged;
                generic.PropertyChanged += DataItemPropertyChanged;
            }
        }

        /// <summary>
        /// Unsubscribes the propertychange event if it exists.
        /// </summary>
        /// <param name="item">Item that is being propertychanged.</param>
        private void UnobserveDataItem(object item)
        {
            if (item is INotifyPropertyChanged generic)
            {
                // Removing a handler that was never added does nothing, so this is harmless for
                // items that were never observed.
                generic.PropertyChanged -= DataItemPropertyChanged;
            }
        }

        /// <summary>
        /// Gets the value of the property path on the given object.
        /// </summary>
        /// <param name="path">Dot separated path of the properties.</param>
        /// <param name="source">Object the path starts from.</param>
        /// <returns>Value at the end of the path, or null when a part of the path is null.</returns>
        private static object GetPropertyValue(string path, object source)
        {
            // A path such as "Device.Name" is split into "Device" and "Name" and resolved one step
            // at a time.
            var parts = path.Split('.');
            // A null source throws here, because the path is read from the source's runtime type.
            var type = source.GetType();
            var value = source;
            for (var index = 0; index < parts.Length; index++)
            {
                var name = parts[index];
                // A property name that does not exist on the current type throws, while a property
                // whose value is null stops the walk and returns null.
                value = (type.GetProperty(name) ?? throw new ArgumentException("Properties path is not correct")).GetValue(value, null);
                if (value is null)
                    return null;

                // Each step uses the runtime type of the value, not the declared property type, so
                // properties defined only on a subtype can still be reached.
                type = value.GetType();
            }

            return value;
        }

        /// <summary>
        /// Manages uncheck all request.
        /// </summary>
        /// <param name="sender">Sender of the notification.</param>
        /// <param name="e">Arguments for the request.</param>
        private void SelectAll_Uncheck(object sender, SelectionChangedEventArgs e)
        {
            // SelectedItems can be null when selection is single, so both the list and the single
            // selection are cleared.
            _listBox.SelectedItems?.Clear();
            _listBox.SelectedItem = null;
            // The event is marked handled so the clear does not travel further up the tree as a
            // selection change.
            e.Handled = true;
        }
    }
}
