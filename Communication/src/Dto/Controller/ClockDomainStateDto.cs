/*
 * Record holding a clock domain's name, leader state and media-stream lock flag.
 */
namespace Communication.Dto.Controller;

public record ClockDomainStateDto(
    string Name,
    ClockDomainLeaderStateDto LeaderState,
    bool IsLockedToMediaStream);
