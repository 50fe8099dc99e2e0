/*
 * Turns overview matrix states into localized display text from the Resources table. GetString
 * maps a format comparison result to a message: Equal yields null, so no text is shown, and three
 * specific mismatches get their own strings. Any other value falls back to the generic
 * format-mismatch string. The two private helpers wrap per-interface tooltip text in a status
 * template.
 */
#region

using Model;
using Model.StreamInfo;
using TelbeVo.Properties;
using ViewModels.CommonObservables;

#endregion

namespace TelbeVo.Controls.Overview.Matrix;

/// <summary>
///     Provides human-readable strings for given entities.
/// </summary>
public partial class OverviewMatrixStringResolver
{
    /// <summary>
    ///     Returns a human-readable string for a <see cref="FormatComparisonResult" />.
    /// </summary>
    /// <param name="formatComparisonResult">The <see cref="FormatComparisonResult" />.</param>
    /// <returns>A human-readable string for a <see cref="FormatComparisonResult" />.</returns>
    public static string? GetString(FormatComparisonResult formatComparisonResult) => formatComparisonResult switch
    {
        FormatComparisonResult.Equal => null,
        FormatComparisonResult.SamplingAndChannelsMismatch =>
            Resources.OverviewMainTab_SamplingRateAndChannelsMismatch,
        FormatComparisonResult.ChannelsMismatch =>
            Resources.OverviewMainTab_ChannelsMismatch,
        FormatComparisonResult.SamplingRateMismatch =>
            Resources.OverviewMainTab_SamplingRateMismatch,
        _ => Resources.OverviewMainTab_FormatMismatch
    };

    /// <summary>
    /// Builds the text with ToolTipFromOneInterface and inserts it into the secondary-status
    /// template through string.Format.
    /// </summary>
    private static string GetSecondaryStatusString(ConnectionState primaryConnectionState,
        StreamConnectionErrorType? streamConnectionErrorType) =>
        string.Format(Resources.OverviewMainTab_Hint_SecondaryStatus,
            ToolTipFromOneInterface(primaryConnectionState, streamConnectionErrorType));

    /// <summary>
    /// Same construction as the secondary variant, but it uses the primary-status template.
    /// </summary>
    private static string GetPrimaryStatusString(ConnectionState primaryConnectionState,
        StreamConnectionErrorType? streamConnectionErrorType) =>
        string.Format(Resources.OverviewMainTab_Hint_PrimaryStatus,
            ToolTipFromOneInterface(primaryConnectionState, streamConnectionErrorType));
}
