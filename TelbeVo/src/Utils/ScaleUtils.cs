/*
 * Helpers for Avalonia layout scaling: one gives a visual's own layout scale, fixed at 1.0 on
 * macOS, and one rounds layout values against an app-wide scale. That app-wide scale is read from
 * the main window on first use, stored in a static field and reused by every later call.
 */
using System;
using Avalonia;
using Avalonia.Layout;

namespace TelbeVo.Utils;
public static class ScaleUtils
{
    /// <summary>
    /// Visuals that are not Layoutable also get 1.0, so callers always receive a usable multiplier.
    /// </summary>
    public static double ResolveLayoutScaleForControlBasedOnOS(this Visual visual)
    {
        if (OperatingSystem.IsMacOS())
        {
            return 1.0;
        }

        if (visual is Layoutable layoutable)
        {
            return LayoutHelper.GetLayoutScale(layoutable);
        }

        return 1.0;
    }
    public static double RoundedLayoutValue(double f)
    {
        return LayoutHelper.RoundLayoutValue(f, AppCurrentUniformScale);
    }

    private static double? _appCurrentUniformScale;
    private static double AppCurrentUniformScale
    {
        get
        {
            if (_appCurrentUniformScale.HasValue)
            {
                return _appCurrentUniformScale.Value;
            }
            else
            {
                // If for some reason during app initialization MainWindow is null, use fallback window scaling 1.0 instead of "1.0/0"
                var scaling = (App.Current.MainWindow is { } mainWindow && mainWindow.DesktopScaling != 0) ? LayoutHelper.GetLayoutScale(mainWindow) : 1.0;
                // The 1.0 fallback is stored too, so the main window is consulted at most once.
                _appCurrentUniformScale = scaling;
                return scaling;
            }
        }
    }
}
