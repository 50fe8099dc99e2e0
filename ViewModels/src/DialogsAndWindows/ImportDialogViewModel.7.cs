/*
 * Lets the import dialog identify a target device and pair imported devices with online ones. Open
 * asks the device to identify itself, shows an error dialog if communication fails, and records
 * analytics only when it succeeds. Automatch fills the origin and target collections, sorts them,
 * runs the shared matching routine, and then refreshes the counters.
 */
using Communication;
using Communication.Dto.Controller;
using Communication.Exceptions;
using CommunityToolkit.Mvvm.ComponentModel;
using Model;
using Model.Analytics;
using Model.Controller;
using Model.Import;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.Import;

namespace ViewModels.DialogsAndWindows;

public partial class ImportDialogViewModel : ObservableObject, IImportDialogViewModel, IDisposable
{
    private enum AutomatchConfirmationResult
    {
        MatchAll,
        MatchUnassigned,
        Cancel
    }

    public async Task Open(TargetDevice targetDevice)
    {
        try
        {
            await targetDevice.Identify();
        }
        catch (CommunicationException ex)
        {
            // A Forbidden status shows the access-denied message; any other status shows the
            // exception's own text. The dialog result is ignored.
            _ = await _navigliDialogService.ShowDialog(b => b
                .SetName(nameof(ITextMessageDialogViewModel))
                .SetTitle(LocalizationService.GetLocalization("ErrorGeneric"))
                .SetArgument(ex.StatusCode == HttpStatusCode.Forbidden
                    ? MessagesService.GetMessage(Message.AccessDenied)
                    : MessagesService.GetMessage(Message.ExceptionMessage, ex.Message)));

            // Returning here skips the analytics report, so only successful identifications are
            // counted.
            return;
        }

        _analyticsService.ReportIdentify(ApplicationPlaceAnalytics.ImportDialog, 1);
    }

    public async Task Automatch(DeviceImportData data)
    {
        List<SavedDevice> originItems = new();
        List<TargetDevice> targetItems = new();

        foreach (var preload in data.Entities)
        {
            originItems.Add(new SavedDevice(preload));
        }

        // Only online devices whose entity id has the Milan serialization type become targets,
        // each copied into a new TargetDevice with its name, id and device type.
        targetItems.AddRange(_onlineMilanDevicesService
            .GetDevices()
            .Where(d => d.EntityId.Type == Model.Controller.SerializationType.Milan)
            .Select(d => new TargetDevice
            {
                Name = d.Name,

                EntityId = d.EntityId,

                DeviceType = d.DeviceType
            }));

        OriginItems = new(originItems);

        TargetItems = new(targetItems);

        // Sorting runs before matching, and the counters are refreshed only after AutoMatchCore
        // finishes.
        SortCollections();

        await AutoMatchCore();

        UpdateCounters();
    }
}
