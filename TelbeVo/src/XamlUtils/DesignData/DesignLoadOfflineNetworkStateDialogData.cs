/*
 * Design-time view model for loading a saved offline network state. GetTestDevices supplies three
 * fixed sample devices with ids 0 to 2 for previews. The commands return shared placeholder
 * commands. Sort direction and selected index are plain stored values that raise no change
 * notification.
 */
namespace TelbeVo.XamlUtils.DesignData;
using System.Linq;

public class DesignLoadOfflineNetworkStateDialogData : DesignDummyDialogCommands, ViewModels.DialogsAndWindows.Interfaces.ILoadOfflineNetworkStateViewModel{
    private int _selectedSavedDeviceIndex;
    private System.ComponentModel.ListSortDirection _selectedSortDirection;
    // Methods.
    public System.Collections.Generic.List<ViewModels.Import.SavedDevice> GetTestDevices()
    {
        // A new list is built on each call, so changing one returned list leaves later calls
        // unaffected.
        return new[]{new ViewModels.Import.SavedDevice(new Model.Controller.EntityId(0L)){ Name = "P1", Vendor = "L-Acoustics", Type = "P1", MacAddress = new Model.Controller.MacAddress(964963604825L)}, new ViewModels.Import.SavedDevice(new Model.Controller.EntityId(1L)){ Name = "DS20", Vendor = "d&b audiotechnik", Type = "DS20", MacAddress = new Model.Controller.MacAddress(964963604824L)}, new ViewModels.Import.SavedDevice(new Model.Controller.EntityId(2L)){ Name = "Stagebox", Vendor = "Unknown", Type = "SB16Ch", MacAddress = new Model.Controller.MacAddress(964963604841L)}}.ToList();
    }
    
    // Properties.
    public CommunityToolkit.Mvvm.Input.IAsyncRelayCommand? BrowseForFileCommand => PlaceholderCommandExtension.DummyAsyncCommand;
    public CommunityToolkit.Mvvm.Input.IRelayCommand? DeleteCommand => PlaceholderCommandExtension.DummyCommand;
    public System.ComponentModel.ListSortDirection SelectedSortDirection { get => _selectedSortDirection; set => _selectedSortDirection = value; }
    /// <summary>
    /// Starts at 0 and is not checked against the length of any device list.
    /// </summary>
    public int SelectedUserDefinedSavedDeviceIndex { get => _selectedSavedDeviceIndex; set => _selectedSavedDeviceIndex = value; }
}
