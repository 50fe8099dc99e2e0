/*
 * Identifies a connection by its four endpoint fields alone, and records compare by value.
 */
namespace Communication.Dto.StreamConnection;

public record StreamConnectionIdDto(
    ulong listenerEntityId,
    ushort listenerStreamIndex,
    ulong talkerEntityId,
    ushort talkerStreamIndex);
