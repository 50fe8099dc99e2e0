/*
 * Decides whether a device can become or remains the clock domain leader, returning true only when
 * it ends up leading. It first checks the device against the effective sampling rate and then asks
 * the device to take leadership. The outcome comes from the device's leader state read afterwards
 * and from the clock sources in its default domain. Problems are shown as warnings, and
 * communication failures are reported to analytics and shown in a dialog.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Communication.Exceptions;
using Model;
using Model.Controller;
using ViewModels.CommandArgs;
using ViewModels.CommonObservables;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.Services;

namespace ViewModels.Devices;

public partial class DevicesMainTabViewModel : ObservableObject, IDevicesMainTabViewModel, IAppTab
{
    public async Task<bool> SelectClockDomainLeader(object args)
    {
        // Any argument that is not an ObservableDevice gives false with no message.
        if (args is not ObservableDevice device) return false;
        
        // When no rate is selected (Empty), the device's own rate is used instead, so the check
        // below never runs against Empty.
        var currentSamplingRate = CurrentSamplingRate == SamplingRate.Freq.Empty
            ? device.SamplingRate
            : CurrentSamplingRate;
        
        if (!device.CanBeALeaderForSamplingRate(currentSamplingRate))
        {
            var message =
                $"Устройство не может работать с выбранной тактовой частотой. Попробуйте другую тактовую частоту.";
            
            await _messageService.Show(
                text: message,
                caption: "Предупреждение",
                acceptText: "Закрыть",
                icon: MessageService.Icon.Warning);
            
            return false;
        }

        // A device already in the Single state counts as leading, so no request is sent to it.
        if (device.ClockDomainState.LeaderState == ClockDomainLeaderState.Single)
        {
            return true;
        }

        try
        {
            await device.SelectAsClockDomainLeader(currentSamplingRate);

            // Counts sources in the default domain that belong to other domains; a null default
            // domain gives an empty sequence, which leads to false below without a warning.
            var nonLeaderClockSources = device.DefaultClockDomain?.ClockSources
                .Where(cs => cs.ClockDomainId != device.SelfClockDomain!.Id) 
                                        ?? Array.Empty<ClockSource>();

            // Read after the request so the switch sees the state that the request produced.
            var currentClockDomainState = device.ClockDomainState;
            switch (currentClockDomainState.LeaderState)
            {
                case ClockDomainLeaderState.AboveSingle:
                    return true;

                case ClockDomainLeaderState.BelowSingle:
                {
                    var messageText = $"Нельзя стать лидером, пока устройство является ведомым. " +
                                      $"Требуется изменить текущий источник синхронизации через вкладку \"Тактирование\"";
                    
                    _messageService.Show(
                        text: messageText,
                        caption: "Предупреждение",
                        acceptText: "Закрыть",
                        icon: MessageService.Icon.Warning);
                    
                    // Returns false, since the device cannot lead while it follows another source.
                    return false;
                }

                default:
                {
                    // For example, two such sources give a warning and false, exactly one gives
                    // true, and none gives false silently.
                    if (nonLeaderClockSources.Count() > 1)
                    {
                        var messageText = $"Невозможно стать лидером, так как существует несколько возможных источников синхронизации.";
                        
                        _messageService.Show(
                            text: messageText,
                            caption: "Предупреждение",
                            acceptText: "Закрыть",
                            icon: MessageService.Icon.Warning);
                    }

                    return nonLeaderClockSources.Count() == 1;
                }
            }
        }
        catch(Communication.Exceptions.CommunicationException e)
        {
            // Only communication exceptions are caught; any other exception propagates to the
            // caller.
            _analyticsService.ReportSelectClockDomainLeaderFailed();
            
            await _torvimexDialogService.ShowDialog(builder => builder.AddDialog<ClockSourceOperationFailedDialogViewModel>(vm => { vm.Configure(new ClockSourceOperationFailedOperationDialogArgs(true, e)); }));
            return false;
        }
    }
}
