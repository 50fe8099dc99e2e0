/*
 * Decides which teaching tips are shown, using two TeachingTipsSettings: the persisted one held by
 * the settings service for permanent dismissals, and a Session copy that also holds remind-later
 * dismissals. User actions such as Dismiss, RemindLater, Accept and Restore update these settings
 * and call Invalidate, which queues ExecuteInvalidate on the command queue. That run recomputes
 * every TeachingTipData state, allowing at most one Visible tip per area. It then raises
 * TipsToShowChanged on the UI thread for tips whose visibility flipped. Changes to view mode,
 * online mode and tab also trigger Invalidate, but only while the Session still has an active tip.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Model.Analytics;
using Model.Utils;
using ViewModels.ChannelBasedRouting;
using ViewModels.Devices;
using ViewModels.Navigation;
using ViewModels.Settings;
using ViewModels.Teaching;
using ViewModels.Services.Interfaces;

namespace ViewModels.Services
{
    public partial class TeachingTipsService : ITeachingTipsService
    {
        /// <summary>
        /// Holds the current state of one tip and the area it competes in for visibility.
        /// InvalidateTipDataState writes these objects, and callers observe the same instances
        /// through TipDatas.
        /// </summary>
        public sealed class TeachingTipData : INotifyPropertyChanged
        {
            private TeachingTipState _state;

            public TeachingTip Tip { get; }
            public string Area { get; }

            public bool IsVisible => _state == TeachingTipState.Visible;

            public event PropertyChangedEventHandler? PropertyChanged;

            public TeachingTipData(TeachingTip tip, string area)
            {
                this.Tip = tip;
                this.Area = area;
            }

            /// <summary>
            /// The setter raises PropertyChanged only when the value actually differs, and only for
            /// State. Observers of IsVisible must therefore derive it from State changes.
            /// </summary>
            public TeachingTipState State
            {
                get => _state;
                set
                {
                    if (_state != value)
                    {
                        _state = value;
                        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(State)));
                    }
                }
            }

            /// <summary>Returns whether <see cref="IsVisible"/> changed.</summary>
            public bool UpdateStateAndCheckVisibilityChanged(TeachingTipState updateTo)
            {
                // For example, Active to Visible returns true, while Dismissed to RemindLater
                // returns false because neither state is Visible.
                bool prevIsVisible = this.IsVisible;
                this.State = updateTo;
                return this.IsVisible != prevIsVisible;
            }
        }

        /// <summary>
        /// Area strings are used only as grouping keys in InvalidateTipDataState; tips sharing a
        /// string compete for a single visible slot.
        /// </summary>
        private static readonly string _areaMain = "Main";
        private static readonly string _areaListenersListBottom = "Listeners list (bottom)";

        private bool _isListening = false;

        /// <summary>
        /// Rebuilt from Persisted on construction, so remind-later dismissals last only for the
        /// lifetime of this service instance.
        /// </summary>
        private TeachingTipsSettings Session { get; set; }

        private TeachingTipsSettings Persisted
        {
            get => _settingsService.TeachingTipsSettings;
            set => _settingsService.TeachingTipsSettings = value;
        }

        /// <summary>
        /// Keyed by tip in sorted order, so within an area, tips that sort earlier are considered
        /// first for visibility.
        /// </summary>
        private readonly SortedDictionary<TeachingTip, TeachingTipData> _tipDatas;

        public event EventHandler<ShownTipsChangedEventArgs>? TipsToShowChanged;

        private readonly IAppSettingsService _settingsService;
        private readonly IAppViewModeService _appViewModeService;
        private readonly INavigationService _navigationService;
        private readonly IMainAppStateService _mainAppState;
        private readonly IAnalyticsService _analyticsService;
        private readonly ICommandQueue _commandQueue;
        private readonly IDispatcherService _dispatcherService;
        /// <summary>
        /// Uses reference equality, so two distinct hint sources that compare equal by value are
        /// still tracked separately.
        /// </summary>
        private readonly ConcurrentDictionary<object, bool> _stateHints;

        public TeachingTipsService(
            IAppSettingsService settingsService,
            IAppViewModeService appViewModeService,
            INavigationService navigationService,
            IMainAppStateService mainAppState,
            IAnalyticsService analyticsService,
            ICommandQueue commandQueue,
            IDispatcherService dispatcherService)
        {
            // Must be assigned before Session, because Persisted reads it through
            // _settingsService.
            _settingsService = settingsService;
            Session = LimitOptionalTips(Persisted);
            _appViewModeService = appViewModeService;

            _navigationService = navigationService;
            _mainAppState = mainAppState;
            _analyticsService = analyticsService;
            _commandQueue = commandQueue;
            _dispatcherService = dispatcherService;

            _tipDatas = new();
            foreach (var tip in TeachingTips.AllTips)
            {
                _tipDatas[tip] = new TeachingTipData(tip, _areaMain);
            }
            // Overwrites any entry created by the loop so that this tip competes only in the
            // listeners-list area, not in the main one.
            _tipDatas[TeachingTip.RoutingListenersSelectionGroups] = new TeachingTipData(TeachingTip.RoutingListenersSelectionGroups, _areaListenersListBottom);
            // The other optional tip belongs to no lesson and shows in the main area.
            _tipDatas[TeachingTip.DiagonalConnections] = new TeachingTipData(TeachingTip.DiagonalConnections, _areaMain);

            _stateHints = new(ReferenceEqualityComparer.Instance);

            SetupListeners();
        }

        public bool IsListening => _isListening;

        /// <summary>
        /// Returns a new collection on each call, but it holds the same TeachingTipData instances,
        /// whose State keeps updating.
        /// </summary>
        public IEnumerable<TeachingTipData> TipDatas => [.. _tipDatas.Values];

        private void SetupListeners()
        {
            // The _isListening flag makes setup and removal idempotent, so ExecuteInvalidate can
            // call them on every run without attaching handlers twice.
            if (_isListening)
                return;

            _isListening = true;

            _appViewModeService.AppViewModeChanged += InvalidateHandler;
            _mainAppState.OnlineModeChange += InvalidateHandler;
            _navigationService.TabChanged += InvalidateHandler;
        }

        private void RemoveListeners()
        {
            if (!_isListening)
                return;

            _isListening = false;

            _appViewModeService.AppViewModeChanged -= InvalidateHandler;
            _mainAppState.OnlineModeChange -= InvalidateHandler;
            _navigationService.TabChanged -= InvalidateHandler;
        }

        /// <summary>
        /// Generic so that one method can subscribe to all three events regardless of their
        /// EventArgs type.
        /// </summary>
        private void InvalidateHandler<T>(object? sender, T e) where T : EventArgs => Invalidate();

        public void Refresh() => Invalidate();

        public void SetStateHint(object hintSource, bool isActive)
        {
            // Invalidate runs only when the hint set actually changes, so repeated activation or
            // deactivation of the same source is ignored.
            if (isActive)
            {
                if (_stateHints.TryAdd(hintSource, true))
                    Invalidate();
            }
            else
            {
                if (_stateHints.TryRemove(hintSource, out _))
                    Invalidate();
            }
        }

        public void Dismiss(TeachingTip tip, TeachingTipAnalyticsBehavior analyticsBehavior)
        {
            // Acts on the whole lesson containing the tip, or on the tip alone if it belongs to no
            // lesson. Analytics are sent only when Session changed.
            if (DismissCore(FindLessonFor(tip) ?? ImmutableHashSet.Create(tip)))
                SendAnalytics(tip, TeachingTipActionAnalytics.Dismiss, analyticsBehavior);
        }

        public void RemindLater(TeachingTip tip, TeachingTipAnalyticsBehavior analyticsBehavior)
        {
            if (RemindLaterCore(FindLessonFor(tip) ?? ImmutableHashSet.Create(tip)))
                SendAnalytics(tip, TeachingTipActionAnalytics.Remind_Later, analyticsBehavior);
        }

        public void Accept(TeachingTip tip, TeachingTipAnalyticsBehavior analyticsBehavior)
        {
            // Accepting the lesson's last tip (its Max) dismisses the entire lesson permanently.
            // Any other tip is hidden for the session only, leaving the rest of the lesson active.
            // For example, with lesson {A, B, C}, accepting B hides only B, while accepting C
            // persists A, B and C as dismissed.
            var lesson = FindLessonFor(tip);
            bool changed;
            if (lesson is not null)
                changed = lesson.Max() == tip ? DismissCore(lesson) : RemindLaterCore([tip]);
            else
                changed = DismissCore([tip]);

            if (changed)
                SendAnalytics(tip, TeachingTipActionAnalytics.Accept, analyticsBehavior);
        }

        /// <summary>
        /// Unlike the overload that takes an analytics behavior, this acts on the single tip rather
        /// than its lesson, and sends no analytics.
        /// </summary>
        public void RemindLater(TeachingTip tip) => RemindLaterCore([tip]);

        public void DismissAll() => DismissCore(TeachingTips.AllTips);

        /// <returns>Whether <see cref="Session"/> has visibly changed.</returns>
        private bool DismissCore(IEnumerable<TeachingTip> tips)
        {
            if (!tips.Any())
                return false;

            // Change is detected by reference, so it counts only if WithDismissed returns a new
            // instance. A tip already reminded-later changes only Persisted, moving from
            // RemindLater to Dismissed. That still needs Invalidate, but it returns false, so no
            // analytics are sent.
            var persistedRef = Persisted;
            var sessionref = Session;
            Persisted = Persisted.WithDismissed(tips);
            Session = Session.WithDismissed(tips);
            bool changed = !ReferenceEquals(sessionref, Session);
            if (changed || !ReferenceEquals(persistedRef, Persisted))
                Invalidate();
            return changed;
        }

        /// <returns>Whether <see cref="Session"/> has visibly changed.</returns>
        private bool RemindLaterCore(IEnumerable<TeachingTip> tips)
        {
            if (!tips.Any())
                return false;

            // Only Session is updated, so these tips become active again when the service is next
            // constructed from Persisted.
            var sessionref = Session;
            Session = Session.WithDismissed(tips);
            if (ReferenceEquals(sessionref, Session))
                return false;

            Invalidate();
            return true;
        }

        public void Restore(TeachingTip tip)
        {
            Persisted = Persisted.WithoutDismissed(tip);
            Session = Session.WithoutDismissed(tip);
            Invalidate();
        }

        public void RestoreAll()
        {
            // Session is set to the same fresh instance without going through LimitOptionalTips,
            // so every optional tip becomes active in this session.
            Persisted = new TeachingTipsSettings();
            Session = Persisted;
            Invalidate();
        }

        private static TeachingTipsSettings LimitOptionalTips(TeachingTipsSettings settings)
        {
            var optionalTips = TeachingTips.OptionalTips;
            // If none of these three tips is active, all optional tips are dismissed for the
            // session. Otherwise, only the first undismissed optional tip is kept. For example,
            // with optional tips [X, Y] both undismissed, Y is dismissed and X remains. The result
            // changes only Session; Persisted is untouched.
            if (!settings.IsAnyActive([TeachingTip.SaveLoadGeneral, TeachingTip.OfflineAddDevices, TeachingTip.CbrMode]))
                return settings.WithDismissed(optionalTips);

            IEnumerable<TeachingTip> activeOptionalTips = optionalTips.Except(settings.Dismissed);
            if (activeOptionalTips.Count() > 1)
                return settings.WithDismissed([.. activeOptionalTips.Skip(1)]);

            return settings;
        }

        private bool CbrIsVisible => _navigationService.SelectedTab is IChannelBasedRoutingMainTabViewModel;

        private void Invalidate()
        {
            // Defers the recompute to the command queue instead of running it inline.
            _commandQueue.Run(ExecuteInvalidate);
        }

        /// <returns>Tips whose visibility has changed</returns>
        private HashSet<TeachingTip> InvalidateTipDataState()
        {
            var visibilityChanged = new HashSet<TeachingTip>();

            // GroupBy keeps source order, so each area's tips are visited in dictionary key order.
            // For example, with Main holding A (Dismissed), B (Active and resolved visible) and C
            // (Active), B becomes Visible and C stays Active.
            var byTipsAreaGroups = _tipDatas.Values.GroupBy(d => d.Area);

            foreach (var byTipsAreaGroup in byTipsAreaGroups)
            {
                // Starts as true while an operation mode change is in progress, so no tip in any
                // area becomes Visible during it, but Dismissed and RemindLater states are still
                // updated.
                bool visibleTipFound = _mainAppState.IsOperationModeChangeInProgress;

                foreach (var tipData in byTipsAreaGroup)
                {
                    var state = PersistedStateOf(tipData.Tip);

                    if (!visibleTipFound && state == TeachingTipState.Active && ResolveIsTipVisible(tipData.Tip))
                    {
                        visibleTipFound = true;
                        state = TeachingTipState.Visible;
                    }

                    if (tipData.UpdateStateAndCheckVisibilityChanged(state)) visibilityChanged.Add(tipData.Tip);
                }
            }

            return visibilityChanged;
        }

        private void ExecuteInvalidate()
        {
            // Pending queued runs are cleared because this run reads the current Session and
            // Persisted, and those runs would repeat the same work.
            _commandQueue.ClearPendingActions();

            var visibilityChanged = InvalidateTipDataState();

            if (visibilityChanged.Count > 0)
            {
                // Visibility values are captured here on the queue thread, before dispatch, so the
                // event reflects this run's result.
                var changedEvent = new ShownTipsChangedEventArgs(visibilityChanged.ToDictionary(t => t, ShouldShow));
                //The event mostly concerns controls, so it has to be invoked on the correct thread.
                _dispatcherService.EnqueueOnUiThread(() => TipsToShowChanged?.Invoke(this, changedEvent));
            }

            // Once no tip is active in the Session, the three change events stop triggering
            // recomputes. A later Restore call reattaches them through its own Invalidate.
            if (Session.IsAnyActive())
                SetupListeners();
            else
                RemoveListeners();
        }

        public bool ShouldShow(TeachingTip tip) => _tipDatas[tip].IsVisible;

        private TeachingTipState PersistedStateOf(TeachingTip tip)
        {
            // Persisted dismissal wins over Session. Because DismissCore writes both, a tip
            // dismissed only in Session means remind-later.
            if (Persisted.IsDismissed(tip))
                return TeachingTipState.Dismissed;

            if (Session.IsDismissed(tip))
                return TeachingTipState.RemindLater;

            return TeachingTipState.Active;
        }

        /// <summary>
        /// Returns the first lesson containing the tip, or null if none does; callers then fall
        /// back to a one-tip set.
        /// </summary>
        public IImmutableSet<TeachingTip>? FindLessonFor(TeachingTip tip) => TeachingTips.AllLessons.FirstOrDefault(l => l.Contains(tip));
    }
}
