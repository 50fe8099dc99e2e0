/*
 * Wraps arbitrary row objects for a data table so that two wrappers are equal whenever the objects
 * they wrap are equal. Group wrappers expose the wrapped expandable's determinant text and child
 * count, and nested wrappers borrow their determinant from the group wrapper given to them.
 */
using System;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using ViewModels;

namespace TelbeVo.Controls.Common.DataTable;

public abstract class BaseItem : ObservableObject {
    public object CoreItem { get; }

    protected BaseItem(object coreItem) => CoreItem = coreItem;

    /// <summary>
    /// Only CoreItem is compared, not the wrapper's type, so an ItemData and a NestedItemData
    /// around the same object are equal; GetHashCode hashes that same object, which keeps hash
    /// lookups consistent with this.
    /// </summary>
    public override bool Equals(object? obj)
        => obj is BaseItem other && CoreItem.Equals(other.CoreItem);
    
    public override int GetHashCode()
        => HashCode.Combine(CoreItem);
}

public class ItemData : BaseItem
{
    public ItemData(object coreItem) : base(coreItem) { }
}

public class GroupItemData : BaseItem {
    public GroupItemData(IExpandable coreItem) : base(coreItem) { }

    /// <summary>
    /// Hides the base property with a typed view; the cast cannot fail because the only constructor
    /// accepts an IExpandable.
    /// </summary>
    protected new IExpandable CoreItem => (IExpandable)base.CoreItem;

    public string Determinant => CoreItem.Determinant?.ToString();

    /// <summary>
    /// Children is enumerated in full through Cast&lt;object&gt;() on every read, and a null
    /// Children counts as 0.
    /// </summary>
    public int ChildrenCount
        => CoreItem.Children == null ? 0 : CoreItem.Children.Cast<object>().Count();
}

public class NestedItemData : BaseItem {
    private GroupItemData _groupItem;

    public NestedItemData(object coreItem, GroupItemData groupItem) : base(coreItem) => _groupItem = groupItem;

    /// <summary>
    /// A nested row has no determinant of its own; it reports its group's value, which is null when
    /// the group's determinant is null.
    /// </summary>
    protected string Determinant => _groupItem.Determinant;
    
}
