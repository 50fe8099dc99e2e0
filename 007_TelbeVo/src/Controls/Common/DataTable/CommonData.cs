using System;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using ViewModels;

namespace TelbeVo.Controls.Common.DataTable;

/// <summary>
/// Equality and hashing go through CoreItem, so two wrappers of the same item count as equal.
/// </summary>
public abstract class BaseItem : ObservableObject {
    public object CoreItem { get; }

    public override bool Equals(object? obj)
        => obj is BaseItem other && CoreItem.Equals(other.CoreItem);
    
    public override int GetHashCode()
        => HashCode.Combine(CoreItem);
}

public class ItemData : BaseItem
{
    
}

public class GroupItemData : BaseItem {
    protected new IExpandable CoreItem => (IExpandable)base.CoreItem;

    /// <summary>
    /// Null children count as zero; the collection is enumerated to count it.
    /// </summary>
    public int ChildrenCount
        => CoreItem.Children == null ? 0 : CoreItem.Children.Cast<object>().Count();
}

public class NestedItemData : BaseItem {
    private GroupItemData _groupItem;

    protected string Determinant => _groupItem.Determinant;
    
}
