/*
 * Applies the app's light or dark theme variant from the saved colour mode and keeps one app-wide
 * resource in step with a saved setting. Init applies the saved mode, writes the resource and
 * subscribes to platform colour changes; each change then re-requests the saved mode, so Auto
 * follows the system. Setting ColorMode goes through ChangeTheme, which saves the mode before
 * applying it. RequestTheme also notifies MessageCenterColors and records the chosen mode for
 * analytics.
 */
using Avalonia.Media;
using Avalonia.Platform;
using Avalonia.Styling;
using Avalonia.VisualTree;
using Model.Analytics;
using ViewModels.Services.Interfaces;

namespace TelbeVo.Services;

// https://docs.avaloniaui.net/docs/guides/styles-and-resources/how-to-theme-an-application
public class AppThemeService : IAppThemeService

{

    private readonly IAppSettingsService _settings;

    private readonly IAnalyticsService _analyticsService;

    public AppThemeService(IAppSettingsService settings, IAnalyticsService analyticsService)
    {
        _settings = settings;
        _analyticsService = analyticsService;
    }

    /// <summary>
    /// Applies the saved colour mode and follows the system's colour changes from then on.
    /// </summary>
    public void Init()
    {
        RequestTheme(ColorMode);
        UpdateAppResources();
        if (App.Current.PlatformSettings is { } platformSettings)
            platformSettings.ColorValuesChanged += UpdateTheme;
    }



    public void UpdateAppResources()

    {

        MakeCommonResources();

    }



    private void MakeCommonResources()

    {

        var app = App.Current;

        // The resource is Italic when the setting is on and Normal otherwise, and is rewritten on
        // every call.
        app.Resources["DebugVirtualDevicesStyle"] = UseItalicNamesForVirtualEntities ? FontStyle.Italic : FontStyle.Normal;

    }



    public void RequestTheme(ColorMode mode)

    {

        // Auto resolves to a concrete Light or Dark variant once, at the time of the request.
        var requestedVariant = mode switch

        {

            ColorMode.Auto => GetVariantBasedOnSystem(),

            ColorMode.Light => ThemeVariant.Light,

            ColorMode.Dark => ThemeVariant.Dark,

            _ => throw new ArgumentException($"unknown {nameof(ColorMode)}: {mode}")

        };



        var app = App.Current;

        app.RequestedThemeVariant = requestedVariant;
        // Raised after the new variant has been assigned to the application.
        Theme.MessageCenterColors.RaiseColorModeChanged();



        // Records the requested mode, not the resolved variant, so Auto is logged as Auto.
        _analyticsService.CollectSelectedColorMode(ToAnalyticsEnum(mode));

    }



    private ColorModeAnalytics ToAnalyticsEnum(ColorMode mode)

        => mode switch

        {

            ColorMode.Auto => ColorModeAnalytics.Auto,

            ColorMode.Light => ColorModeAnalytics.Light,

            ColorMode.Dark => ColorModeAnalytics.Dark,

            _ => throw new ArgumentException($"unknown {nameof(ColorMode)}: {mode}")

        };



    public ThemeVariant GetVariantBasedOnSystem()

    {

        // A missing main window or missing platform settings gives null, which is not Light, so
        // the result falls back to Dark.
        if (App.Current.MainWindow?.PlatformSettings?.GetColorValues().ThemeVariant == PlatformThemeVariant.Light)

            return ThemeVariant.Light;

        return ThemeVariant.Dark;

    }



    public ColorMode ColorMode { get => _settings.ColorModeSettings; set => ChangeTheme(value); }



    public bool UseItalicNamesForVirtualEntities

    {

        get => _settings.UseItalicNamesForVirtualEntities;

        set

        {

            _settings.UseItalicNamesForVirtualEntities = value;

            // Rewrites the resource so the new value shows without a restart.
            UpdateAppResources();

        }

    }



    /// <summary>
    /// Ignores the event's colour values and re-requests the saved mode: Auto re-reads the system
    /// variant, while Light or Dark reapplies the same variant.
    /// </summary>
    private void UpdateTheme(object? sender, PlatformColorValues e)

        => RequestTheme(ColorMode);



    /// <summary>
    /// Saving first means the ColorMode getter and later system colour changes already see the new
    /// mode.
    /// </summary>
    public void ChangeTheme(ColorMode newMode)

    {

        _settings.ColorModeSettings = newMode;

        RequestTheme(newMode);

    }

}
