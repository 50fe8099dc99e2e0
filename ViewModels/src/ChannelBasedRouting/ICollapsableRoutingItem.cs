/*
 * A routing item that can expand to show a read-only list of child items.
 */
using System.Collections.Generic;

namespace ViewModels.ChannelBasedRouting;

public interface ICollapsableRoutingItem : IRoutingItem
{
   bool IsExpanded { get; set; }
   IReadOnlyList<IRoutingItem> ChildItems { get; }
}
