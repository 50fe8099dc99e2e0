#region

using Avalonia;
using Avalonia.Controls;
using ViewModels.Overview;

#endregion

namespace TelbeVo.Controls.Overview.Matrix;

/// <summary>
///     Provides the dimensions of the elements in the overview Matrix.
/// </summary>
public static class OverviewMatrixDimensions
{
    /// <summary>
    /// These keys name theme resources that the static properties below resolve once, the first
    /// time the class is touched, so every key must exist in the application resources as a double
    /// before any matrix element is measured.
    /// </summary>
    private static readonly string _overviewTalkerStreamItemHeight = "OverviewTalkerStreamItemHeight";
    private static readonly string _overviewTalkerStreamItemSpacing = "OverviewTalkerStreamItemSpacing";
    private static readonly string _overviewTalkerHeaderItemHeight = "OverviewTalkerHeaderItemHeight";
    private static readonly string _overviewTalkerHeaderItemSpacing = "OverviewTalkerHeaderItemSpacing";
    private static readonly string _overviewListenerStreamItemWidth = "OverviewListenerStreamItemWidth";
    private static readonly string _overviewListenerStreamItemSpacing = "OverviewListenerStreamItemSpacing";
    private static readonly string _overviewListenerHeaderItemWidth = "OverviewListenerHeaderItemWidth";
    private static readonly string _overviewListenerHeaderItemSpacing = "OverviewListenerHeaderItemSpacing";
    /// <summary>
    /// Margin and size of the crosspoint symbol; ListenerOffset and TalkerOffset are derived from
    /// the size and the stream item extents.
    /// </summary>
    private static readonly string _overviewCrosspointMargin = "OverviewCrosspointMargin";
    private static readonly string _overviewCrosspointSize = "OverviewCrosspointSize";
    /// <summary>
    /// The key string differs from the field name: it reads "OverviewConnectionLineOriginMargin",
    /// and that is the name the theme has to define.
    /// </summary>
    private static readonly string _overviewConnectionLineMargin = "OverviewConnectionLineOriginMargin";

    /// <summary>
    ///     The height of a Talker <see cref="ViewModels.Overview.ViewStream" /> item.
    /// </summary>
    public static double TalkerStreamItemHeight { get; } =
        (double)Application.Current.FindResource(_overviewTalkerStreamItemHeight)!;

    /// <summary>
    ///     The spacing between two Talker <see cref="ViewModels.Overview.ViewStream" /> items.
    /// </summary>
    public static double TalkerStreamItemSpacing { get; } =
        (double)Application.Current.FindResource(_overviewTalkerStreamItemSpacing)!;

    /// <summary>
    ///     The height of a Talker <see cref="ViewModels.Overview.ViewTalker" /> header item.
    /// </summary>
    public static double TalkerHeaderItemHeight { get; } =
        (double)Application.Current.FindResource(_overviewTalkerHeaderItemHeight)!;

    /// <summary>
    ///     The spacing between a Talker <see cref="ViewModels.Overview.ViewTalker" /> header item and the
    ///     <see cref="ViewModels.Overview.ViewStream" /> items.
    /// </summary>
    public static double TalkerHeaderItemSpacing { get; } =
        (double)Application.Current.FindResource(_overviewTalkerHeaderItemSpacing)!;

    /// <summary>
    ///     The width of a Listener <see cref="ViewModels.Overview.ViewStream" /> item.
    /// </summary>
    public static double ListenerStreamItemWidth { get; } =
        (double)Application.Current.FindResource(_overviewListenerStreamItemWidth)!;

    /// <summary>
    ///     The spacing between two Listener <see cref="ViewModels.Overview.ViewStream" /> items.
    /// </summary>
    public static double ListenerStreamItemSpacing { get; } =
        (double)Application.Current.FindResource(_overviewListenerStreamItemSpacing)!;

    /// <summary>
    ///     The width of a Listener <see cref="ViewModels.Overview.ViewListener" /> header item.
    /// </summary>
    public static double ListenerHeaderItemWidth { get; } =
        (double)Application.Current.FindResource(_overviewListenerHeaderItemWidth)!;

    /// <summary>
    ///     The spacing between a Listener <see cref="ViewModels.Overview.ViewListener" /> header item and the
    ///     <see cref="ViewModels.Overview.ViewStream" /> items.
    /// </summary>
    public static double ListenerHeaderItemSpacing { get; } =
        (double)Application.Current.FindResource(_overviewListenerHeaderItemSpacing)!;

    /// <summary>
    ///     The margin around a <see cref="CrosspointStateType" /> symbol.
    /// </summary>
    public static double CrosspointMargin { get; } =
        (double)Application.Current.FindResource(_overviewCrosspointMargin)!;

    /// <summary>
    ///     The default thickness of a visual element surrounding a <see cref="CrosspointStateType" /> symbol.
    /// </summary>
    public static Thickness StandardSymbolThickness { get; } = new(4, 4, 4, 4);

    /// <summary>
    ///     The size of a <see cref="CrosspointStateType" /> symbol.
    /// </summary>
    public static double CrosspointSize { get; } = (double)Application.Current.FindResource(_overviewCrosspointSize)!;

    /// <summary>
    ///     The margin of the connection line.
    /// </summary>
    public static double ConnectionLineMargin { get; } =
        (double)Application.Current.FindResource(_overviewConnectionLineMargin)!;

    /// <summary>
    ///     The horizontal offset of the Listener symbol.
    /// </summary>
    public static double ListenerOffset { get; } = (ListenerStreamItemWidth - CrosspointSize) / 2;

    /// <summary>
    ///     The vertical offset of the Talker symbol.
    /// </summary>
    public static double TalkerOffset { get; } = (TalkerStreamItemHeight - CrosspointSize) / 2;

    /// <summary>
    ///     Calculates the height of a <see cref="ViewTalker" /> including its header and its visible streams.
    /// </summary>
    /// <param name="talker">The <see cref="ViewTalker" />.</param>
    /// <returns>The height.</returns>
    public static double GetTalkerHeight(ViewTalker talker) =>
        TalkerHeaderItemHeight + TalkerHeaderItemSpacing
        + (talker.IsExpanded ? talker.ViewStreams.Count : 1) * (TalkerStreamItemHeight + TalkerStreamItemSpacing)
        - TalkerStreamItemSpacing;

    /// <summary>
    ///     Calculates the width of a <see cref="ViewListener" /> including its header and its visible streams.
    /// </summary>
    /// <param name="listener">The <see cref="ViewListener" />.</param>
    /// <returns>The width.</returns>
    public static double GetListenerWidth(ViewListener listener) =>
        ListenerHeaderItemWidth + ListenerHeaderItemSpacing
        + (listener.IsExpanded ? listener.ViewStreams.Count : 1) * (ListenerStreamItemWidth + ListenerStreamItemSpacing)
        - ListenerStreamItemSpacing;
}
