using System;

namespace TelbeVo.Theme;

/// <summary>
/// The colours of the message center, which follow the colour mode; the export view listens for
/// a change of mode.
/// </summary>
public static class MessageCenterColors
{
    public static event EventHandler? ColorModeChanged;

    /// <summary>Tells the listeners that a colour mode was requested.</summary>
    public static void RaiseColorModeChanged() => ColorModeChanged?.Invoke(null, EventArgs.Empty);
}
