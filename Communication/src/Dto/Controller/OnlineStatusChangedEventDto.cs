/*
 * Immutable positional record pairing an unsigned index with a boolean flag, compared by value.
 */
namespace Communication.Dto.Controller;

public record OnlineStatusChangedEventDto(uint Index, bool IsOnline);
