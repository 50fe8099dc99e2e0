/*
 * Turns the connection state of a redundant crosspoint into tooltip text, one line per interface,
 * with the primary interface above the secondary one.
 */
using Model;
using TelbeVo.Properties;
using ViewModels.CommonObservables;

namespace TelbeVo.Controls.Overview.Matrix;

/// <summary>
///     The tooltip of a connected crosspoint: the state of each interface, or its error where it has one.
/// </summary>
public partial class OverviewMatrixStringResolver
{
    /// <summary>
    /// The two interface strings are joined by a single newline, always in the order primary, then
    /// secondary.
    /// </summary>
    public static string GetString(RedundantConnectionState connectionState) =>
        GetPrimaryStatusString(connectionState.Primary, connectionState.PrimaryError) + "\n"
        + GetSecondaryStatusString(connectionState.Secondary, connectionState.SecondaryError);

    private static string ToolTipFromOneInterface(ConnectionState connectionState,
        StreamConnectionErrorType? streamConnectionErrorType)
    {
        // An error takes precedence over the state. Its text is the resource named
        // StreamConnectionError_ followed by the enum member name, or that bare name when the
        // lookup finds nothing.
        if (streamConnectionErrorType is { } errorType)
            return Resources.ResourceManager.GetString("StreamConnectionError_" + errorType, Resources.Culture) ?? errorType.ToString();

        // Any state without a dedicated resource here falls through to its unlocalized enum name.
        return connectionState switch
        {
            ConnectionState.Disconnected => Resources.ConnectionStatus_Disconnected,
            ConnectionState.Unavailable => Resources.ConnectionStatus_Unavailable,
            ConnectionState.Error => Resources.ErrorGeneric,
            _ => connectionState.ToString()
        };
    }
}
