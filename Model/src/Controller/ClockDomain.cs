/*
 * Builds an immutable model of a clock domain from its transfer object: its index, optional master
 * domain, whether it can act as a clock source, and its clock sources with the selected one
 * marked. BuildFromDto converts DTO data, and BuildEmpty gives a domain with no master and no
 * sources. Equality compares all four values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Communication.Dto.Controller;

namespace Model.Controller
{
    public class ClockDomain : IClockDomain
    {
        private readonly uint _index;
        private readonly EntityId? _masterClockDomain;
        private readonly bool _canBeAClockSource;
        private readonly IEnumerable<ClockSource> _clockSources;

        public IEnumerable<ClockSource> ClockSources => _clockSources;

        public uint Index => _index;

        public EntityId? MasterClockDomain => _masterClockDomain;

        public bool CanBeAClockSource => _canBeAClockSource;

        public static ClockDomain BuildFromDto(ClockDomainDto dto)
        {
            // A reference entity id of 0 means the domain has no master, so it is stored as null
            // rather than as an EntityId of 0.
            EntityId? masterClockDomain = dto.ReferenceEntityId == 0 ? null : new EntityId(dto.ReferenceEntityId);
            // The domain can act as a clock source only if at least one of its sources is its own
            // internal clock.
            var canBeAClockSource = dto.ClockSources.Exists(clockSourceDto => clockSourceDto.Type == ClockSourceTypeDto.Internal);
            // Select is deferred, so the ClockSource objects are rebuilt from the DTO's list each
            // time ClockSources is enumerated, including in Equals. A source is marked selected
            // when its index matches SelectedClockSourceIndex, so at most the sources sharing that
            // index are flagged.
            var clockSources = dto.ClockSources.Select(clockSourceDto => ClockSource.BuildFromDto(clockSourceDto,
                clockSourceDto.Index == dto.SelectedClockSourceIndex));
            return new ClockDomain(dto.Index, masterClockDomain, canBeAClockSource, clockSources);
        }

        public static ClockDomain BuildEmpty(uint index)
        {
            return new ClockDomain(index, null, false, Array.Empty<ClockSource>());
        }

        private ClockDomain(uint index, EntityId? masterClockDomainEntityId, bool canBeAClockSource, IEnumerable<ClockSource> clockSources)
        {
            _index = index;
            _masterClockDomain = masterClockDomainEntityId;
            _canBeAClockSource = canBeAClockSource;
            _clockSources = clockSources;
        }

        /// <summary>
        /// Any IClockDomain implementation can compare equal, not only ClockDomain; source
        /// sequences must match element by element in the same order.
        /// </summary>
        public override bool Equals(object? obj)
        {
            var other = obj as IClockDomain;
            if (other is null)
            {
                return false;
            }

            return Index == other.Index && MasterClockDomain == other.MasterClockDomain
                                        && CanBeAClockSource == other.CanBeAClockSource && ClockSources.SequenceEqual(other.ClockSources);
        }

        public override int GetHashCode()
        {
            // The source sequence is left out, so equal domains always give equal hash codes.
            return HashCode.Combine(Index, MasterClockDomain, CanBeAClockSource);
        }
    }
}
