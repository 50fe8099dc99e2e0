/*
 * Builds the entity-model picker over the chain's devices and change tracking, with fakes for the
 * dialogs and file picker. One test chooses a shipped model with a count and a name and waits for
 * that many virtual devices. The other checks that loading the picker leaves no unsaved changes.
 */
using Model.Analytics;
using Tests.ControllerGrpc;
using Tests.Jobs;
using Tests.Model;
using ViewModels.DialogsAndWindows;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.Services;
using ViewModels.Services.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;
using Xunit;

namespace Tests.ViewModels.DialogsAndWindows;

/// <summary>
/// Virtual devices added through the entity-model picker's view model, over the EntityModels folder
/// that ships beside the program and the whole program chain in offline mode.
/// </summary>
[Collection(ControllerServicePortCollection.Name)]
public class EntityModelPickerDialogViewModelTests
{
    /// <summary>The picker over the program chain's devices and change tracking.</summary>
    private static EntityModelPickerDialogViewModel CreatePicker(ProgramChain chain)
    {
        // One localization fake serves both the view model and the model source provider.
        var localization = Fake<ILocalizationService>.Create();
        return new EntityModelPickerDialogViewModel(chain.Devices, localization.Object,
            Fake<IGenericDialogService<IEntityModelPickerDialogViewModel>>.Create().Object,
            Fake<IMainAppStateService>.Create().Object, new EntityModelSourceProviderService(localization.Object),
            Fake<INavigliDialogService>.Create().Object, chain.ChangeTracking, new LogAnalyticsService(),
            Fake<IFilePickerDialogService>.Create().Object);
    }

    [Fact]
    public async Task J17_Picker_ListsTheShippedModelsAndAddsTheChosenCountOfDevices()
    {
        using var chain = await ProgramChain.StartOffline();
        var viewModel = CreatePicker(chain);

        // The Virtual Stagebox 8x8 entry must appear exactly once among the shipped models;
        // selecting it leaves Default configuration selected, as checked next.
        viewModel.Selected = Assert.Single(viewModel.Entries, entry => entry.Type == "Virtual Stagebox 8x8");
        Assert.Equal("Default configuration", viewModel.SelectedConfiguration.Name);
        viewModel.SelectedCount = 2;
        viewModel.DeviceName = "Box";
        await viewModel.AddSelectedEntityModelCommand.ExecuteAsync(null);

        // Both added devices are named from the Box prefix, so counting names that start with it
        // finds exactly the two added.
        await ProgramChain.Until(() => chain.Devices.GetDevices().Count(device => device.Name.StartsWith("Box")) == 2);
        Assert.All(chain.Devices.GetDevices(), device => Assert.True(device.IsVirtual));
        // SelectedCount reads 1 after the add, down from the 2 requested.
        Assert.Equal(1, viewModel.SelectedCount);
    }

    [Fact]
    public async Task J17_OpeningThePicker_LeavesNoUnsavedChanges()
    {
        using var chain = await ProgramChain.StartOffline();
        var viewModel = CreatePicker(chain);

        // Only OnLoaded runs; change tracking must still report nothing unsaved afterwards.
        viewModel.OnLoaded();

        Assert.False(chain.ChangeTracking.HasUnsavedChanges);
    }
}
