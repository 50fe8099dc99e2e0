/*
 * Imports a file through a modal dialog. A file URI is unescaped into a path and preloaded through
 * the controller service. If no preloaded entry has IsMilanCompilant set, an analytics report is
 * sent and an error dialog is shown. Otherwise the entries and path go to the DeviceImportData
 * overload, which fills a freshly resolved view model and shows the dialog over the main window.
 * IsShown and IsShownChanged bracket that await, and CloseDialog closes whatever window
 * _importDialog still holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Avalonia.Controls;
using Communication.Dto.Controller;
using Microsoft.Extensions.DependencyInjection;
using TelbeVo.DialogsAndWindows;
using Model.Analytics;
using Model.Controller;
using Model.Import;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;

namespace TelbeVo.Services.Dialogs
{
    public class ImportDialogService : IImportDialogService
    {
        private readonly IServiceProvider _serviceProvider;
        private readonly IControllerService _controllerService;
        private readonly INavigliDialogService _wrongFileDialogService;
        private readonly IAnalyticsService _analyticsService;
            
        private ImportDialog? _importDialog;
        private bool _isShown;

        public ImportDialogService(IServiceProvider serviceProvider, IControllerService controllerService, INavigliDialogService wrongFileDialogService, IAnalyticsService analyticsService)
        {
            _serviceProvider = serviceProvider;
            _controllerService = controllerService;
            _wrongFileDialogService = wrongFileDialogService;
            _analyticsService = analyticsService;
        }

        public Task ShowDialog(Uri filePath) => ShowDialogForFileCore(filePath);
        
        /// <summary>
        /// Non-file URIs are ignored: the task completes without preloading or showing anything.
        /// </summary>
        public async Task ShowDialogForFileCore(Uri filePath)
        {
            if (filePath.IsFile)
            {
                // AbsolutePath keeps percent-escapes, for example "%20" for a space, so it is
                // unescaped before being used as a plain path.
                var currentFilePath = Uri.UnescapeDataString(filePath.AbsolutePath);
                List<PreloadEntityDto> previewedElements = await _controllerService.PreloadNetworkState(currentFilePath);
                    
                // An empty preload result also counts as invalid, because Any returns false when
                // there are no entries.
                if (!previewedElements.Any(elem => elem.IsMilanCompilant))
                {
                    _analyticsService.ReportInvalidImportFile();
                    
                    // Awaiting keeps the caller waiting until the error dialog is dismissed.
                    await _wrongFileDialogService
                          .ShowDialog(
                              builder => builder
                                         .SetTitleResourceKey("ImportDialog_InvalidFile_Title")
                                         .SetContentResourceKey("ImportDialog_InvalidFile_Content")
                                         .SetPrimaryButtonText(CommonDialogButtons.Cancel)
                                         .Build(),
                              null);
                }
                else 
                {
                    await ShowDialog(new DeviceImportData(previewedElements, currentFilePath));
                }
            }
        }

        public async Task ShowDialog(DeviceImportData data)
        {
            // Closes any dialog left from an earlier call, so _importDialog refers only to the
            // newest one.
            CloseDialog();

            // Each call resolves a new view model, which is disposed when the using block ends,
            // after the modal window returns.
            using (var importDialogVm = _serviceProvider.GetRequiredService<IImportDialogViewModel>())
            {
                await importDialogVm.SetData(data);

                _importDialog = new ImportDialog
                {
                    DataContext = importDialogVm,
                    Tag = "ImportDialog"
                };

                IsShown = true;
                IsShownChanged?.Invoke(this, true);
                // The lines after this run only once the window has closed, whether the user
                // closed it or CloseDialog did.
                await _importDialog.ShowDialog(App.Current.MainWindow);

                IsShown = false;
                IsShownChanged?.Invoke(this, false);
            }
        }

        public void CloseDialog()
        {
            // Returns early when nothing is open, and clearing the field afterwards makes repeated
            // calls harmless.
            if (_importDialog == null) return;
                
            _importDialog.Close();
            _importDialog = null;
        }

        public bool IsShown
        {
            get => _isShown;
            set => _isShown = value;
        }

        /// <summary>
        /// Raised with true before the modal opens and with false after it closes. Setting IsShown
        /// directly does not raise it.
        /// </summary>
        public event EventHandler<bool>? IsShownChanged;
    }
}
