/*
 * Backs a dialog for grouping devices into systems. Its commands open confirmation or text-entry
 * dialogs through the Navigli dialog service, then call the system service to add, delete, rename
 * or reassign systems. Delete, rename and move show an operation-failed dialog when a
 * CommunicationException is thrown. The commands never edit OrganisedItems themselves; the list
 * changes when the service raises CollectionChanged, handled by DeviceSystemsUpdated. SelectedItem
 * drives SelectedDevices, which MoveToSystem reads and then clears, and OnDialogClosed detaches
 * the service handler and disposes every item.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Communication.Exceptions;
using Model.Controller;
using Model.SystemId;
using System.Collections.ObjectModel;
using ViewModels.CommonObservables;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.Services.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;
using ViewModels.Utils;

namespace ViewModels.SystemId;

public partial class OrganiseDevicesDialogViewModel : ObservableObject, 
    IOrganiseDevicesDialogViewModel, IOnDialogClosed
{
    /// <summary>
    /// Passed as the window tag to every ShowDialog call in this class.
    /// </summary>
    private static readonly string _correspondingWindowTag = nameof(OrganiseDevicesDialogViewModel);
    
    /// <summary>
    /// These are resource keys handed to the builder's Set...ResourceKey methods, not display text.
    /// </summary>
    private static readonly string _createSystemDialogTitleKey = "CreateSystem_Dialog_Title";
    private static readonly string _createSystemDialogContentKey = "CreateSystem_Dialog_Content";
    private static readonly string _createSystemDialogConfirmKey = "CreateSystem_Dialog_Confirm";
    private static readonly string _createSystemDialogCancelKey = "CreateSystem_Dialog_Cancel";
    
    private static readonly string _deleteSystemDialogTitleKey = "DeleteSystem_Dialog_Title";
    private static readonly string _deleteSystemDialogContentKey = "DeleteSystem_Dialog_Content";
    private static readonly string _deleteSystemDialogConfirmKey = "DeleteSystem_Dialog_Confirm";
    private static readonly string _deleteSystemDialogCancelKey = "DeleteSystem_Dialog_Cancel";

    private static readonly string _renameSystemDialogTitleKey = "RenameSystem_Dialog_Title";
    private static readonly string _renameSystemDialogContentKey = "RenameSystem_Dialog_Content";
    private static readonly string _renameSystemDialogConfirmKey = "RenameSystem_Dialog_Confirm";
    private static readonly string _renameSystemDialogCancelKey = "RenameSystem_Dialog_Cancel";

    private readonly OrganisedSystemItem _allDevicesItem;
    private readonly IGenericDialogService<IOrganiseDevicesDialogViewModel> _dialogService;
    private readonly IDeviceSystemService _systemService;
    private readonly IDevicesService _devicesService;
    private readonly INavigliDialogService _navigliDialogService;
    private readonly ILocalizationService _localizationService;
    
    /// <summary>
    /// Setting it runs the generated hook OnSelectedItemChanged, which moves the PropertyChanged
    /// subscription and rebuilds SelectedDevices.
    /// </summary>
    [ObservableProperty] private OrganisedSystemItem? _selectedItem;

    public ObservableCollection<OrganisedSystemItem> OrganisedItems { get; }
    
    /// <summary>
    /// Replaced with a new collection on each selection change rather than refilled in place.
    /// </summary>
    [ObservableProperty] private ObservableCollection<ObservableDevice> _selectedDevices;

    [RelayCommand]
    private async Task AddSystem()
    {
        
        // Confirm starts disabled and is enabled only while the text box holds non-whitespace
        // text, so an empty name cannot be confirmed.
        INavigliDialogViewModel dialogViewModel = _navigliDialogService.GetViewModelBuilder()
            .SetTitleResourceKey(_createSystemDialogTitleKey)
            .SetContentResourceKey(_createSystemDialogContentKey)
            .SetPrimaryButtonResourceKey(_createSystemDialogConfirmKey)
            .SetCancelButtonResourceKey(_createSystemDialogCancelKey)
            .SetPrimaryButtonDisabled()
            .SetTextBox()
            .SetTextBoxHandler((dialog, s) => dialog.IsPrimaryButtonEnabled = !string.IsNullOrWhiteSpace(s))
            .Build();

        object result = await _navigliDialogService.ShowDialog(dialogViewModel, _correspondingWindowTag);

        // ShowDialog returns object, so `is true` treats null, false or any non-bool result as
        // cancel and adds nothing.
        if (result is true)
            await _systemService.AddSystem(dialogViewModel.TextBoxContent ?? string.Empty);
    }
    
    [RelayCommand]
    private async Task RemoveSystem(OrganisedSystemItem? item)
    {
        // Items without a System cannot be deleted and are ignored.
        if (item?.System is null)
            return;

        // Starting at true skips the prompt for a system with no devices: an empty system is
        // deleted at once, while one with 3 devices asks for confirmation first.
        object result = true;
        if (item.CorrespondingDevices.Any())
        {
            INavigliDialogViewModel dialogViewModel = _navigliDialogService.GetViewModelBuilder()
                .SetTitleResourceKey(_deleteSystemDialogTitleKey)
                .SetContentResourceKey(_deleteSystemDialogContentKey)
                .SetPrimaryButtonResourceKey(_deleteSystemDialogConfirmKey)
                .SetCancelButtonResourceKey(_deleteSystemDialogCancelKey)
                .Build();

            result = await _navigliDialogService.ShowDialog(dialogViewModel, _correspondingWindowTag);
        }

        if (result is true)
        {
            try
            {
                await _systemService.DeleteSystem(item.System);
            }
            catch (CommunicationException ex)
            {
                // The failure is reported to the user instead of escaping the async command.
                await _navigliDialogService.ShowDialog(
                    b => b.UseOperationFailedDialogTemplate(ex, false)
                        .Build(), _correspondingWindowTag);
            }
        }
    }

    /// <summary>
    /// Renames a system (not All devices, nor the default system) through IDeviceSystemService.ReplaceSystem.
    /// </summary>
    [RelayCommand]
    private async Task RenameSystem(OrganisedSystemItem? item)
    {
        if (item?.System is null || item.System.Id == DeviceSystemId.DefaultId)
            return;

        INavigliDialogViewModel dialogViewModel = _navigliDialogService.GetViewModelBuilder()
            .SetTitleResourceKey(_renameSystemDialogTitleKey)
            .SetContentResourceKey(_renameSystemDialogContentKey)
            .SetPrimaryButtonResourceKey(_renameSystemDialogConfirmKey)
            .SetCancelButtonResourceKey(_renameSystemDialogCancelKey)
            .SetPrimaryButtonDisabled()
            .SetTextBox()
            .SetTextBoxHandler((dialog, s) => dialog.IsPrimaryButtonEnabled = !string.IsNullOrWhiteSpace(s))
            .Build();

        // Any result other than true ends the command before the service is called.
        if (await _navigliDialogService.ShowDialog(dialogViewModel, _correspondingWindowTag) is not true)
            return;
        try
        {
            await _systemService.ReplaceSystem(item.System, dialogViewModel.TextBoxContent ?? string.Empty);
        }
        catch (CommunicationException ex)
        {
            await _navigliDialogService.ShowDialog(
                b => b.UseOperationFailedDialogTemplate(ex, false)
                    .Build(), _correspondingWindowTag);
        }
    }

    [RelayCommand]
    private async Task MoveToSystem(OrganisedSystemItem targetSystem)
    {
        try
        {
            // The CoreDevice of each selected device is spread into a new collection for the
            // service call.
            await _systemService.AssignToSystem(targetSystem.System, 
                [.. SelectedDevices.Select(d => d.CoreDevice)]);
        }
        catch (CommunicationException ex)
        {
            await _navigliDialogService.ShowDialog(
                b => b.UseOperationFailedDialogTemplate(ex, false)
                    .Build(), _correspondingWindowTag);
        }

        // Runs whether or not the assignment threw, so the selection is emptied after a failure
        // too.
        SelectedDevices.Clear();
    }

    [RelayCommand]
    private void Close()
    {
        _dialogService.CloseDialog();
    }
    
    partial void OnSelectedItemChanged(OrganisedSystemItem? oldValue, OrganisedSystemItem? newValue)
    {
        // Moving the handler from the old item to the new one keeps only the current selection
        // wired to UpdateSelectedDevices, so a deselected item no longer changes SelectedDevices.
        if (oldValue is not null)
            oldValue.PropertyChanged -= UpdateSelectedDevices;
        if (newValue is not null)
            newValue.PropertyChanged += UpdateSelectedDevices;
        
        // A null selection yields an empty collection, never null.
        SelectedDevices = new ObservableCollection<ObservableDevice>(newValue?.CorrespondingDevices ?? []);
    }

    public void OnDialogClosed()
    {
        // Detached before disposing so a later change event cannot add items to a list being torn
        // down.
        _systemService.CollectionChanged -= DeviceSystemsUpdated;
        
        using IEnumerator<OrganisedSystemItem> enumerator = OrganisedItems.GetEnumerator();
        // Items are disposed but stay in OrganisedItems.
        while (enumerator.MoveNext())
        {
            enumerator.Current.Dispose();
        }
    }
}
