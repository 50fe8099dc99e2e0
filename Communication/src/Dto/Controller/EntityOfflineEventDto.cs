/*
 * Immutable positional record holding one unsigned 64-bit identifier, with value-based equality.
 */
namespace Communication.Dto.Controller;

public record EntityOfflineEventDto(ulong Id);
