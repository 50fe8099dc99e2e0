/*
 * Each call to Start builds a fresh AppSettingsService over the real settings file service and a
 * SelectionGroupsService on it, which takes its groups from whatever the file holds. A second
 * Start after Persist therefore acts as a restart of the program. The test removes the settings
 * file before and after running, so it starts with no saved groups and leaves none behind.
 */
using Model.Analytics;
using Model.Controller;
using Tests.ControllerGrpc;
using Tests.Model;
using ViewModels.Services;
using ViewModels.Services.Interfaces;
using Xunit;

namespace Tests.ViewModels.Services;

/// <summary>
/// Selection groups of listener devices: a group added through SelectionGroupsService is
/// written by the settings service to the settings file and read back at the next start; a removed
/// one stays removed.
/// </summary>
[Collection(ControllerServicePortCollection.Name)]
public class SelectionGroupsServiceTests
{
    private static SelectionGroupsService Start(out AppSettingsService settings)
    {
        settings = new AppSettingsService(new AppSettingsFileService(), Fake<IWindowPositionService>.Create().Object);
        var devices = Fake<IDevicesService>.Create();
        // Only CreateFilteredDevicesService answers, with a fresh fake; every other call returns
        // null.
        devices.Returns = (method, _) => method.Name == nameof(IDevicesService.CreateFilteredDevicesService)
            ? Fake<IFilteredDevicesService>.Create().Object
            : null;
        var localization = Fake<ILocalizationService>.Create();
        // Every call echoes its first argument.
        localization.Returns = (_, args) => args[0];
        return new SelectionGroupsService(settings, Fake<IDispatcherService>.Create().Object, new LogAnalyticsService(),
            devices.Object, localization.Object);
    }

    [Fact]
    public async Task J26_AGroupIsKeptAcrossARestartUntilRemoved()
    {
        new AppSettingsFileService().RemoveSettingsFile();
        try
        {
            var groups = Start(out var settings);
            // Two listener keys, each pairing an entity id with 1.
            var stage = new[] { new DeviceUniqueKey(new EntityId(0x10), 1), new DeviceUniqueKey(new EntityId(0x11), 1) };
            groups.CreateGroup("Stage", stage);
            // The group is written to the file before the next Start reads it.
            await settings.Persist();

            var restarted = Start(out settings);
            var group = Assert.Single(restarted.SelectionGroups, g => g.Name == "Stage");
            // Compared as sets, so the order in which the keys come back does not matter.
            Assert.Equal(stage.ToHashSet(), group.SelectedDevices.ToHashSet());

            restarted.RemoveGroup(group);
            await settings.Persist();
            // The removal is persisted, so a third start from the file must not bring the group
            // back.
            Assert.DoesNotContain(Start(out _).SelectionGroups, g => g.Name == "Stage");
        }
        finally
        {
            new AppSettingsFileService().RemoveSettingsFile();
        }
    }
}
