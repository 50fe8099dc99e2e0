/*
 * A templated control for choosing a clock-domain leader. It turns its group, leader state and
 * frequency flag into two pseudo-classes for styling. It also passes clicks on the templated
 * PART_Button to Command. After Command runs, it opens the flyout attached to that button, unless
 * the command's task returned false or an exception was thrown. The pseudo-classes are recomputed
 * when the template is applied and whenever one of their three input properties changes.
 * OnFlyoutButtonClicked combines the device in CommandParameter with the clicked ClockSource into
 * arguments for FlyoutCommand.
 */
using System;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;
using Avalonia.Interactivity;
using Avalonia.LogicalTree;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Avalonia;
using CommunityToolkit.Mvvm.Input;
using Model.Controller;
using ViewModels.CommandArgs;
using ViewModels.CommonObservables;

namespace TelbeVo.Controls.Common;

[PseudoClasses(_pcIsInAGroup, _pcCannotBeALeaderForFrequency)]
public partial class LeaderButton : TemplatedControl
{
    /// <summary>
    /// Set when Group holds any non-whitespace text. Cleared when Group is empty, whitespace or
    /// null.
    /// </summary>
    private const string _pcIsInAGroup = ":isInAGroup";

    public LeaderButton()
    {
        InitializeComponent();
    }

    public static readonly StyledProperty<ClockDomainLeaderState> LeaderStateProperty = 
    AvaloniaProperty.Register<LeaderButton, ClockDomainLeaderState>(nameof(LeaderState));

    public ClockDomainLeaderState LeaderState
    {
        get => GetValue(LeaderStateProperty);
        set => SetValue(LeaderStateProperty, value);
    }

    public static readonly StyledProperty<bool> CanBeALeaderForSelectedFrequencyProperty = AvaloniaProperty.Register<LeaderButton, bool>(nameof(CanBeALeaderForSelectedFrequency));

    public bool CanBeALeaderForSelectedFrequency
    {
        get => GetValue(CanBeALeaderForSelectedFrequencyProperty);
        set => SetValue(CanBeALeaderForSelectedFrequencyProperty, value);
    }


    public static readonly StyledProperty<string> GroupProperty = AvaloniaProperty.Register<LeaderButton, string>(
        nameof(Group), "");

    public string Group
    {
        get => GetValue(GroupProperty);
        set => SetValue(GroupProperty, value);
    }

    /// <summary>
    /// Computed in InvalidatePseudoClasses from LeaderState and CanBeALeaderForSelectedFrequency.
    /// </summary>
    private const string _pcCannotBeALeaderForFrequency = ":cannotBeALeaderForFrequency";
    public static readonly StyledProperty<bool> IsLockedToMediaStreamProperty =
        AvaloniaProperty.Register<LeaderButton, bool>(nameof(IsLockedToMediaStream));

    public bool IsLockedToMediaStream
    {
        get => GetValue(IsLockedToMediaStreamProperty);
        set => SetValue(IsLockedToMediaStreamProperty, value);
    }


    public static readonly StyledProperty<ICommand?> CommandProperty = AvaloniaProperty.Register<LeaderButton, ICommand?>(
        nameof(Command));

    public ICommand? Command
    {
        get => GetValue(CommandProperty);
        set => SetValue(CommandProperty, value);
    }

    public static readonly StyledProperty<object?> CommandParameterProperty =
        AvaloniaProperty.Register<LeaderButton, object?>(nameof(CommandParameter));

    public object? CommandParameter
    {
        get => GetValue(CommandParameterProperty);
        set => SetValue(CommandParameterProperty, value);
    }

    public static readonly StyledProperty<IEnumerable<ClockSource>?> SelectableClockSourcesProperty =
        AvaloniaProperty.Register<LeaderButton, IEnumerable<ClockSource>?>(nameof(SelectableClockSources));
    
    public IEnumerable<ClockSource>? SelectableClockSources
    {
        get => GetValue(SelectableClockSourcesProperty);
        set => SetValue(SelectableClockSourcesProperty, value);
    }

    public static readonly StyledProperty<ICommand?> FlyoutCommandProperty =
        AvaloniaProperty.Register<LeaderButton, ICommand?>(nameof(FlyoutCommand));

