/*
 * A flyout that shows its content in a TeachingTipFlyoutPresenter, which can draw a chevron. The
 * popup is never light-dismissed, and clicks on its overlay pass through to the content
 * underneath. Constraint adjustment is forced to None, so the popup is not shifted or resized to
 * fit the screen. Content, ContentTemplate and Placement are bound into the presenter, and the
 * chevron is hidden by giving it zero height.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Input;

namespace TelbeVo.Controls.Common
{
    public class TeachingTip : PopupFlyoutBase
    {
        public static readonly StyledProperty<bool> IsVisibleProperty =
            AvaloniaProperty.Register<TeachingTip, bool>(nameof(IsVisible));

        /// <summary>
        /// Defaults to true and is read only in CreatePresenter.
        /// </summary>
        public static readonly StyledProperty<bool> IsTipChevronVisibleProperty =
            AvaloniaProperty.Register<TeachingTip, bool>(nameof(IsTipChevronVisible), defaultValue: true);

        public static readonly StyledProperty<object> ContentProperty =
            AvaloniaProperty.Register<TeachingTip, object>(nameof(Content));

        public static readonly StyledProperty<IDataTemplate> ContentTemplateProperty =
            AvaloniaProperty.Register<TeachingTip, IDataTemplate>(nameof(ContentTemplate));

        static TeachingTip()
        {
            // The coerce callback returns None for any value, so assigning another adjustment to
            // this property has no effect.
            PlacementConstraintAdjustmentProperty.OverrideMetadata<TeachingTip>(
                new StyledPropertyMetadata<Avalonia.Controls.Primitives.PopupPositioning.PopupPositionerConstraintAdjustment>(
                    Avalonia.Controls.Primitives.PopupPositioning.PopupPositionerConstraintAdjustment.None,
                    coerce: (o, v) => Avalonia.Controls.Primitives.PopupPositioning.PopupPositionerConstraintAdjustment.None));
        }

        protected override bool ShowAtCore(Control placementTarget, bool showAtPosition = false)
        {
            // These are set on every show, before the base class opens the popup.
            Popup.IsLightDismissEnabled = false;
            Popup.OverlayDismissEventPassThrough = true;

            return base.ShowAtCore(placementTarget, showAtPosition);
        }

        public bool IsVisible
        {
            get => GetValue<bool>(IsVisibleProperty);
            set => SetValue(IsVisibleProperty, value);
        }

        public bool IsTipChevronVisible
        {
            get => GetValue<bool>(IsTipChevronVisibleProperty);
            set => SetValue(IsTipChevronVisibleProperty, value);
        }

        /// <summary>
        /// Marks Content as the property that receives child content written inside the element in
        /// XAML.
        /// </summary>
        [Avalonia.Metadata.Content]
        public object Content
        {
            get => GetValue<object>(ContentProperty);
            set => SetValue<object>(ContentProperty, value);
        }

        public IDataTemplate ContentTemplate
        {
            get => GetValue<IDataTemplate>(ContentTemplateProperty);
            set => SetValue(ContentTemplateProperty, value);
        }

        protected override Control CreatePresenter()
        {
            // The ! indexer creates bindings, so later changes to Content, ContentTemplate or
            // Placement flow into the presenter.
            var presenter = new TeachingTipFlyoutPresenter()
            {
                [!ContentControl.ContentProperty] = this[!ContentProperty],
                [!ContentControl.ContentTemplateProperty] = this[!ContentTemplateProperty],
                [!TeachingTipFlyoutPresenter.PlacementModeProperty] = this[!PlacementProperty]
            };

            // The flag is read here once, when the presenter is built, rather than bound like the
            // properties above.
            if (!IsTipChevronVisible)
                presenter.ChevronHeight = 0;

            return presenter;
        }
    }
}
