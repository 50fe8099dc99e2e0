/*
 * A list box that keeps its own pool of entry controls, one per element of its ItemsSource, with
 * the element as the entry's DataContext and surplus entries hidden. Replacing the source or a
 * change notification from it remaps the entries by position and restores the selection by
 * DataContext. A press on an entry goes through UpdateSelectionFromEvent, which applies range,
 * toggle and right-button rules and only combines entries whose DataContexts share one runtime
 * type. The selected DataContexts are then published through SelectedContextItems, and setting
 * that property from outside reselects the matching entries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Selection;
using Avalonia.Input;
using Avalonia.Interactivity;

namespace TelbeVo.Controls.ChannelBasedRouting;

public class ChannelBasedRoutingListBox : ListBox
{
    /// <summary>
    /// Hides the base ItemsSource, so the base property stays unset and entries can be added to
    /// Items directly.
    /// </summary>
    public new static readonly StyledProperty<IEnumerable?> ItemsSourceProperty =
        AvaloniaProperty.Register<ChannelBasedRoutingListBox, IEnumerable?>(nameof(ItemsSource));

    public static readonly StyledProperty<IEnumerable?> SelectedContextItemsProperty =
        AvaloniaProperty.Register<ChannelBasedRoutingListBox, IEnumerable?>(nameof(SelectedContextItems));

    /// <summary>
    /// Entries are added here and to Items in the same order and are never removed, so a position
    /// in this list is also the selection index.
    /// </summary>
    private readonly List<Control> _createdControls = new();

    public new IEnumerable? ItemsSource
    {
        get => GetValue(ItemsSourceProperty);
        set => SetValue(ItemsSourceProperty, value);
    }

    public IEnumerable? SelectedContextItems
    {
        get => GetValue(SelectedContextItemsProperty);
        set => SetValue(SelectedContextItemsProperty, value);
    }

    /// <summary>
    /// Reuses the stock ListBox theme.
    /// </summary>
    protected override Type StyleKeyOverride => typeof(ListBox);

    protected override Control CreateContainerForItemOverride(object? item, int index, object? recycleKey)
        => new ChannelBasedRoutingListBoxItem();

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
    {
        base.OnPropertyChanged(change);

        // The old collection is unsubscribed and the new one subscribed.
        if (change.Property == ItemsSourceProperty)
        {
            if (change.NewValue is INotifyCollectionChanged newCollection)
            {
                newCollection.CollectionChanged += ItemsSourceExCollectionChanged;
            }

            if (change.OldValue is INotifyCollectionChanged oldCollection)
            {
                // The handler is detached from the replaced collection so only the current one
                // drives the entries.
                oldCollection.CollectionChanged -= ItemsSourceExCollectionChanged;
            }

            // A synthetic Reset refreshes the entries even when the new source is not observable
            // or is null. A null source counts as zero elements, so every entry is hidden.
            ItemsSourceExCollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        if (change.Property == SelectedContextItemsProperty)
        {
            // A null value clears the selection.
            SetSelectionForDataContexts(SelectedContextItems?.Cast<object>().ToList() ?? new List<object>());
        }
    }

    /// <summary>
    /// Returns true only when it changed the selection and marked the event handled. It returns
    /// false for an already handled event, a container not in this list, or an event that does not
    /// qualify.
    /// </summary>
    public bool UpdateSelectionFromEvent(Control container, RoutedEventArgs eventArgs)
    {
        if (eventArgs.Handled)
        {
            return false;
        }

        var containerIndex = IndexFromContainer(container);
        if (containerIndex == -1)
        {
            return false;
        }

        var shouldUpdate = eventArgs switch
        {
            PointerEventArgs pointerEvent => ShouldTriggerSelection(container, pointerEvent),
            GotFocusEventArgs => true,
            _ => false
        };

        if (!shouldUpdate)
        {
            return false;
        }

        // With the right button, an entry that is already selected keeps the whole selection, so a
        // right-press acts on the current multi-selection.
        var pointerArgs = eventArgs as PointerEventArgs;
        CustomUpdateSelection(
            containerIndex,
            true,
            ItemSelectionEventTriggers.HasRangeSelectionModifier(container, eventArgs),
            ItemSelectionEventTriggers.HasToggleSelectionModifier(container, eventArgs),
            pointerArgs is not null && pointerArgs.Properties.IsRightButtonPressed,
            eventArgs is GotFocusEventArgs);
        eventArgs.Handled = true;
        return true;
    }

    protected bool ShouldTriggerSelection(Visual selectable, PointerEventArgs eventArgs)
    {
        // Presses of other buttons, and moves or releases, never select.
        if (eventArgs.GetCurrentPoint(selectable).Properties.PointerUpdateKind is not (PointerUpdateKind.LeftButtonPressed or PointerUpdateKind.RightButtonPressed))
        {
            return false;
        }

        var hasRangeModifier = ItemSelectionEventTriggers.HasRangeSelectionModifier(selectable, eventArgs);
        var hasToggleModifier = ItemSelectionEventTriggers.HasToggleSelectionModifier(selectable, eventArgs);

        // SelectedItem is an entry control, since Items holds the entries. For example, with an
        // entry holding type A selected, a Ctrl-press on an entry holding type B returns false and
        // leaves the selection unchanged.
        if (SelectedItem != null && (hasRangeModifier | hasToggleModifier))
        {
            // Only items of the same kind may be combined in one selection.
            return ((ChannelBasedRoutingListBoxItem)SelectedItem).DataContext!.GetType() ==
                   ((ChannelBasedRoutingListBoxItem)selectable).DataContext!.GetType();
        }

        return true;
    }

    public void ScrollItemToTop(object item)
    {
        // Matches the realized entry whose DataContext is the given object. An entry that is not
        // realized leaves the scroll position unchanged.
        var container = GetRealizedContainers().SingleOrDefault(control => control.DataContext == item);
        if (container == null)
        {
            return;
        }

        var scroll = Scroll;
        if (scroll == null)
        {
            return;
        }

        // Scrolls only when the content is taller than the viewport, placing the entry's top at
        // the top edge.
        if (scroll.Extent.Height - scroll.Viewport.Height > 0d)
        {
            scroll.Offset = new Vector(0d, container.Bounds.Top);
        }
    }

    private void ItemsSourceExCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        // Selected DataContexts are captured before remapping, because an entry may hold a
        // different element afterwards. For example, if entry 2 holds X and an element is inserted
        // before X, X moves to entry 3, and entry 3 ends up selected.
        var selectedDataContexts = (SelectedItems?.OfType<ChannelBasedRoutingListBoxItem>().Select(item => item.DataContext)
                                    ?? Array.Empty<object>())
            .ToList();
        AddItemsIfRequired();
        UpdateItemsState();
        SetSelectionForDataContexts(selectedDataContexts!);
    }

    private void AddItemsIfRequired()
    {
        // Grows the pool to the source count. New entries stay hidden until UpdateItemsState fills
        // them.
        var requiredCount = ItemsSource?.Cast<object>().Count() ?? 0;
        while (_createdControls.Count < requiredCount)
        {
            var item = new ChannelBasedRoutingListBoxItem
            {
                IsVisible = false,
                DataContext = null
            };
            _createdControls.Add(item);
            Items.Add(item);
        }
    }

    private void UpdateItemsState()
    {
        var dataContexts = ItemsSource?.Cast<object>().ToList() ?? new List<object>();
        // Entry i receives element i. Entries beyond the source count are hidden and lose their
        // DataContext.
        for (var index = 0; index < _createdControls.Count; index++)
        {
            var control = _createdControls[index];
            if (dataContexts.Count > index)
            {
                control.DataContext = dataContexts[index];
                control.IsVisible = true;
            }
            else
            {
                control.IsVisible = false;
                control.DataContext = null;
            }
        }
    }

    private void SetSelectionForDataContexts(List<object> dataContextsToSelect)
    {
        // Matching uses Contains, so every entry holding an equal element is selected.
        var indicesToSelect = _createdControls
            .Select((control, index) => (control, index))
            .Where(pair => dataContextsToSelect.Contains(pair.control.DataContext))
            .Select(pair => pair.index)
            .ToList();

        // Batching raises one selection change for the clear and all the selects together.
        using (Selection.BatchUpdate())
        {
            Selection.Clear();
            foreach (var index in indicesToSelect)
            {
                Selection.Select(index);
            }
        }
    }

    private void CustomUpdateSelection(int index, bool select = true, bool rangeModifier = false,
        bool toggleModifier = false, bool rightButton = false, bool fromFocus = false)
    {
        // Out-of-range indices are ignored.
        if (index < 0 || index >= ItemCount)
        {
            return;
        }

        var mode = SelectionMode;
        var multi = mode.HasFlag(SelectionMode.Multiple);
        // Toggling comes from the modifier or from the Toggle selection mode. A range needs both
        // the Multiple mode and Shift.
        var toggle = toggleModifier || mode.HasFlag(SelectionMode.Toggle);
        var range = multi & rangeModifier;

        if (!select)
        {
            Selection.Deselect(index);
        }
        else if (rightButton)
        {
            if (!Selection.IsSelected(index))
            {
                SelectedIndex = index;
            }
        }
        else if (range)
        {
            using (Selection.BatchUpdate())
            {
                // Shift alone replaces the selection. Shift together with the command modifier
                // adds the range to it.
                if (!toggleModifier)
                {
                    Selection.Clear();
                }

                if (_createdControls.ElementAtOrDefault(index) is ChannelBasedRoutingListBoxItem clickedItem)
                {
                    var anchorIndex = Selection.AnchorIndex;
                    // The anchor is clamped. For example, anchor 1 and a press on 4 select entries
                    // 1 to 4 of the clicked type. With no anchor (-1), the range becomes 0 to 4.
                    var start = Math.Max(0, Math.Min(anchorIndex, index));
                    var end = Math.Min(_createdControls.Count - 1, Math.Max(anchorIndex, index));

                    for (var i = start; i <= end; i++)
                    {
                        // Range selection only picks items of the same kind as the clicked one.
                        var itemType = (_createdControls[i] as ChannelBasedRoutingListBoxItem)?.DataContext?.GetType();
                        if (itemType != null && itemType == clickedItem.DataContext?.GetType())
                        {
                            Selection.Select(i);
                        }
                    }

                    // Select moves the anchor, so it is put back for the next Shift range.
                    Selection.AnchorIndex = anchorIndex;
                }
            }
        }
        else if (!fromFocus && toggle)
        {
            if (multi)
            {
                if (Selection.IsSelected(index))
                {
                    Selection.Deselect(index);
                }
                else
                {
                    Selection.Select(index);
                }
            }
            else
            {
                // In single mode, toggling the selected entry clears the selection.
                SelectedIndex = SelectedIndex == index ? -1 : index;
            }
        }
        else if (!toggle)
        {
            // A plain press replaces the selection with this entry.
            using (Selection.BatchUpdate())
            {
                Selection.Clear();
                Selection.Select(index);
            }
        }

        // Publishing re-enters OnPropertyChanged, which clears and reselects through
        // SetSelectionForDataContexts and so resets the anchor. The anchor is saved and restored
        // around the publish.
        var anchorBeforePublish = Selection.AnchorIndex;
        SelectedContextItems = SelectedItems?.Cast<object>()
            .Select(item => (item as Control)?.DataContext)
            .Where(dataContext => dataContext != null)
            .ToList();
        Selection.AnchorIndex = anchorBeforePublish;
    }
}

/// <summary>
/// The entry control that <see cref="ChannelBasedRoutingListBox"/> creates for each item: it shows
/// its DataContext, so the view's data templates pick the item view by type.
/// </summary>
public class ChannelBasedRoutingListBoxItem : ListBoxItem
{
    protected override Type StyleKeyOverride => typeof(ListBoxItem);

    public ChannelBasedRoutingListBoxItem()
    {
        // An empty binding binds Content to the DataContext.
        this[!ContentProperty] = new Avalonia.Data.Binding();
    }

    /// <summary>
    /// The list applies its own selection rules to a press on an entry.
    /// </summary>
    protected override void OnPointerPressed(PointerPressedEventArgs e)
    {
        // Inside the custom list, the base handler is skipped, so stock ListBox selection does not
        // run on the press.
        if (ItemsControl.ItemsControlFromItemContaner(this) is ChannelBasedRoutingListBox owner)
            owner.UpdateSelectionFromEvent(this, e);
        else
            base.OnPointerPressed(e);
    }
}

/// <summary>
/// The selection modifiers of a pointer or key event: Shift selects a range, the platform's
/// command modifier (Ctrl, Cmd on macOS) toggles an entry.
/// </summary>
internal static class ItemSelectionEventTriggers
{
    public static bool HasRangeSelectionModifier(Visual source, RoutedEventArgs eventArgs)
        => Modifiers(eventArgs).HasFlag(KeyModifiers.Shift);

    public static bool HasToggleSelectionModifier(Visual source, RoutedEventArgs eventArgs)
    {
        // Falls back to Control when there is no top level or no platform settings.
        var toggle = TopLevel.GetTopLevel(source)?.PlatformSettings?.HotkeyConfiguration.CommandModifiers ?? KeyModifiers.Control;
        return Modifiers(eventArgs).HasFlag(toggle);
    }

    /// <summary>
    /// Events that are neither pointer nor key events carry no modifiers.
    /// </summary>
    private static KeyModifiers Modifiers(RoutedEventArgs eventArgs) => eventArgs switch
    {
        PointerEventArgs pointerEvent => pointerEvent.KeyModifiers,
        KeyEventArgs keyEvent => keyEvent.KeyModifiers,
        _ => KeyModifiers.None
    };
}
