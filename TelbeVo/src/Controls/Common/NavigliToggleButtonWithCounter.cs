/*
 * Extends the icon toggle button with a counter badge, sharing the counter, template, visibility
 * and accent brush properties with NavigliButtonWithCounter through AddOwner. Each class keeps its
 * own private UpdatePseudoClasses. Because these overrides call the base first, the base flags
 * :hasIcon and :hasContent are refreshed before this class sets :hasCounter. The counter flag is
 * recomputed when the template is applied and whenever Counter or IsCounterVisible changes.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Controls.Templates;
using Avalonia.LogicalTree;
using Avalonia.Media;
using Avalonia.Metadata;
using Avalonia.Styling;
using Avalonia.VisualTree;

namespace TelbeVo.Controls.Common
{
    [PseudoClasses(":hasCounter")]
    public partial class NavigliToggleButtonWithCounter : NavigliToggleButton
    {
        private const string _hasCounterClass = ":hasCounter";

        public static readonly StyledProperty<object> CounterProperty =
            NavigliButtonWithCounter.CounterProperty.AddOwner<NavigliToggleButtonWithCounter>();

        public static readonly StyledProperty<IDataTemplate> CounterTemplateProperty =
            NavigliButtonWithCounter.CounterTemplateProperty.AddOwner<NavigliToggleButtonWithCounter>();

        public static readonly StyledProperty<bool> IsCounterVisibleProperty =
            NavigliButtonWithCounter.IsCounterVisibleProperty.AddOwner<NavigliToggleButtonWithCounter>();

        public static readonly StyledProperty<IBrush> ForegroundAccentBrushProperty =
            NavigliButtonWithCounter.ForegroundAccentBrushProperty.AddOwner<NavigliToggleButtonWithCounter>();

        public static readonly StyledProperty<IBrush> BackgroundAccentBrushProperty =
            NavigliButtonWithCounter.BackgroundAccentBrushProperty.AddOwner<NavigliToggleButtonWithCounter>();

        public object Counter
        {
            get => GetValue(CounterProperty);
            set => SetValue(CounterProperty, value);
        }

        public IDataTemplate CounterTemplate
        {
            get => GetValue(CounterTemplateProperty);
            set => SetValue(CounterTemplateProperty, value);
        }

        public bool IsCounterVisible
        {
            get => GetValue(IsCounterVisibleProperty);
            set => SetValue(IsCounterVisibleProperty, value);
        }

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

        protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
        {
            // Calling the base first keeps :hasIcon and :hasContent current. Without it, those
            // flags would not be recomputed after a new template is applied.
            base.OnApplyTemplate(e);
            UpdatePseudoClasses();
        }

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
        {
            // The base call handles IconPath and Content changes, and this override adds only the
            // counter-related properties.
            base.OnPropertyChanged(change);

            // The accent brushes and CounterTemplate do not affect the flag, so changes to them
            // are ignored here.
            if (change.Property == CounterProperty || change.Property == IsCounterVisibleProperty)
            {
                UpdatePseudoClasses();
            }
        }

        private void UpdatePseudoClasses()
        {
            // Both conditions must hold. Counter = 0 with IsCounterVisible true sets :hasCounter
            // because a boxed zero is not null, while Counter = null clears it even when the
            // counter is marked visible.
            PseudoClasses.Set(_hasCounterClass, Counter != null && IsCounterVisible);
        }
    }
}
