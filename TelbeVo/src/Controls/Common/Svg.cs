/*
 * Wraps an Avalonia.Svg.Skia.Svg presenter and tints the drawing with the control's Foreground. A
 * solid-color foreground becomes a CSS rule that fills every path element. That rule is stored in
 * CurrentCss and reaches the presenter through a template binding, alongside the border,
 * background, padding and Path properties. If the brush is an AvaloniaObject, its PropertyChanged
 * event is followed so later Color edits rewrite the CSS. The subscription starts on Loaded and on
 * Foreground changes and is dropped on Unloaded. The presenter is disabled and not hit-testable,
 * so input goes to this control.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.LogicalTree;
using Avalonia.Media;
using Avalonia.Styling;

namespace TelbeVo.Controls.Common
{
    [TemplatePart("PART_SvgPresenter", typeof(Avalonia.Svg.Skia.Svg), IsRequired = true)]
    public class Svg : TemplatedControl
    {
        public static readonly StyledProperty<string> PathProperty = AvaloniaProperty.Register<Svg, string>(nameof(Path));

        /// <summary>
        /// Direct property backed by _currentCss; it holds the generated fill rule, or null when no
        /// solid color applies.
        /// </summary>
        public static readonly DirectProperty<Svg, string> CurrentCssProperty = AvaloniaProperty.RegisterDirect<Svg, string>(nameof(CurrentCss), o => o.CurrentCss);

        /// <summary>
        /// Passed to the presenter's constructor when the template is built; it stays null when the
        /// parameterless constructor is used.
        /// </summary>
        private readonly Uri _baseUri;
        /// <summary>
        /// The brush whose PropertyChanged handler is attached; it is kept so the handler can be
        /// removed and so the same brush is not subscribed twice.
        /// </summary>
        private AvaloniaObject _observedBrush;

        private string _currentCss;

        public Svg()
        {
        }

        public Svg(Uri baseUri)
        {
            _baseUri = baseUri;
        }

        /// <summary>
        /// Used from XAML markup: it takes the base URI from the IUriContext service when one is
        /// provided, else the fixed avares URI given here.
        /// </summary>
        public Svg(IServiceProvider serviceProvider)
            : this((serviceProvider.GetService(typeof(Avalonia.Markup.Xaml.IUriContext)) as Avalonia.Markup.Xaml.IUriContext)?.BaseUri ?? new Uri("avares://TelbeVo/"))
        {
        }

        static Svg()
        {
            // Each instance gets its own presenter, built with that instance's _baseUri. Template
            // bindings mirror the listed properties, including Path and CurrentCss, onto it.
            TemplateProperty.OverrideDefaultValue<Svg>(new FuncControlTemplate((o, e) => new Avalonia.Svg.Skia.Svg(((Svg)o)._baseUri)
            {
                Name = "PART_SvgPresenter",
                EnableCache = true,

                [~BackgroundProperty] = new TemplateBinding(BackgroundProperty),
                [~BackgroundSizingProperty] = new TemplateBinding(BackgroundSizingProperty),
                [~BorderBrushProperty] = new TemplateBinding(BorderBrushProperty),
                [~BorderThicknessProperty] = new TemplateBinding(BorderThicknessProperty),
                [~CornerRadiusProperty] = new TemplateBinding(CornerRadiusProperty),
                [~PaddingProperty] = new TemplateBinding(PaddingProperty),

                [~Avalonia.Svg.Skia.Svg.PathProperty] = new TemplateBinding(PathProperty),
                [~Avalonia.Svg.Skia.Svg.CurrentCssProperty] = new TemplateBinding(CurrentCssProperty),

            }.RegisterInNameScope(e)));
        }

        protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
        {
            base.OnApplyTemplate(e);

            var svg = e.NameScope.Get<Avalonia.Svg.Skia.Svg>("PART_SvgPresenter");
            // Disabling the presenter and turning off its hit testing keeps pointer input on this
            // templated control instead of the inner part.
            svg.IsEnabled = false;
            svg.IsHitTestVisible = false;
        }

        protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e)
        {
            base.OnAttachedToVisualTree(e);

            // SetAndRaise only notifies on a change, so setting null and then the old value forces
            // the presenter to reapply the same CSS after reattachment.
            var currentCss = CurrentCss;
            CurrentCss = null;
            CurrentCss = currentCss;
        }

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            if (e.Property == ForegroundProperty)
            {
                SubscribeToAndApplyBrush(e.NewValue);
            }
        }

        protected override void OnUnloaded(Avalonia.Interactivity.RoutedEventArgs e)
        {
            base.OnUnloaded(e);

            UnsubscribeFromObservedBrush();
        }

        protected override void OnLoaded(Avalonia.Interactivity.RoutedEventArgs e)
        {
            base.OnLoaded(e);

            // Unload cleared _observedBrush, so the same brush passes the equality check here and
            // is subscribed again.
            SubscribeToAndApplyBrush(Foreground);
        }

        private void SubscribeToAndApplyBrush(object brush)
        {
            // Returns early when this brush is already observed. Brushes that are not
            // AvaloniaObjects are never stored, so they are reprocessed on every call.
            if (brush == _observedBrush)
                return;

            UnsubscribeFromObservedBrush();

            if (brush is IBrush b)
            {
                if (b is AvaloniaObject observedBrush)
                {
                    observedBrush.PropertyChanged += OnBrushPropertyChanged;
                    _observedBrush = observedBrush;
                }

                // Non-solid brushes, such as gradients, yield no color, so CurrentCss becomes
                // null.
                CurrentCss = BrushToCssFill(b);
            }
            else
            {
                CurrentCss = null;
            }
        }

        private void OnBrushPropertyChanged(object sender, AvaloniaPropertyChangedEventArgs e)
        {
            if (e.Property == SolidColorBrush.ColorProperty)
            {
                // Only a solid brush's Color change is handled; the boxed Color in NewValue
                // unboxes to Color?.
                CurrentCss = ColorToCssFill((e.NewValue as Color?));
            }
        }

        private static string BrushToCssFill(IBrush b)
        {
            var color = ColorFromBrush(b);
            return ColorToCssFill(color);
        }

        private static string ColorToCssFill(Color? color)
        {
            if (!color.HasValue)
                return null;

            var c = color.Value;
            // FromArgb gives an unnamed color, so ToHtml returns #RRGGBB without alpha: A=128,
            // R=255, G=0, B=0 gives "#FF0000".
            string hex = System.Drawing.ColorTranslator.ToHtml(System.Drawing.Color.FromArgb(c.A, c.R, c.G, c.B));

            // Doubled braces are literal braces, so the example above becomes path{fill:#FF0000;}.
            var path = $"path{{fill:{hex};}}";

            return path;
        }

        private static Color? ColorFromBrush(IBrush brush)
        {
            // Returns null for a null brush or for any brush that is not an ISolidColorBrush.
            return (brush as ISolidColorBrush)?.Color;
        }

        private void UnsubscribeFromObservedBrush()
        {
            if (_observedBrush is not null)
            {
                _observedBrush.PropertyChanged -= OnBrushPropertyChanged;
            }

            _observedBrush = null;
        }

        public string Path
        {
            get => GetValue(PathProperty);
            set => SetValue(PathProperty, value);
        }

        public string CurrentCss
        {
            get => _currentCss;
            set => SetAndRaise(CurrentCssProperty, ref _currentCss, value);
        }
    }
}
