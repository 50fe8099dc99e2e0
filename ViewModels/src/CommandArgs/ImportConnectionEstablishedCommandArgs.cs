/*
 * Record with value equality describing one attempted connection: action, two nullable items,
 * validity flag and dragging strategy.
 */
namespace ViewModels.CommandArgs;

public record ImportConnectionEstablishedCommandArgs(
    NavigliMapInputActionType ActionType,
    object? SourceItem,
    object? TargetItem,
    bool IsValidConnection,
    NavigliMapDraggingStrategy DraggingStrategy);
