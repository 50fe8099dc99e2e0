/*
 * Templated control for design previews that wraps Content in a generated DataTemplate and, once
 * its template is applied, wires level handling and tooltips into a fixed set of named
 * ContentPresenters. Setting Content or DataType rebuilds PreviewTemplate, which raises a change
 * notification so the control template can pick up the new template. OnApplyTemplate looks up
 * light and dark presenters, each in a normal and a disabled variant. Each presenter it finds gets
 * LevelUtils.InheritLevels over its AutoLevel descendants. Those descendants also get a tooltip
 * listing their style classes, unless AutoLevelToolTip is false.
 */
using System;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.VisualTree;
using TelbeVo.Utils;

namespace TelbeVo.XamlUtils.DesignData;

public class PreviewHelper : TemplatedControl
{
    /// <summary>
    /// Read-only outside the class: the getter is the only accessor registered, and the value
    /// changes only through the private setter below.
    /// </summary>
    public static readonly DirectProperty<PreviewHelper, IDataTemplate?> PreviewTemplateProperty
        = AvaloniaProperty.RegisterDirect<PreviewHelper, IDataTemplate?>(
            nameof(PreviewTemplate),
            o => o.PreviewTemplate);

    public static readonly StyledProperty<bool> PreviewDisabledStateProperty =
        AvaloniaProperty.Register<PreviewHelper, bool>(nameof(PreviewDisabledState));

    /// <summary>
    /// Both theme flags default to true.
    /// </summary>
    public static readonly StyledProperty<bool> IsLightModeShownProperty =
        AvaloniaProperty.Register<PreviewHelper, bool>(nameof(IsLightModeShown), true);

    public static readonly StyledProperty<bool> IsDarkModeShownProperty =
        AvaloniaProperty.Register<PreviewHelper, bool>(nameof(IsDarkModeShown), true);

    public static readonly StyledProperty<bool> PreviewLevelsProperty =
        AvaloniaProperty.Register<PreviewHelper, bool>(nameof(PreviewLevels));

    /// <summary>
    /// Defaults to true, unlike PreviewLevels, which defaults to false.
    /// </summary>
    public static readonly StyledProperty<bool> PreviewLevelsIncludeTipProperty =
        AvaloniaProperty.Register<PreviewHelper, bool>(nameof(PreviewLevelsIncludeTip), true);

    private object? _content;
    private Type? _dataType;
    private IDataTemplate? _previewTemplate;

    /// <summary>
    /// Attached flag, false by default, that marks a descendant of a named presenter for level
    /// inheritance and tooltip handling.
    /// </summary>
    public static readonly AttachedProperty<bool> AutoLevelProperty =
        AvaloniaProperty.RegisterAttached<PreviewHelper, StyledElement, bool>("AutoLevel");

    /// <summary>
    /// Defaults to true, so any AutoLevel element gets a class-name tooltip unless it sets this to
    /// false.
    /// </summary>
    public static readonly AttachedProperty<bool> AutoLevelToolTipProperty =
        AvaloniaProperty.RegisterAttached<PreviewHelper, StyledElement, bool>("AutoLevelToolTip", true);

    public bool PreviewDisabledState
    {
        set => SetValue(PreviewDisabledStateProperty, value);
        get => GetValue(PreviewDisabledStateProperty);
    }

    public bool IsLightModeShown
    {
        set => SetValue(IsLightModeShownProperty, value);
        get => GetValue(IsLightModeShownProperty);
    }

    public bool IsDarkModeShown
    {
        set => SetValue(IsDarkModeShownProperty, value);
        get => GetValue(IsDarkModeShownProperty);
    }

    public bool PreviewLevels
    {
        set => SetValue(PreviewLevelsProperty, value);
        get => GetValue(PreviewLevelsProperty);
    }

    public bool PreviewLevelsIncludeTip
    {
        set => SetValue(PreviewLevelsIncludeTipProperty, value);
        get => GetValue(PreviewLevelsIncludeTipProperty);
    }

