/*
 * Holds the current app view mode and announces changes to it.
 */
using System;

namespace ViewModels.Services.Interfaces;

public interface IAppViewModeService
{
    AppViewMode AppViewMode { get; set; }

    event EventHandler<AppViewModeChangedEventArgs>? AppViewModeChanged;
}
