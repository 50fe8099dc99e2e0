/*
 * Decides whether a teaching tip should show and records an accept, dismiss or remind-later
 * answer, each with an analytics behavior that defaults to Default. State hints can be set or
 * cleared, and an event reports changes in the tips to show.
 */
using System;
using ViewModels.Teaching;

namespace ViewModels.Services.Interfaces;

public interface ITeachingTipsService
{
    bool ShouldShow(TeachingTip tip);
    void Accept(TeachingTip tip, TeachingTipAnalyticsBehavior analyticsBehavior = TeachingTipAnalyticsBehavior.Default);
    void Dismiss(TeachingTip tip, TeachingTipAnalyticsBehavior analyticsBehavior = TeachingTipAnalyticsBehavior.Default);
    void RemindLater(TeachingTip tip, TeachingTipAnalyticsBehavior analyticsBehavior = TeachingTipAnalyticsBehavior.Default);
    void SetStateHint(object hint, bool set);

    event EventHandler<ShownTipsChangedEventArgs> TipsToShowChanged;
}
