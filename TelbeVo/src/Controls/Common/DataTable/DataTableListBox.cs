/*
 * Lets the table's list reuse containers by data template. Unless UseDefaultVirtualization is set,
 * the matching template becomes an item's recycle key, and alternate templates are tried first,
 * against the wrapped CoreItem. Each container is built once from its template, and on reuse only
 * the DataContext of its content is swapped. When a container is cleared, its IsSelected value is
 * reset while a private SelectingItemsControl field, _ignoreContainerSelectionChanged, is set to
 * true; the field is set back to false afterwards.
 */
using System;
using System.Linq;
using System.Reflection;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Interactivity;

namespace TelbeVo.Controls.Common.DataTable;

public class DataTableListBox : ListBox
{
    /// <summary>
    /// Checked before DataTemplates, and matched against BaseItem.CoreItem rather than the item
    /// itself.
    /// </summary>
    private readonly DataTemplates _alternateTemplates = new();

    public DataTemplates AlternateTemplates => _alternateTemplates;

    /// <summary>
    /// When true, each override below falls straight through to the base ListBox behaviour.
    /// </summary>
    public bool UseDefaultVirtualization { get; set; }

    /// <summary>
    /// The scroll viewer that the table's header scrolls with.
    /// </summary>
    public new ScrollViewer? Scroll { get; set; }

    /// <summary>
    /// Styled with the ListBox style key, so ListBox themes apply to it.
    /// </summary>
    protected override Type StyleKeyOverride => typeof(ListBox);

    /// <summary>
    /// The matched template becomes the recycle key, so items that match the same template share
    /// one pool of containers.
    /// </summary>
    protected override bool NeedsContainerOverride(object? item, int index, out object? recycleKey)
    {
        if (!this.UseDefaultVirtualization)
        {
            if (item is BaseItem baseItem
                && AlternateTemplates.FirstOrDefault(x => x.Match(baseItem.CoreItem)) is { } alternateTemplate)
            {
                recycleKey = alternateTemplate;
                return true;
            }

            // Falls back to the list's own DataTemplates, matched against the raw item.
            if (this.DataTemplates.FirstOrDefault(template => template.Match(item)) is { } dataTemplate)
            {
                recycleKey = dataTemplate;
                return true;
            }
        }

        // Items matching no template take the base path.
        return base.NeedsContainerOverride(item, index, out recycleKey);
    }

    protected override Control CreateContainerForItemOverride(object? item, int index, object? recycleKey)
    {
        // The template is built once, with the item that first needs this container; later items
        // only change the DataContext in PrepareContainerForItemOverride.
        if (!this.UseDefaultVirtualization && recycleKey is IDataTemplate dataTemplate)
        {
            return new ListBoxItem
            {
                Content = dataTemplate.Build(item)
            };
        }

        return base.CreateContainerForItemOverride(item, index, recycleKey);
    }

    protected override void PrepareContainerForItemOverride(Control element, object? item, int index)
    {
        if (!this.UseDefaultVirtualization
            && element is ListBoxItem i
            && i.Content is Control c
            && item is BaseItem baseItem)
        {
            // Only the DataContext is swapped on reuse, pointing at CoreItem rather than the
            // wrapper, so the built content is never rebuilt. It is cleared first: a new item that
            // equals the old one (a device rebuilt after a configuration change) is otherwise not
            // taken, and the cells stay on the old object.
            c.DataContext = null;
            c.DataContext = baseItem.CoreItem;
            return;
        }

        // Covers containers that don't hold built Control content and items that aren't BaseItem.
        base.PrepareContainerForItemOverride(element, item, index);
    }

    protected override void ClearContainerForItemOverride(Control element)
    {
        if (this.UseDefaultVirtualization)
        {
            base.ClearContainerForItemOverride(element);
            return;
        }

        // The base ClearContainerForItemOverride isn't called here; only IsSelected is cleared.
        try
        {
            this.TrySetIgnoreContainersSelectionChangedViaReflection(true);
            element.ClearValue(IsSelectedProperty);
        }
        finally
        {
            // The finally block sets the field back to false even if ClearValue throws.
            this.TrySetIgnoreContainersSelectionChangedViaReflection(false);
        }
    }

    /// <summary>
    /// Returns false without setting anything when the field isn't found on SelectingItemsControl;
    /// both callers ignore the result, so clearing goes ahead either way.
    /// </summary>
    private bool TrySetIgnoreContainersSelectionChangedViaReflection(bool value)
    {
        if (typeof(SelectingItemsControl).GetField("_ignoreContainerSelectionChanged",
                BindingFlags.Instance | BindingFlags.NonPublic) is not { } field)
        {
            return false;
        }

        field.SetValue(this, value);
        return true;
    }
}
