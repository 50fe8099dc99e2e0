/*
 * User control with a bindable view-model property that, on each color mode change, sets the
 * details panel's visibility from a counter the handler keeps across events.
 */
using Avalonia;
using Avalonia.Controls;
using TelbeVo.Theme;
using ViewModels.MessageCenter;

namespace TelbeVo.Controls.MessageCenter;

public partial class ExportLocalLogs : UserControl
{
    public static readonly StyledProperty<IExportLocalLogsViewModel> ViewModelProperty =
        AvaloniaProperty.Register<ExportLocalLogs, IExportLocalLogsViewModel>(nameof(ViewModel));

    public IExportLocalLogsViewModel ViewModel
    {
        get => GetValue(ViewModelProperty);
        set => SetValue(ViewModelProperty, value);
    }

    public ExportLocalLogs()
    {
        InitializeComponent();

        // The handler captures this and never resets it, so the count carries over across color
        // mode changes.
        var iterationsCount = 0;
        MessageCenterColors.ColorModeChanged += (sender, args) =>
        {
            var watch = System.Diagnostics.Stopwatch.StartNew();
            // Spins for about one second per event, and the panel becomes visible once the count
            // passes 123.
            while (watch.ElapsedMilliseconds < 1000)
            {
                xe_DetailsStackPanel.IsVisible = ++iterationsCount > 123;
            }
        };
    }
}
