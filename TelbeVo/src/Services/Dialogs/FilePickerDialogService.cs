/*
 * Shows Avalonia save and open file pickers over the window resolved from a tag, and returns the
 * chosen file's Uri or null. The string-array overloads turn plain extensions into labeled
 * DialogFileExtension entries through the localization service, then forward to the overloads that
 * build the picker options. Every picker call runs through one wrapper that sets IsPickerOpen
 * before the dialog and clears it afterwards, raising IsPickerOpenChanged each time.
 */
using Avalonia.Platform.Storage;
using ViewModels.Services.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;
using Avalonia.Controls;
using System;
using System.Threading.Tasks;
using System.Linq;

namespace TelbeVo.Services.Dialogs
{
    public class FilePickerDialogService : IFilePickerDialogService
    {
        private readonly ILocalizationService _localizationService;
        private bool _pickerIsOpen;

        public FilePickerDialogService(ILocalizationService localizationService)
        {
            _localizationService = localizationService;
        }

        /// <summary>
        /// Passes an empty suggested file name here rather than null.
        /// </summary>
        public Task<Uri?> SaveFile(string[] fileExtensions, string parentWindowTag)
        {
            return ShowSaveDialog(fileExtensions, "", parentWindowTag);
        }

        public Task<Uri?> ShowSaveDialog(string[] fileExtensions, string? suggestedFileName = null, string? parentWindowTag = null)
        {
            return ShowSaveDialog(CreateFileExtensions(fileExtensions), suggestedFileName, parentWindowTag);
        }
        
        public Task<Uri?> ShowOpenDialog(string[] fileExtensions, string? parentWindowTag = null)
        {
            return ShowOpenDialog(CreateFileExtensions(fileExtensions), parentWindowTag);
        }

        public event EventHandler<bool>? IsPickerOpenChanged;

        /// <summary>
        /// Each extension becomes its own single-pattern entry and order is kept, so ["png", "jpg"]
        /// gives two entries labeled by their resolved names, and "png" becomes the save default.
        /// </summary>
        private DialogFileExtension[] CreateFileExtensions(string[] filter)
        {
            return filter
                .Select((filterName) => new DialogFileExtension(_localizationService.ResolveFileExtensionName(filterName), new[] { filterName }))
                .ToArray();
        }

        public bool IsPickerOpen
        {
            get
            {
                return _pickerIsOpen;
            }
            set
            {
                _pickerIsOpen = value;
                // Raised on every set, even when the value does not change.
                IsPickerOpenChanged?.Invoke(this, value);
            }
        }

        /// <summary>
        /// The finally block clears the flag even when the picker throws, so listeners never stay
        /// stuck on an open state.
        /// </summary>
        private async Task<T?> OpenPickerAsync<T>(Func<Task<T?>> pickerImpl)
        {
            IsPickerOpen = true;
            try
            {
                return await pickerImpl();
            }
            finally
            {
                IsPickerOpen = false;
            }
        }

        public async Task<Uri?> ShowSaveDialog(DialogFileExtension[] fileExtensions, string? suggestedFileName = null, string? parentWindowTag = null)
        { 
            // When no top level is found for the tag's window, this returns null without showing a
            // dialog or touching the open flag.
            var topLevel = TopLevel.GetTopLevel(DialogUtils.ResolveParentWindow(parentWindowTag));
            if (topLevel == null)
            {
                return null;
            }

            // DefaultExtension is the first extension of the first entry, or null when either list
            // is empty. Patterns take the form "*.png".
            var x = await OpenPickerAsync(() => topLevel.StorageProvider.SaveFilePickerAsync(new FilePickerSaveOptions()
            {
                SuggestedFileName = suggestedFileName,
                DefaultExtension = fileExtensions.ElementAtOrDefault(0)?.Extensions.ElementAtOrDefault(0),
                FileTypeChoices = fileExtensions
                            .Select(filter =>
                                new FilePickerFileType(filter.Description)
                                {
                                    Patterns = filter.Extensions.Select((extension => $"*.{extension}")).ToList()
                                }
                            ).ToArray()
            }));

            // A cancelled save dialog gives null, so the caller also gets null.
            return x?.Path;
        }

        public async Task<Uri?> ShowOpenDialog(DialogFileExtension[] fileExtensions, string? parentWindowTag = null)
        {
            var topLevel = TopLevel.GetTopLevel(DialogUtils.ResolveParentWindow(parentWindowTag));
            if (topLevel == null)
            {
                return null;
            }

            // AllowMultiple is false, so at most one file comes back.
            var openPickerAsync = await OpenPickerAsync(() => topLevel.StorageProvider.OpenFilePickerAsync(new FilePickerOpenOptions()
            {
                AllowMultiple = false,
                FileTypeFilter = fileExtensions
                            .Select(filter =>
                                new FilePickerFileType(filter.Description)
                                {
                                    Patterns = filter.Extensions.Select((extension => $"*.{extension}")).ToList()
                                }
                            ).ToList()
            })); 
            // A cancelled open dialog gives an empty list, which yields null here.
            return openPickerAsync.ElementAtOrDefault(0)?.Path;
        }
    }
}
