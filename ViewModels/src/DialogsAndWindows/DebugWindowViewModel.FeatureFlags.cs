/*
 * Debug-window actions: one sends the window's current feature-flag toggles to the feature-flag
 * service as a single state object and shows a dialog on communication failure; the other drives
 * the pending-operation simulation on a timer.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Communication.Exceptions;
using NLog;
using Model;
using Model.FeatureFlags;
using ViewModels.DialogsAndWindows.Interfaces;

namespace ViewModels.DialogsAndWindows;

public partial class DebugWindowViewModel : ObservableObject, IDebugWindowViewModel
{
    public async Task StartBroken()
    {
        // Each of the two calls passes the negation of SimulatePendingOperation as read at that
        // moment, six seconds apart.
        await Task.Delay(6000);
        await _pendingOperationService.SimulatePendingOperation(!SimulatePendingOperation);
        await Task.Delay(6000);
        await _pendingOperationService.SimulatePendingOperation(!SimulatePendingOperation);
    }

    public async Task SendFeatureFlags()
    {
        // This stays raised for the whole request and is lowered afterwards, including after the
        // failure dialog.
        IsFeatureFlagsProcessing = true;

        try
        {
            await _featureFlagsService.UpdateFeatureFlags(new FeatureFlagsState
            {
                IsSystemIdeFeatureEnabled = IsSystemIdFeatureEnabled,
                IsSignalingFeatureEnabled = IsSignalingFeatureEnabled,
                IsFastEnumerationFeatureEnabled = IsFastEnumerationFeatureEnabled,
                IsAemCacheFeatureEnabled = IsAemCacheFeatureEnabled,
                IsRedundantControllerEnabled = IsRedundantControllerEnabled
            });
        }
        catch (CommunicationException ex)
        {
            // The failure template is built from the caught exception and shown with
            // _parentWindowTag.
            await _navigliDialogService.ShowDialog(x =>
                x.UseOperationFailedDialogTemplate(ex).Build(), _parentWindowTag);
        }

        IsFeatureFlagsProcessing = false;
    }
}
