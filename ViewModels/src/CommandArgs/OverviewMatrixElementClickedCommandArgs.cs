/*
 * Record wrapping connections keyed by stream connection id, where any state may be null.
 */
using Model.StreamConnections;
using ViewModels.CommonObservables;

namespace ViewModels.CommandArgs;

public record OverviewMatrixElementClickedCommandArgs(Dictionary<StreamConnectionId, RedundantConnectionState?> Connections);
