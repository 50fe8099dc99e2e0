/*
 * Immutable value of domain name, leader state and media-stream lock flag.
 */
using System;

namespace ControllerServiceModel.Datastore.Model
{
    public readonly record struct ClockDomainState(string Name, ClockDomainLeaderState LeaderState, bool IsLockedToMediaStream) : IEquatable<ClockDomainState>;
}
