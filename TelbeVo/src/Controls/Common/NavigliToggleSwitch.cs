/*
 * Two-state switch that slides a panel of knobs to show whether it is checked. The template must
 * supply PART_SwitchKnob and PART_MovingKnobs, which OnApplyTemplate stores. UpdateKnobPos then
 * sets the moving panel's Canvas.Left to zero when the switch is off, or to the knob's width when
 * it is on. The position is refreshed when the template is applied, when IsChecked changes and
 * when the control's bounds change. SuppressChecked turns a click into a plain command invocation
 * that leaves IsChecked untouched.
 */
using Avalonia.Controls;
using Avalonia;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Controls.Shapes;
using Avalonia.Styling;
using Avalonia.Metadata;
using Avalonia.LogicalTree;
using Avalonia.VisualTree;

namespace TelbeVo.Controls.Common
{
    /// <summary>
    /// Represents a switch which can be toggled between two states.
    /// Changes a value of IsChecked property during interaction with a user.
    /// </summary>
    [TemplatePart("PART_SwitchKnob", typeof(Panel), IsRequired = true)]
    [TemplatePart("PART_MovingKnobs", typeof(Panel), IsRequired = true)]
    public partial class NavigliToggleSwitch : ToggleButton
    {
        /// <summary>
        /// Its width supplies the offset for the checked state. Both part fields stay null until
        /// the template is applied.
        /// </summary>
        private Panel? _switchKnob;
        private Panel? _knobsPanel;

        public static readonly StyledProperty<IBrush> ForegroundAccentBrushProperty =
            AvaloniaProperty.Register<NavigliToggleSwitch, IBrush>(nameof(ForegroundAccentBrush));

        public static readonly StyledProperty<IBrush> BackgroundAccentBrushProperty =
            AvaloniaProperty.Register<NavigliToggleSwitch, IBrush>(nameof(BackgroundAccentBrush));

        /// <summary>
        /// When true, clicks run Command without toggling IsChecked, so the checked state changes
        /// only when IsChecked is set directly or through a binding.
        /// </summary>
        public static readonly StyledProperty<bool> SuppressCheckedProperty =
            AvaloniaProperty.Register<NavigliToggleSwitch, bool>(nameof(SuppressChecked));

        public static readonly StyledProperty<object> OnContentProperty =
            AvaloniaProperty.Register<NavigliToggleSwitch, object>(nameof(OnContent));

        public static readonly StyledProperty<object> OffContentProperty =
            AvaloniaProperty.Register<NavigliToggleSwitch, object>(nameof(OffContent));

        public IBrush ForegroundAccentBrush
        {
            get => GetValue(ForegroundAccentBrushProperty);
            set => SetValue(ForegroundAccentBrushProperty, value);
        }

        public IBrush BackgroundAccentBrush
        {
            get => GetValue(BackgroundAccentBrushProperty);
            set => SetValue(BackgroundAccentBrushProperty, value);
        }

        public bool SuppressChecked
        {
            get => GetValue(SuppressCheckedProperty);
            set => SetValue(SuppressCheckedProperty, value);
        }

        public object OnContent
        {
            get => GetValue(OnContentProperty);
            set => SetValue(OnContentProperty, value);
        }

        public object OffContent
        {
            get => GetValue(OffContentProperty);
            set => SetValue(OffContentProperty, value);
        }

        protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
        {
            base.OnApplyTemplate(e);
            _switchKnob = e.NameScope.Get<Panel>("PART_SwitchKnob");
            _knobsPanel = e.NameScope.Get<Panel>("PART_MovingKnobs");

            // An indeterminate (null) IsChecked leaves the panel where it is here, whereas
            // OnPropertyChanged treats null as unchecked and moves the panel to zero.
            if (IsChecked.HasValue)
            {
                UpdateKnobPos(IsChecked.Value);
            }
        }

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
        {
            base.OnPropertyChanged(change);

            // Bounds is included so the offset is re-read from the knob after the control is
            // resized. For example, if the knob has grown from 20 to 24 pixels wide, a checked
            // switch moves its panel from Canvas.Left 20 to 24.
            if (change.Property == IsCheckedProperty || change.Property == BoundsProperty)
            {
                UpdateKnobPos(IsChecked.GetValueOrDefault());
            }
        }

        protected override void OnClick()
        {
            // Skipping base.OnClick skips the toggle, so IsChecked stays the same. The command
            // still runs only when CanExecute allows it.
            if (SuppressChecked)
            {
                if (Command != null && Command.CanExecute(CommandParameter))
                {
                    Command.Execute(CommandParameter);
                }
            }
            else
            {
                base.OnClick();
            }
        }

        private void UpdateKnobPos(bool value)
        {
            // Property changes can arrive before the template is applied, when no parts are stored
            // yet.
            if (_switchKnob == null || _knobsPanel == null)
            {
                return;
            }

            if (value)
            {
                Canvas.SetLeft(_knobsPanel, _switchKnob.Bounds.Width);
            }
            else
            {
                Canvas.SetLeft(_knobsPanel, 0.0);
            }
        }
    }
}