    public ICommand? FlyoutCommand
    {
        get => GetValue(FlyoutCommandProperty);
        set => SetValue(FlyoutCommandProperty, value);
    }

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs e)
    {
        base.OnPropertyChanged(e);

        // Only the properties read by InvalidatePseudoClasses trigger a recompute. A change to
        // IsLockedToMediaStream, for example, leaves the pseudo-classes alone.
        if (e.Property == GroupProperty
            || e.Property == CanBeALeaderForSelectedFrequencyProperty
            || e.Property == LeaderStateProperty)
        {
            InvalidatePseudoClasses();
        }
    }

    /// <summary>
    /// Worked cases for the frequency flag: CanBeALeader with CanBeALeaderForSelectedFrequency
    /// false sets it, and with it true clears it. CannotBeALeader sets it. Any other LeaderState
    /// clears it.
    /// </summary>
    private void InvalidatePseudoClasses()
    {
            PseudoClasses.Set(_pcIsInAGroup, !string.IsNullOrWhiteSpace(Group));

        bool cannotBeALeader;
        switch (LeaderState)
        {
            // For CanBeALeader the flag depends on the selected frequency: set when this system
            // cannot lead at it. Returns early so the shared Set below is not reached.
            case ClockDomainLeaderState.CanBeALeader:
                // isSelectable is true exactly when this system cannot lead at the selected
                // frequency.
                bool isSelectable = !CanBeALeaderForSelectedFrequency;
                PseudoClasses.Set(_pcCannotBeALeaderForFrequency, isSelectable);
                return;
            // CannotBeALeader always marks the button as unable to lead, whatever the frequency.
            case ClockDomainLeaderState.CannotBeALeader:
                cannotBeALeader = true;
                break;
            default:
                cannotBeALeader = false;
                break;
        }

        PseudoClasses.Set(_pcCannotBeALeaderForFrequency, cannotBeALeader);
    }

    private Button? _button;

    protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
    {
        base.OnApplyTemplate(e);
        // Applies values that were set before the template existed, since OnPropertyChanged only
        // catches later changes.
        InvalidatePseudoClasses();

        // Detaches from the button of a previous template, so a re-applied template leaves no
        // handler on the old part.
        if (_button != null)
        {
            _button.Click -= new EventHandler<RoutedEventArgs>(this.OnButtonClicked);
        }

        // Get requires the template to contain a Button named PART_Button.
        _button = e.NameScope.Get<Button>("PART_Button");
        _button.Click += new EventHandler<RoutedEventArgs>(this.OnButtonClicked);
    }

    /// <summary>
    /// Because this handler is async void, the catch below keeps exceptions from the command off
    /// the UI dispatcher. A failure marks the click handled and skips the flyout.
    /// </summary>
    private async void OnButtonClicked(object? sender, RoutedEventArgs e)
    {
        try
        {
            if (Command == null)
            {
                return;
            }

            Command.Execute(CommandParameter);

            // An IAsyncRelayCommand exposes the task started by Execute. Other commands, or a null
            // ExecutionTask, are treated as already complete.
            var currentTask = (Command as IAsyncRelayCommand)?.ExecutionTask ?? Task.CompletedTask;
            await currentTask;

            // Only a Task<bool> that returned false stops the flyout. A plain Task or a true
            // result goes on to open it.
            if (currentTask is Task<bool> { Result: false })
            {
                return;
            }

            if (_button == null)
            {
                return;
            }

            // Opens the flyout attached to the templated button.
            FlyoutBase.ShowAttachedFlyout(_button);
            e.Handled = true;
        }
        catch
        {
            e.Handled = true;
        }
    }
    private void OnFlyoutButtonClicked(object? sender, RoutedEventArgs e)
    {
        if (FlyoutCommand == null)
        {
            return; // Do nothing
        }

        var button = sender as Button;

        if (button == null)
        {
            return; //Do nothing
        }

        // Ignores buttons whose nearest LeaderButton ancestor in the logical tree is another
        // instance, so each LeaderButton acts only on its own flyout content.
        if (button.FindLogicalAncestorOfType<LeaderButton>() != this)
        {
            return; // Do nothing
        }

        // The clicked button's DataContext must be a ClockSource, and CommandParameter must be an
        // ObservableDevice. If either is missing, the click does nothing.
        var observableDevice = CommandParameter as ObservableDevice;
        var outBandClockSource = button.DataContext as ClockSource;
        
        if (observableDevice == null || outBandClockSource == null)
        {
            return; // Do nothing
        }
        
        FlyoutCommand.Execute(new SelectClockSourceCommandArgs(observableDevice, outBandClockSource));
    }
}
