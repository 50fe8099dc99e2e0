/*
 * Record pairing an IsSupported flag with a nullable Id and Name, which may be absent.
 */
namespace Communication.Dto.Controller;

public record DeviceSystemIdDto(
    bool IsSupported,
    ulong? Id,
    string? Name
);
