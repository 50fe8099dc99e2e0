/*
 * Holds the saved main window size, offsets and maximized state.
 */
namespace ViewModels.Settings;

public record WindowPositionSettings
{
    #region Properties

    public int WindowHeight { get; set; }

    public int WindowWidth { get; set; }

    public int LeftOffset { get; set; }

    public int TopOffset { get; set; }

    public bool IsWindowMaximized { get; set; }

    #endregion

    /// <summary>
    /// A maximized window is always valid; otherwise width and height must both be positive, and
    /// offsets are not checked.
    /// </summary>
    public bool IsValid()
    {
        if (IsWindowMaximized)
            return true;

        if (WindowWidth > 0)
            return WindowHeight > 0;

        return false;
    }
}
