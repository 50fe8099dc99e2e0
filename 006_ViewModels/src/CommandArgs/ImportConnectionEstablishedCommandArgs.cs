namespace ViewModels.CommandArgs;

/// <summary>
/// Raised when a map drag ends; the items are null when nothing was hit.
/// </summary>
public record ImportConnectionEstablishedCommandArgs(
    TorvimexMapInputActionType ActionType,
    object? SourceItem,
    object? TargetItem,
    bool IsValidConnection,
    TorvimexMapDraggingStrategy DraggingStrategy);
