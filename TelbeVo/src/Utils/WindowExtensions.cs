/*
 * Restores a minimized window and leaves other states alone; MainWindow uses its own restore
 * routine, while other windows simply return to Normal.
 */
using Avalonia.Controls;

namespace TelbeVo.Utils;
public static class WindowExtensions
{
    public static void UndoMinimizedState(this Window w)
    {
        if (w.WindowState != WindowState.Minimized)
        {
            return;
        }

        if (w is MainWindow mainWindow)
        {
            mainWindow.UndoMinimizedState();
        }
        else
        {
            w.WindowState = WindowState.Normal;
        }
    }
}
