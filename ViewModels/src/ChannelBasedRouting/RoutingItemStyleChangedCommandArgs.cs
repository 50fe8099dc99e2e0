/*
 * Read-only command arguments holding a routing item, a hex string and a flag for processing
 * children, which defaults to true.
 */
namespace ViewModels.ChannelBasedRouting;

public class RoutingItemStyleChangedCommandArgs(IRoutingItem item, string hex, bool processChildren = true)
{
    public IRoutingItem Item { get; } = item;

    public string Hex { get; } = hex;

    public bool ProcessChildren { get; } = processChildren;
}
