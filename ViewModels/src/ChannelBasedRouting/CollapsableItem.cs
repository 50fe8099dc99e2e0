using CommunityToolkit.Mvvm.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using ViewModels.Utils;

namespace ViewModels.ChannelBasedRouting;

/// <summary>
/// Base class for all items that can be collapsed in the routing view.
/// </summary>
public abstract partial class CollapsableItem : ObservableObject, ICollapsableRoutingItem
{
    private readonly IList<IRoutingItem> _sourceCollection;
    protected IReadOnlyList<IRoutingItem> _childItems;
    protected List<IRoutingItem> _filteredChildItems;
    [ObservableProperty]
    private bool _isDragOver;

    [ObservableProperty]
    private bool _isDropInvalid;

    [ObservableProperty]
    private bool _isExpanded;

    [ObservableProperty]
    private bool _isConnectedToHovered;

    /// <summary>
    /// The item expands into the list that shows it; a subclass fills its child items.
    /// </summary>
    protected CollapsableItem(IList<IRoutingItem> sourceCollection)
    {
        _sourceCollection = sourceCollection;
        _childItems = [];
        _filteredChildItems = [];
    }

    public void Toggle()
    {
        if (IsExpanded)
        {
            Collapse();
        }
        else
        {
            Expand();
        }
    }

    public void Expand()
    {
        ExpandInternal();
    }

    protected virtual void ExpandInternal()
    {
        if (IsExpanded)
        {
            return;
        }

        // Returns -1 when this item is not in the shared list; expanding then does nothing and
        // IsExpanded stays false.
        var selfIndex = GetSelfIndex();
        if (selfIndex < 0)
        {
            return;
        }

        // The shared list is only changed when it is a NavigliObservableCollection; for any other
        // list type this step is skipped, yet IsExpanded still becomes true.
        if (_sourceCollection is NavigliObservableCollection<IRoutingItem> list)
        {
            // When this item is last, children are appended instead of inserted at Count, which is
            // one past the last index.
            if (selfIndex == list.Count - 1)
            {
                list.AddRange(_childItems);
            }
            else
            {
                list.InsertRange(selfIndex + 1, _childItems);
            }
        }

        IsExpanded = true;
    }

    public void Collapse()
    {
        CollapseInternal();
    }

    protected virtual void CollapseInternal()
    {
        if (!IsExpanded)
        {
            return;
        }

        if (_sourceCollection is NavigliObservableCollection<IRoutingItem> list)
        {
            // Removes the same child list that was inserted, so children must not change between
            // expanding and collapsing.
            list.RemoveRange(_childItems);
        }

        IsExpanded = false;
    }

    public virtual void Filter(string newFilter, bool hideNonMatches)
    {
        // With hideNonMatches false every child is kept, whatever the filter text.
        _filteredChildItems = hideNonMatches
            ? _childItems.Where(r => ChannelRoutingViewModel.FilterPredicate(r, newFilter)).ToList()
            : _childItems.ToList();
    }

    public IReadOnlyList<IRoutingItem> ChildItems => _childItems;

    public IReadOnlyList<IRoutingItem> FilteredChildItems => _filteredChildItems.AsReadOnly();

    protected int GetSelfIndex()
    {
        return _sourceCollection.IndexOf(this);
    }
}
