/*
 * Detects when a user's pointer press or key press changes the selected tab, and finds the content
 * of the visible tab. Tunnel handlers record the strip's SelectedIndex before the strip handles
 * the input. Bubble handlers then compare that index with the current one. If the index changed
 * and the event was handled, they raise SelectedTabClicked with a flag telling pointer input from
 * keyboard input. The field holding the recorded index is reset after every bubble pass.
 */
using System;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.VisualTree;
using ViewModels.DialogsAndWindows.Interfaces;

namespace TelbeVo.Controls.MainWindow;

public partial class AppTabsControl : UserControl
{
    public static readonly StyledProperty<IMainWindowViewModel> ViewModelProperty =
        AvaloniaProperty.Register<AppTabsControl, IMainWindowViewModel>(nameof(ViewModel));

    public IMainWindowViewModel ViewModel
    {
        get => GetValue(ViewModelProperty);
        set => SetValue(ViewModelProperty, value);
    }

    /// <summary>
    /// Holds the index recorded in the tunnel phase, or -1 once a bubble pass has used it.
    /// </summary>
    private int _prePressSelectedIndex;

    private event EventHandler<AppTabsControlSelectionChangedEventArgs>? SelectedTabClicked;

    public AppTabsControl()
    {
        InitializeComponent();

        // The final true also delivers events that are already handled, which matters because the
        // strip marks input as handled while it changes the selection.
        MainWindowTabsStrip.AddHandler(
            InputElement.PointerPressedEvent,
            MainWindowTabsStrip_OnUserInteraction_Tunnel,
            RoutingStrategies.Tunnel,
            true
        );

        MainWindowTabsStrip.AddHandler(
            InputElement.KeyDownEvent,
            MainWindowTabsStrip_OnUserInteraction_Tunnel,
            RoutingStrategies.Tunnel,
            true
        );

        MainWindowTabsStrip.AddHandler(
            InputElement.PointerPressedEvent,
            MainWindowTabsStrip_OnUserInteraction_Bubble,
            RoutingStrategies.Direct | RoutingStrategies.Bubble,
            true
        );

        MainWindowTabsStrip.AddHandler(
            InputElement.KeyDownEvent,
            MainWindowTabsStrip_OnUserInteraction_Bubble,
            RoutingStrategies.Direct | RoutingStrategies.Bubble,
            true
        );
    }

    private void MainWindowTabsStrip_OnUserInteraction_Tunnel(object? _, RoutedEventArgs eventArgs)
    {
        _prePressSelectedIndex = MainWindowTabsStrip.SelectedIndex;
    }

    private void MainWindowTabsStrip_OnUserInteraction_Bubble(object? _, RoutedEventArgs eventArgs)
    {
        // For example, tab 0 is selected and the user clicks tab 2: the tunnel phase records 0,
        // the strip handles the press and selects 2, and this check sees 0 != 2 with Handled set,
        // so the event is raised.
        if (_prePressSelectedIndex == MainWindowTabsStrip.SelectedIndex || !eventArgs.Handled)
        {
            _prePressSelectedIndex = -1;
            return;
        }

        // The argument is true for pointer input and false for keyboard input.
        if (eventArgs is PointerPressedEventArgs)
            SelectedTabClicked?.Invoke(this, new AppTabsControlSelectionChangedEventArgs(true));
        else if (eventArgs is KeyEventArgs)
            SelectedTabClicked?.Invoke(this, new AppTabsControlSelectionChangedEventArgs(false));

        _prePressSelectedIndex = -1;
    }

    public Control? GetSelectedTabContent()
    {
        // The visible container is taken to be the selected tab, and this is null if no realized
        // container is visible.
        Control? container = MainWindowTabsContent.GetRealizedContainers()
            .FirstOrDefault(x => x.IsEffectivelyVisible);

        if (container is not ContentPresenter presenter)
            return container;

        // First() throws if the presenter has no visual child.
        return presenter.GetVisualChildren().Cast<Control>().First();
    }
}
