/*
 * Loads a saved offline network state from a file through a dialog. ShowDialog(Uri) turns the URI
 * into a local path and asks the controller service to preload the devices in that file. An empty
 * preview shows an invalid-file message instead. Otherwise a view model is built with this service
 * and the shared services, filled with the preview, and shown in a dialog owned by the main
 * window.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Communication.Dto.Controller;
using TelbeVo.DialogsAndWindows;
using Model.Analytics;
using Model.Controller;
using Model.Import;
using ViewModels.DialogsAndWindows;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.Services.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;

namespace TelbeVo.Services.Dialogs;

public class LoadOfflineNetworkStateDialogService : ILoadOfflineNetworkStateDialogService
{
    /// <summary>
    /// Holds only the most recently created dialog for CloseDialog; nothing here clears it after
    /// the dialog closes.
    /// </summary>
    private LoadOfflineNetworkStateDialog? _dialog;
    
    private readonly IDevicesService _devicesService;
    private readonly IControllerService _controllerService;
    private readonly IAnalyticsService _analyticsService;
    private readonly IAppSettingsService _settingsService;
    private readonly INavigliDialogService _wrongFileDialogService;

    public LoadOfflineNetworkStateDialogService(IDevicesService devicesService, IControllerService controllerService, IAnalyticsService analyticsService, IAppSettingsService settingsService, INavigliDialogService wrongFileDialogService)
    {
        _devicesService = devicesService;
        _controllerService = controllerService;
        _analyticsService = analyticsService;
        _settingsService = settingsService;
        _wrongFileDialogService = wrongFileDialogService;
    }

    public async Task ShowDialog(Uri filePath)
    {
        // AbsolutePath keeps percent escapes, so unescaping turns a path such as "/My%20State"
        // into "/My State" before it is used to read the file.
        string _filePath = Uri.UnescapeDataString(filePath.AbsolutePath);
        var preloadedLoadNetworkState = await _controllerService.PreloadNetworkState(_filePath);

        // A file that previews no device is no network state: it is refused as the import
        // dialog refuses it, before Apply could unload the present virtual devices.
        if (!preloadedLoadNetworkState.Any())
        {
            await _wrongFileDialogService.ShowDialog(builder => builder
                .SetTitleResourceKey("ImportDialog_InvalidFile_Title")
                .SetContentResourceKey("ImportDialog_InvalidFile_Content")
                .SetPrimaryButtonText(CommonDialogButtons.Cancel)
                .Build(), null);
            return;
        }

        await ShowDialog(new NetworkStateData(preloadedLoadNetworkState, _filePath));
    }

    private Task ShowDialog(NetworkStateData loadedData)
    {
        var viewModel = new LoadOfflineNetworkStateViewModel(this, _devicesService,
            _analyticsService, _settingsService, loadedData.Path);
        // Devices are loaded before the dialog gets its DataContext, so the view binds to a view
        // model that is already filled.
        viewModel.LoadDevices(loadedData);
        _dialog = new LoadOfflineNetworkStateDialog
        {
            DataContext = viewModel
        };
        
        return _dialog.ShowDialog(App.Current.MainWindow);
    }

    public void CloseDialog()
    {
        // The null-conditional call does nothing when no dialog has been shown yet.
        _dialog?.Close();
    }
}
