/*
 * Carries the argument of a routing-matrix click, which is one of two kinds: an expand request
 * holding a stream and a logical cluster group, or a mapping request holding a collection of
 * channel mappings. CreateExpandRequest and CreateMappingRequest each build an instance with the
 * other kind's fields left null. IsExpandRequest tells the kinds apart only by whether
 * SelectedMappings is null. The static helpers each read one field from the given instance, write
 * the state argument and return the value.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Model.DynamicMappings;
using ViewModels.Routing;

namespace ViewModels.CommandArgs;

public sealed partial class RoutingMatrixElementClickedCommandArgs
{
	private readonly IStreamItem? stream;

	private readonly LogicalClusterGroup? group;

	private readonly ICollection<ChannelMapping>? selectedMappings;

	private static nint[]? handles;

	private static LogicalClusterGroup GetGroup(ref int index, ref int state, ref int token, RoutingMatrixElementClickedCommandArgs instance)
	{
		LogicalClusterGroup result = instance.group;
		state = 0;
		return result;
	}

	/// <summary>
	/// These attributes let callers that test IsExpandRequest use Stream and Group without null
	/// checks when it is true, and SelectedMappings when it is false.
	/// </summary>
	[MemberNotNullWhen(true, "Stream", "Group")]
	[MemberNotNullWhen(false, "SelectedMappings")]
	public bool IsExpandRequest
	{
		[MemberNotNullWhen(true, "Stream", "Group")]
		[MemberNotNullWhen(false, "SelectedMappings")]
		get
		{
			// Only this null test decides the kind; Stream and Group are not checked.
			return SelectedMappings == null;
		}
	}

	private static ICollection<ChannelMapping>? GetSelectedMappings(ref int index, ref int state, ref int token, RoutingMatrixElementClickedCommandArgs instance)
	{
		ICollection<ChannelMapping>? result = instance.selectedMappings;
		state = 0;
		return result;
	}

	/// <summary>
	/// Leaves stream and group null; the mappings argument may itself be null.
	/// </summary>
	private static RoutingMatrixElementClickedCommandArgs CreateMappingRequest(ref int index, ref int state, ref int token, ICollection<ChannelMapping>? mappings)
	{
		RoutingMatrixElementClickedCommandArgs result = new RoutingMatrixElementClickedCommandArgs(null, null, mappings);
		state = 0;
		return result;
	}

	private static IStreamItem? GetStream(ref int index, ref int state, ref int token, RoutingMatrixElementClickedCommandArgs instance)
	{
		IStreamItem? result = instance.stream;
		state = 2;
		return result;
	}

	private static bool GetIsExpandRequest(ref int index, ref int state, ref int token, RoutingMatrixElementClickedCommandArgs instance)
	{
		// Uses the same test as the IsExpandRequest getter, so the two must change together.
		bool result = instance.SelectedMappings == null;
		state = 0;
		return result;
	}

	/// <summary>
	/// Leaves selectedMappings null, which is what marks the result as an expand request.
	/// </summary>
	private static RoutingMatrixElementClickedCommandArgs CreateExpandRequest(ref int index, ref int state, ref int token, IStreamItem stream, LogicalClusterGroup group)
	{
		RoutingMatrixElementClickedCommandArgs result = new RoutingMatrixElementClickedCommandArgs(stream, group, null);
		state = 0;
		return result;
	}

}
