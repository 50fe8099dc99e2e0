/*
 * Defines the teaching tips with fixed numeric values and a custom JSON converter, the states a
 * tip can be in, and fixed groups of tips. The groups are two lessons, a set of optional tips, and
 * AllTips, which is the union of the two lessons. The static import above lets the sets name tips
 * without the enum prefix.
 */
using static ViewModels.Teaching.TeachingTip;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.ComponentModel;
using ViewModels.Utils;

namespace ViewModels.Teaching;

/// <summary>
/// The explicit values stay put when members are inserted between them. End has no value of its
/// own, so it takes 201, one past DiagonalConnections.
/// </summary>
[JsonConverter(typeof(JsonConverters.TeachingTipEnumConverter))]
public enum TeachingTip
{
    /// <summary>
    /// Each Description holds a resource key name.
    /// </summary>
    [Description("TeachingTipSaveLoadTitle")]
    SaveLoadGeneral = 1,

    [Description("TeachingTipCbrModeTitle")]
    CbrMode = 2,

    [Description("TeachingTipSwitchOfflineModeTitle")]
    OfflineSwitchMode = 10,

    [Description("TeachingTipOpenDevicesTabTitle")]
    OfflineOpenDevicesTab = 11,

    [Description("TeachingTipAddDevicesTitle")]
    OfflineAddDevices = 12,

    [Description("TeachingTipCbrWelcomeTabTitle")]
    CbrStreamsWelcome = 20,

    [Description("TeachingTipTalkerChannelTitle")]
    CbrStreamsTalkerChannel = 21,

    [Description("TeachingTipCreateStreamConnectionTitle")]
    CbrStreamsStreamConnection = 22,

    [Description("TeachingTipListenerChannelsTitle")]
    CbrStreamsListenerChannel = 23,

    [Description("TeachingTipSelectionGroupsTitle")]
    RoutingListenersSelectionGroups = 100,

    [Description("TeachingTipDiagonalConnectionTitle")]
    DiagonalConnections = 200,

    /// <summary>
    /// Stands for a tip that the settings name and this version does not know.
    /// </summary>
    End
}

public enum TeachingTipState
{
    Dismissed,
    RemindLater,
    Active,
    Visible
}

public static class TeachingTips
{
    /// <summary>
    /// AllTips has no initializer; the static constructor fills it from the two lessons.
    /// </summary>
    public static readonly IImmutableSet<TeachingTip> AllTips;

    public static readonly IImmutableSet<TeachingTip> OfflineLesson =
        new HashSet<TeachingTip>
        {
            SaveLoadGeneral,
            OfflineSwitchMode,
            OfflineOpenDevicesTab,
            OfflineAddDevices
        }.ToImmutableHashSet();

    public static readonly IImmutableSet<TeachingTip> CbrStreamsLesson =
        new HashSet<TeachingTip>
        {
            CbrMode,
            CbrStreamsWelcome,
            CbrStreamsTalkerChannel,
            CbrStreamsStreamConnection,
            CbrStreamsListenerChannel
        }.ToImmutableHashSet();

    /// <summary>
    /// Optional tips belong to neither lesson, so AllTips leaves out both of them, and End as well.
    /// </summary>
    public static readonly IImmutableSet<TeachingTip> OptionalTips =
        new HashSet<TeachingTip>
        {
            RoutingListenersSelectionGroups,
            DiagonalConnections
        }.ToImmutableHashSet();

    /// <summary>
    /// AllLessons lists the CBR streams lesson before the offline lesson; OptionalTips is not
    /// counted as a lesson here.
    /// </summary>
    public static readonly IEnumerable<IImmutableSet<TeachingTip>> AllLessons =
        new[]
        {
            CbrStreamsLesson,
            OfflineLesson
        };

    /// <summary>
    /// C# runs the static field initializers before this body, so OfflineLesson and
    /// CbrStreamsLesson are already built when AllTips is computed. The lessons share no tip, so
    /// the union holds 4 + 5 = 9 tips.
    /// </summary>
    static TeachingTips()
    {
        AllTips = OfflineLesson.Union(CbrStreamsLesson);
    }
}
