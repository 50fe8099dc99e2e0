/*
 * Shows a single debug window, only when the app runs in debug mode. It reuses the window until
 * that window closes, and then builds a new one on the next request.
 */
using Avalonia;
using Avalonia.Controls;
using Microsoft.Extensions.DependencyInjection;
using TelbeVo.DialogsAndWindows;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.Services.Interfaces;

namespace TelbeVo.Services;

public class DebugWindowService : IDebugWindowService
{
    private IServiceProvider _serviceProvider;

    private DebugWindow? _debugWindow;

    public DebugWindowService(IServiceProvider serviceProvider)
    {
        _serviceProvider = serviceProvider;
    }

    public void Close()
    {
        // Dropping the reference makes the next ShowDebugWindow build a fresh window.
        _debugWindow = null;
    }

    public void ShowDebugWindow()
    {
        if (!App.Current.IsDebug)
            return;

        if (_debugWindow == null)
        {
            // The view model comes from the container when the window is built, and not again
            // while that window is reused.
            _debugWindow = new DebugWindow
            {
                DataContext = _serviceProvider.GetRequiredService<IDebugWindowViewModel>(),
            };
        }

        _debugWindow.Closed += (_, _) => Close();
        // A client area at or below 1300 by 900 is set to that size; a larger one keeps its size,
        // so 1600 wide stays 1600.
        if (_debugWindow.ClientSize.Width <= 1300) _debugWindow.Width = 1300;
        if (_debugWindow.ClientSize.Height <= 900) _debugWindow.Height = 900;
        _debugWindow.Show();
        _debugWindow.Activate();
    }
}
