/*
 * Holds the outcome of a channel routing operation: the candidate source/target pairs, the pairs
 * and items that passed, the reason it was discarded, the connection type it affects, and whether
 * each side is collapsable. Every value is stored in a readonly field through an init accessor, so
 * an instance cannot change after its object initializer runs. AsExecuted is the way to mark it
 * executed: it builds a new instance instead of modifying this one.
 */
using System.Collections.Generic;
using ViewModels.Services.Interfaces;

namespace ViewModels.ChannelBasedRouting;

public class ChannelOperationResult
{
    /// <summary>
    /// Null when not set; AllPairs holds every candidate and ValidPairs the ones that passed.
    /// </summary>
    private readonly IReadOnlyList<RoutingItemPair>? _allPairs;
    private readonly IReadOnlyList<RoutingItemPair>? _validPairs;

    private readonly IReadOnlyList<IRoutingItem>? _validItems;

    private readonly OperationDiscardReason _discardReason;
    private readonly ChannelBasedRoutingConnectionType _affectedConnectionType;
    private readonly bool _wasExecuted;
    private readonly bool _isSourceCollapsable;
    private readonly bool _isTargetCollapsable;

    public IReadOnlyList<IRoutingItem>? ValidItems
    {
        get => _validItems;
        init => _validItems = value;
    }

    public bool WasExecuted
    {
        get => _wasExecuted;
        init => _wasExecuted = value;
    }

    public OperationDiscardReason DiscardReason
    {
        get => _discardReason;
        init => _discardReason = value;
    }

    public ChannelBasedRoutingConnectionType AffectedConnectionType
    {
        get => _affectedConnectionType;
        init => _affectedConnectionType = value;
    }

    public IReadOnlyList<RoutingItemPair>? AllPairs
    {
        get => _allPairs;
        init => _allPairs = value;
    }

    public IReadOnlyList<RoutingItemPair>? ValidPairs
    {
        get => _validPairs;
        init => _validPairs = value;
    }

    public bool IsSourceCollapsable
    {
        get => _isSourceCollapsable;
        init => _isSourceCollapsable = value;
    }

    public bool IsTargetCollapsable
    {
        get => _isTargetCollapsable;
        init => _isTargetCollapsable = value;
    }

    /// <summary>
    /// Copies every other property unchanged and sets WasExecuted to true. The lists are passed by
    /// reference, so the copy and the original share them.
    /// </summary>
    public ChannelOperationResult AsExecuted()
    {
        return new ChannelOperationResult
        {
            WasExecuted = true,
            DiscardReason = DiscardReason,
            AffectedConnectionType = AffectedConnectionType,
            AllPairs = AllPairs,
            ValidPairs = ValidPairs,
            ValidItems = ValidItems,
            IsSourceCollapsable = IsSourceCollapsable,
            IsTargetCollapsable = IsTargetCollapsable
        };
    }
}
