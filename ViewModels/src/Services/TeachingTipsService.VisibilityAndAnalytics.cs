using Model.Analytics;
using ViewModels.Services.Interfaces;
using ViewModels.Teaching;

namespace ViewModels.Services;

public partial class TeachingTipsService
{
    /// <summary>
    /// A tip shows only where it teaches something: the offline tips in the mode they concern,
    /// the channel-based tips on that tab; no tip shows while a state hint (an open dialog, a drag)
    /// is set.
    /// </summary>
    private bool ResolveIsTipVisible(TeachingTip tip)
    {
        if (!_stateHints.IsEmpty)
            return false;

        return tip switch
        {
            TeachingTip.OfflineSwitchMode => _mainAppState.IsOnlineMode,
            TeachingTip.OfflineOpenDevicesTab or TeachingTip.OfflineAddDevices => _mainAppState.IsOfflineMode,
            TeachingTip.CbrMode => !CbrIsVisible,
            TeachingTip.CbrStreamsWelcome or TeachingTip.CbrStreamsTalkerChannel or TeachingTip.CbrStreamsStreamConnection
                or TeachingTip.CbrStreamsListenerChannel => CbrIsVisible,
            _ => true
        };
    }

    private void SendAnalytics(TeachingTip tip, TeachingTipActionAnalytics action, TeachingTipAnalyticsBehavior analyticsBehavior)
    {
        switch (analyticsBehavior)
        {
            case TeachingTipAnalyticsBehavior.Silent:
                return;
            case TeachingTipAnalyticsBehavior.AsFollowedAction:
                _analyticsService.ReportTeachingTipAction(tip.ToString(), TeachingTipActionAnalytics.Followed);
                return;
            default:
                _analyticsService.ReportTeachingTipAction(tip.ToString(), action);
                return;
        }
    }
}
