/*
 * Tracks the teaching tips the user has dismissed as an immutable set, and answers whether a tip,
 * or any tip in a group, is still active. Each With/Without method returns this when the set would
 * not change, and otherwise a new instance, so callers must keep the returned object.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using ViewModels.Teaching;

namespace ViewModels.Settings;

public sealed class TeachingTipsSettings
{
    private readonly IImmutableSet<TeachingTip> _dismissed = ImmutableHashSet<TeachingTip>.Empty;

    public IImmutableSet<TeachingTip> Dismissed
    {
        get => _dismissed;
        init => _dismissed = value;
    }

    public bool IsActive(TeachingTip tip)
        => !Dismissed.Contains(tip);

    public bool IsDismissed(TeachingTip tip)
        => Dismissed.Contains(tip);

    public bool IsAnyActive()
        => IsAnyActive(TeachingTips.AllTips);

    public bool IsAnyActive(IEnumerable<TeachingTip> tips)
        => tips.Any(IsActive);

    public TeachingTipsSettings WithoutUnknownTips()
    {
        // Drops dismissed entries that are not in TeachingTips.AllTips. Intersecting can only
        // remove entries, so a count difference is enough to detect a change.
        var dismissed = Dismissed.Intersect(TeachingTips.AllTips);
        var changed = Dismissed.Count != dismissed.Count;
        return changed ? new TeachingTipsSettings { Dismissed = dismissed } : this;
    }

    public TeachingTipsSettings WithDismissed(TeachingTip tip)
        => Dismissed.Contains(tip) ? this : new TeachingTipsSettings { Dismissed = Dismissed.Add(tip) };

    public TeachingTipsSettings WithoutDismissed(TeachingTip tip)
        => !Dismissed.Contains(tip) ? this : new TeachingTipsSettings { Dismissed = Dismissed.Remove(tip) };

    public TeachingTipsSettings WithDismissed(IEnumerable<TeachingTip> tips)
    {
        if (tips.Count() == 1)
            return WithDismissed(tips.Single());

        var dismissed = Dismissed.Union(tips);
        // If Union hands back the same set instance, nothing new was added, so the current object
        // is kept.
        return ReferenceEquals(dismissed, Dismissed) ? this : new TeachingTipsSettings { Dismissed = dismissed };
    }
}
