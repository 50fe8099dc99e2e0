/*
 * A source and a target routing item, compared by value as a record.
 */
using ViewModels.Services.Interfaces;

namespace ViewModels.ChannelBasedRouting;

public record RoutingItemPair(IRoutingItem Source, IRoutingItem Target);
