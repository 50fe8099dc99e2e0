/*
 * Converts a clock domain state DTO into an immutable value holding the name, the leader role and
 * whether the domain is locked to a media stream.
 */
using Communication.Dto.Controller;

namespace Model.Controller
{
    public readonly record struct ClockDomainState(string Name, ClockDomainLeaderState LeaderState, bool IsLockedToMediaStream)
    {
        public static ClockDomainState BuildFromDto(ClockDomainStateDto clockDomainStateDto)
        {
            var name = clockDomainStateDto.Name;
            var state = clockDomainStateDto.LeaderState;
            // A DTO leader value outside the four known ones maps to Unknown instead of throwing.
            var clockDomainState = state switch
            {
                ClockDomainLeaderStateDto.CannotBeALeader => ClockDomainLeaderState.CannotBeALeader,
                ClockDomainLeaderStateDto.CanBeALeader => ClockDomainLeaderState.CanBeALeader,
                ClockDomainLeaderStateDto.IsOneOfALeader => ClockDomainLeaderState.IsOneOfALeader,
                ClockDomainLeaderStateDto.IsGlobalLeader => ClockDomainLeaderState.IsGlobalLeader,
                _ => ClockDomainLeaderState.Unknown
            };

            return new ClockDomainState(name, clockDomainState, clockDomainStateDto.IsLockedToMediaStream);
        }
    }
}
