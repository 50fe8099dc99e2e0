/*
 * Record grouping a clock domain's index, reference entity ID, clock source list and selected
 * source index.
 */
using System.Collections.Generic;

namespace Communication.Dto.Controller;

public record ClockDomainDto(
    uint Index,
    ulong ReferenceEntityId,
    List<ClockSourceDto> ClockSources,
    uint SelectedClockSourceIndex
);