    public IDataTemplate? PreviewTemplate
    {
        // SetAndRaise stores the value in _previewTemplate and raises the property change only
        // when the value differs.
        private set => SetAndRaise(PreviewTemplateProperty, ref _previewTemplate, value);

        get => _previewTemplate;
    }

    public object? Content
    {
        set
        {
            _content = value;
            // Each assignment builds a new template, so setting DataType and then Content creates
            // two templates, and only the last one reflects both values.
            InalidatePreviewTemplate();
        }

        get => _content;
    }

    public Type? DataType
    {
        set
        {
            _dataType = value;
            InalidatePreviewTemplate();
        }

        get => _dataType;
    }

    /// <summary>
    /// Builds a new DataTemplate from the current DataType and Content rather than mutating the old
    /// one, so the reference change is what triggers the notification.
    /// </summary>
    private void InalidatePreviewTemplate()
    {
        PreviewTemplate = new DataTemplate
        {
            DataType = DataType,
            Content = Content
        };
    }

    protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
    {
        base.OnApplyTemplate(e);

        // Light-theme presenter names are bare; dark-theme ones carry a leading "D". Each level
        // also has a "disabled" variant, giving 16 names in all.
        AddAutoLevelHandling(e.NameScope,
        [
            // LIGHT THEME
            "Presenter3", "Presenter3disabled",
            "Presenter1", "Presenter1disabled",
            "Presenter0", "Presenter0disabled",
            "PresenterTip", "PresenterTipdisabled",

            // DARK THEME
            "DPresenter3", "DPresenter3disabled",
            "DPresenter1", "DPresenter1disabled",
            "DPresenter0", "DPresenter0disabled",
            "DPresenterTip", "DPresenterTipdisabled"
        ]);
    }

    /// <summary>
    /// Names that are not found in the scope are skipped, so a control template may define any
    /// subset of these presenters.
    /// </summary>
    private static void AddAutoLevelHandling(INameScope scope, string[] names)
    {
        foreach (string name in names)
        {
            var cp = scope.Find<ContentPresenter>(name);

            if (cp is null)
            {
                continue;
            }

            // Applying the presenter's template first creates its content, so the
            // visual-descendant queries below have elements to search.
            cp.ApplyTemplate();

            // A delegate is passed rather than a list, so the AutoLevel descendants are queried
            // again each time it is invoked instead of being fixed at this point.
            LevelUtils.InheritLevels(cp, () => cp.GetVisualDescendants().Where(GetAutoLevel));

            foreach (Visual visual in cp.GetVisualDescendants()
                         .Where(GetAutoLevel)
                         .Where(GetAutoLevelToolTip))
            {
                // Each matching visual is treated as a Control so that its tooltip and Classes can
                // be accessed.
                var control = (Control)visual;

                // The tooltip text is the element's class names joined by spaces; e.g. classes
                // "level1" and "tip" show "level1 tip".
                ToolTip.SetTip(control, string.Join(' ', control.Classes));

                ToolTip.SetShowOnDisabled(control, true);
                // The tip shows even on disabled controls, so the disabled-variant presenters get
                // it too, after a delay of 2000 milliseconds.
                ToolTip.SetShowDelay(control, 2000);

                // Recomputes the tip on every class change so the tooltip tracks classes added or
                // removed later.
                control.Classes.CollectionChanged += (_, _) => ToolTip.SetTip(control, string.Join(' ', control.Classes));
            }
        }
    }

    /// <summary>
    /// Passed as a predicate to Where above, so its signature must take a StyledElement and return
    /// bool.
    /// </summary>
    public static bool GetAutoLevel(StyledElement obj)
    {
        return obj.GetValue(AutoLevelProperty);
    }

    // Helper method for attached property AutoLevel
    public static void SetAutoLevel(StyledElement obj, bool value)
    {
        obj.SetValue(AutoLevelProperty, value);
    }

    public static bool GetAutoLevelToolTip(StyledElement obj)
    {
        return obj.GetValue(AutoLevelToolTipProperty);
    }

    // Helper method for attached property AutoLevelToolTip
    public static void SetAutoLevelToolTip(StyledElement obj, bool value)
    {
        obj.SetValue(AutoLevelToolTipProperty, value);
    }
}
