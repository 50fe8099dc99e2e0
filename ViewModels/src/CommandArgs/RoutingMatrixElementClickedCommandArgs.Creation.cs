using Model.DynamicMappings;
using ViewModels.Routing;

namespace ViewModels.CommandArgs;

/// <summary>
/// A click in the routing matrix: either a request to expand a stream's group, or the channel
/// mappings to apply.
/// </summary>
public sealed partial class RoutingMatrixElementClickedCommandArgs
{
	private RoutingMatrixElementClickedCommandArgs(IStreamItem? stream, LogicalClusterGroup? group, ICollection<ChannelMapping>? selectedMappings)
	{
		this.stream = stream;
		this.group = group;
		this.selectedMappings = selectedMappings;
	}

	public IStreamItem? Stream => stream;

	public LogicalClusterGroup? Group => group;

	public ICollection<ChannelMapping>? SelectedMappings => selectedMappings;

	public static RoutingMatrixElementClickedCommandArgs CreateExpand(IStreamItem stream, LogicalClusterGroup group) => new(stream, group, null);

	public static RoutingMatrixElementClickedCommandArgs CreateRemap(ICollection<ChannelMapping> mappings) => new(null, null, mappings);
}
