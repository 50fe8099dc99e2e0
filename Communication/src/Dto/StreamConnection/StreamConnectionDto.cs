/*
 * Record linking a talker stream to a listener stream, with its connection type.
 */
namespace Communication.Dto.StreamConnection;

public record StreamConnectionDto(
    ulong listenerEntityId,
    ushort listenerStreamIndex,
    ulong talkerEntityId,
    ushort talkerStreamIndex,
    StreamConnectionTypeDto connectionType);
