/*
 * Event data mapping each changed teaching tip to a bool, with helpers testing whether one tip or
 * any of several tips is among the changed keys.
 */
using System.Collections.Generic;
using System.Linq;
using ViewModels.Teaching;

namespace ViewModels.Services.Interfaces;

public partial class ShownTipsChangedEventArgs : System.EventArgs
{
    private readonly IReadOnlyDictionary<TeachingTip, bool> _changes;
    public IReadOnlyDictionary<TeachingTip, bool> Changes => _changes;

    public bool ContainsTipFunc(IEnumerable<TeachingTip> tips) =>
        Changes.Keys.Intersect(tips).Any();

    public bool ContainsTip(TeachingTip tip) => Changes.Keys.Contains(tip);
}
