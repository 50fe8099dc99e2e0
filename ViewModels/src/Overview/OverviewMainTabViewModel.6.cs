/*
 * Sends identify commands to devices from the overview tab and tells the user how they went.
 * IdentifyDevice serves a plain command and OnMatrixElementClicked serves a click on a matrix
 * cell. Both call Identify on the device. Communication failures are shown in error dialogs. A
 * matrix click asks the user to confirm first when any of the device's connections is marked
 * WarningInUse.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Communication.Exceptions;
using Model.Analytics;
using Model.StreamConnections;
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using ViewModels.CommandArgs;
using ViewModels.CommonObservables;
using ViewModels.DialogsAndWindows.Interfaces;

namespace ViewModels.Overview;

public partial class OverviewMainTabViewModel : ObservableObject, IOverviewMainTabViewModel, IAppTab
{
    private async Task IdentifyDevice(object? args)
    {
        // The command argument is untyped, so anything that is not a ViewDevice is ignored: no
        // command is sent, no dialog is shown and no analytics are reported.
        if (args is not ViewDevice device)
        {
            return;
        }

        try
        {
            await device.Identify();
        }
        catch (EntityLockedException)
        {
            await _navigliDialogService.ShowDialog(builder => builder.WithTitle("Невозможно идентифицировать")
                .WithOkButton());
        }
        catch (CommunicationException e)
        {
            await _navigliDialogService.ShowDialog(builder => builder.WithTitle("Неудача")
                .WithMessage($"Не удалось отправить команду на блок. Ошибка: {e.Exception}")
                .WithPointerMode(PointerMode.Error)
                .WithOkButton());
        }

        // This runs after a success and after either handled exception, so an identify that failed
        // is still counted as one. Any other exception skips it.
        _analyticsService.ReportIdentify(ApplicationPlaceAnalytics.Overview, 1);
    }

    private async Task OnMatrixElementClicked(OverviewMatrixElementClickedCommandArgs args)
    {
        try
        {
            // One connection in WarningInUse is enough: two idle connections and one in use still
            // bring up the confirmation.
            if (args.Connections.Where(pair => pair.Value is RedundantConnectionState.WarningInUse).Any())
            {
                // Предупреждаем, что если мы сейчас попробуем сделать манипуляции на приборе,
                // который что-то пишет, то может получиться неразбериха
                await _navigliDialogService.ShowDialog(b =>
                {
                    // The "no" button only closes the dialog. The command goes out only from the
                    // confirming button.
                    return b.WithTitle("Прибор в аккуратном режиме")
                        .WithMessage("Выбранный прибор в данный момент устанавливает другое соединение. Попытка изменить его текущую конфигурацию может привести к ошибке установки. Вы уверены, что хотите продолжить?")
                        .WithPointerMode(PointerMode.Warning)
                        .WithButton(btn => btn.WithHeader("Нет")
                            .Close(this))
                        .WithButton(btn => btn.WithHeader("ДА!")
                            .ClickOwn(async () =>
                            {
                                args.Device.Identify();

                                // Waits one second before showing the confirmation message.
                                await Task.Delay(1000);
                                _messagesService.ShowInfo("Команда идентификации отправлена");

                                return null;
                            }));
                });
            }
            else
            {
                // A device with no busy connection is identified at once, with no prompt.
                await args.Device.Identify();
                await _messagesService.ShowInfo("Команда идентификации отправлена");
            }

        }
        catch (CommunicationException exception)
        {
            // Covers failures on the direct path and while the warning dialog is awaited.
            await HandleCommunicationException(exception);
        }
    }

    private async Task HandleCommunicationException(CommunicationException exception)
    {
        // The message gives both the failing connection and the full exception text.
        var response = await _navigliDialogService.ShowDialog(builder => builder
            .WithTitle("Ошибка обработки действия")
            .WithMessage($"Не удалось отправить команду на блок {exception.Connection}. Ошибка: {exception}")
            .WithPointerMode(PointerMode.Error)
            .WithOkButton());
    }
} // class OverviewMainTabViewModel
