/*
 * Immutable positional record pairing an unsigned index with a string identifier, compared by
 * value.
 */
namespace Communication.Dto.Controller;

public record SelectedInterfaceChangedEventDto(uint Index, string InterfaceId);
