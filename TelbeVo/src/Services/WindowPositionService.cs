/*
 * Restores and reads the main window's bounds and maximized state through WindowPositionSettings.
 * SetWindowPosition picks the screen under the saved top-left corner, or the primary screen if
 * there is none. If the corner lies outside that screen, it re-centres the settings on it, then
 * applies state, size and position. GetWindowPosition reads the last normal-state bounds, so a
 * maximized window still saves its restore size. CenterWindowOnScreen changes the settings object
 * it is given, so the caller's settings end up holding the corrected values.
 */
using System.Linq;
using System.Runtime.InteropServices;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Platform;
using ViewModels.Services.Interfaces;
using ViewModels.Settings;
using NLog;

namespace TelbeVo.Services;

/// <summary>
/// Service class for managing the position and dimensions of the main window.
/// </summary>
public class WindowPositionService: IWindowPositionService
{
    /// <summary>
    /// Gets the window position and dimensions from the settings and puts it on the main window.
    /// </summary>
    public void ApplyWindowPosition(WindowPositionSettings windowPositionSettings)
    {
        SetWindowPosition(App.Current.MainWindow, windowPositionSettings);
    }

    /// <summary>
    /// Gets the window position and dimensions from the settings and puts it on the specified window.
    /// </summary>
    public void SetWindowPosition(Window window, WindowPositionSettings windowPositionSettings)
    {
        // Settings that fail IsValid leave the window untouched.
        if (!windowPositionSettings.IsValid())
            return;

        var screen = window.Screens.ScreenFromPoint(new PixelPoint(windowPositionSettings.LeftOffset, windowPositionSettings.TopOffset))
                     ?? window.Screens.Primary;
        // Without any screen there is nothing to check against, so the window keeps its current
        // bounds.
        if (screen == null)
            return;

        if (IsWindowBeyondScreen(screen, windowPositionSettings))
        {
            // The window position is out of the visible screen bounds:

            CenterWindowOnScreen(screen, windowPositionSettings);
        }

        SetWindowPositionFromSettings(window, windowPositionSettings);
    }

    /// <summary>
    /// Returns the <see cref="WindowPositionSettings"/> instance for the main window.
    /// </summary>
    public WindowPositionSettings GetWindowPosition()
		{
            var windowPositionSettings = new WindowPositionSettings();
                        
            // Without a main window, this falls back to an empty rectangle and Normal state,
            // giving zeros and not maximized.
            Rect normalDimensions = App.Current.MainWindow?.LastNormalStatePosition ?? new Rect();
            WindowState windowState = App.Current.MainWindow?.WindowState ?? WindowState.Normal;

            windowPositionSettings.LeftOffset = (int)normalDimensions.Left;
            windowPositionSettings.TopOffset = (int)normalDimensions.Top;
            windowPositionSettings.WindowWidth = (int)normalDimensions.Width;
            windowPositionSettings.WindowHeight = (int)normalDimensions.Height;
            // FullScreen counts as maximized because on macOS the maximized state is applied as
            // FullScreen.
            windowPositionSettings.IsWindowMaximized = windowState == WindowState.Maximized || windowState == WindowState.FullScreen;
            
            return windowPositionSettings;
		}

  private static void SetWindowPositionFromSettings(Window window, WindowPositionSettings windowPositionSettings)
  {
    WindowState maximizedState = RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? WindowState.FullScreen : WindowState.Maximized;
    WindowState windowState = windowPositionSettings.IsWindowMaximized ? maximizedState : WindowState.Normal;
    window.WindowState = windowState;

    MainWindow mainWindow = window as MainWindow;
            
    if (mainWindow != null)
    {
        // Storing the restore bounds here lets GetWindowPosition return them even if the window
        // starts maximized.
        mainWindow.LastNormalStatePosition = new Rect(windowPositionSettings.LeftOffset, windowPositionSettings.TopOffset, windowPositionSettings.WindowWidth, windowPositionSettings.WindowHeight);
    }

    // A zero or negative size is skipped, so the window keeps its current width or height.
    if (windowPositionSettings.WindowWidth > 0)
        window.Width = windowPositionSettings.WindowWidth;

    if (windowPositionSettings.WindowHeight > 0)
        window.Height = windowPositionSettings.WindowHeight;
            
    window.Position = new PixelPoint(windowPositionSettings.LeftOffset, windowPositionSettings.TopOffset);
  }

  /// <summary>
  /// Centers the window on the specified screen.
  /// </summary>
  private static void CenterWindowOnScreen(Screen screen, WindowPositionSettings windowPositionSettings)
  {
    // If either side is too large, both sides take the screen's size, and the window then sits at
    // the screen origin.
    if (windowPositionSettings.WindowWidth > screen.Bounds.Width || windowPositionSettings.WindowHeight > screen.Bounds.Height)
    {
        windowPositionSettings.WindowWidth = screen.Bounds.Width;
        windowPositionSettings.WindowHeight = screen.Bounds.Height;
    }
    
    int xOffset = screen.Bounds.X;
    int yOffset = screen.Bounds.Y;

    // Example: a 1920x1080 screen at X=1920, Y=0 with an 800x600 window gives left
    // 1920+(1920-800)/2 = 2480 and top 0+(1080-600)/2 = 240.
    int leftOffset = (screen.Bounds.Width - windowPositionSettings.WindowWidth) / 2;
    int topOffset = (screen.Bounds.Height - windowPositionSettings.WindowHeight) / 2;

    int windowFinalLeftOffset = xOffset + leftOffset;
    int windowFinalTopOffset = yOffset + topOffset;

    windowPositionSettings.LeftOffset = windowFinalLeftOffset;
    windowPositionSettings.TopOffset = windowFinalTopOffset;
  }


  private static bool IsWindowBeyondScreen(Screen screen, WindowPositionSettings windowPositionSettings)
  {
    // Only the top-left corner is checked, not the far edges. A corner exactly on the right or
    // bottom edge counts as inside.
    bool retValue = windowPositionSettings.LeftOffset > (screen.Bounds.X + screen.Bounds.Width) || windowPositionSettings.LeftOffset < screen.Bounds.X;
    
    retValue |= windowPositionSettings.TopOffset > (screen.Bounds.Y + screen.Bounds.Height) || windowPositionSettings.TopOffset < screen.Bounds.Y;
    
    return retValue;
  }
}
