/*
 * Records which app versions have been launched. AddCurrentVersion returns a copy with the current
 * version added, or this when that version is null or already recorded.
 */
using System;
using System.Collections.Frozen;
using System.Collections.Generic;
using System.Linq;
using ViewModels.Utils;

namespace ViewModels.Settings;

public record VersionHistorySettings
{
    public IReadOnlySet<Version> LaunchedVersions { get; init; } = FrozenSet<Version>.Empty;

    public VersionHistorySettings AddCurrentVersion()
    {
        var current = AppVersionUtils.CurrentVersion;
        if (current == null || LaunchedVersions.Contains(current))
            return this;

        return this with { LaunchedVersions = LaunchedVersions.Append(current).ToFrozenSet() };
    }
}
