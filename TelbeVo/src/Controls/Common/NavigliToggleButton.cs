/*
 * Toggle button that can show an icon beside its content and exposes two pseudo-classes for styles
 * to react to. The icon properties are shared with NavigliButton through AddOwner, so both
 * controls use the same property identity and default values. Whenever the template is applied or
 * IconPath or Content changes, UpdatePseudoClasses recomputes both flags from the current values,
 * so templates can hide the icon or content area when it is empty.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.LogicalTree;
using Avalonia.Media;
using Avalonia.Metadata;
using Avalonia.Styling;
using Avalonia.VisualTree;

namespace TelbeVo.Controls.Common
{
    [PseudoClasses(":hasIcon", ":hasContent")]
    public partial class NavigliToggleButton : ToggleButton
    {
        private const string _hasIconClass = ":hasIcon";
        private const string _hasContentClass = ":hasContent";

        public static readonly StyledProperty<string> IconPathProperty =
            NavigliButton.IconPathProperty.AddOwner<NavigliToggleButton>();

        public static readonly StyledProperty<double> IconWidthProperty =
            NavigliButton.IconWidthProperty.AddOwner<NavigliToggleButton>();

        public static readonly StyledProperty<double> IconHeightProperty =
            NavigliButton.IconHeightProperty.AddOwner<NavigliToggleButton>();

        public static readonly StyledProperty<IBrush> IconBrushProperty =
            NavigliButton.IconBrushProperty.AddOwner<NavigliToggleButton>();

        public string IconPath
        {
            get => GetValue(IconPathProperty);
            set => SetValue(IconPathProperty, value);
        }

        public double IconWidth
        {
            get => GetValue(IconWidthProperty);
            set => SetValue(IconWidthProperty, value);
        }

        public double IconHeight
        {
            get => GetValue(IconHeightProperty);
            set => SetValue(IconHeightProperty, value);
        }

        public IBrush IconBrush
        {
            get => GetValue(IconBrushProperty);
            set => SetValue(IconBrushProperty, value);
        }

        protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
        {
            base.OnApplyTemplate(e);
            UpdatePseudoClasses();
        }

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
        {
            base.OnPropertyChanged(change);

            // Only these two properties feed the pseudo-classes, so changes to the icon size or
            // brush need no recomputation.
            if (change.Property == IconPathProperty || change.Property == ContentProperty)
            {
                UpdatePseudoClasses();
            }
        }

        private void UpdatePseudoClasses()
        {
            // Any non-null Content, even an empty string, sets :hasContent.
            PseudoClasses.Set(_hasContentClass, Content != null);
            // A path made only of spaces counts as no icon, so " " clears :hasIcon just as null
            // does.
            PseudoClasses.Set(_hasIconClass, !string.IsNullOrWhiteSpace(IconPath));
        }
    }
}
