/*
 * Event data that carries a single AppViewMode value, fixed when the instance is created.
 */
using System;

namespace ViewModels.Services.Interfaces;

public class AppViewModeChangedEventArgs : EventArgs
{
    private readonly AppViewMode _mode;

    public AppViewModeChangedEventArgs(AppViewMode mode)
    {
        _mode = mode;
    }

    public AppViewMode Mode => _mode;
}
