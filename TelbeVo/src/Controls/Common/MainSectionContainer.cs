/*
 * A templated Avalonia content control that wraps its main content with a header, a footer and a
 * tray of action controls, exposing each as a property for the control template to bind to. It
 * owns the action collection itself and keeps the `:emptyActions` pseudo-class in step with that
 * collection's item count, so styles can react when no actions are present. After a template is
 * applied it looks up the header container part and exposes it through `HeaderContainer`.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;

namespace TelbeVo.Controls.Common;

/// <summary>
/// Declaring the pseudo-class lets styles target `:emptyActions`, which is present exactly while
/// `ActionControls` holds no items.
/// </summary>
[PseudoClasses(_pcEmptyActions)]
[TemplatePart("PART_MainSectionHeaderContainer", typeof(Control), IsRequired = true)]
public class MainSectionContainer : ContentControl
{
    private const string _pcEmptyActions = ":emptyActions";
    
    /// <summary>
    /// Created once in the constructor and never replaced, so callers change the actions by adding
    /// or removing items rather than assigning a new collection.
    /// </summary>
    private readonly Avalonia.Controls.Controls _actionControls;

    /// <summary>
    /// Null until a template is applied, and `Find` also gives null if the applied template lacks
    /// the named part.
    /// </summary>
    private Control _headerContainer;
    
    
    public static readonly StyledProperty<object> HeaderProperty =
        AvaloniaProperty.Register<MainSectionContainer, object>(nameof(Header));

    public static readonly StyledProperty<IDataTemplate> HeaderTemplateProperty =
        AvaloniaProperty.Register<MainSectionContainer, IDataTemplate>(nameof(HeaderTemplate));

    public static readonly StyledProperty<double> HeaderMinWidthProperty =
        AvaloniaProperty.Register<MainSectionContainer, double>(nameof(HeaderMinWidth));

    /// <summary>
    /// Only a getter is registered, so bindings and markup can read the collection but cannot
    /// assign it.
    /// </summary>
    public static readonly DirectProperty<MainSectionContainer, Avalonia.Controls.Controls> ActionControlsProperty =
        AvaloniaProperty.RegisterDirect<MainSectionContainer, Avalonia.Controls.Controls>(
            nameof(ActionControls),
            m => m.ActionControls
        );

    /// <summary>
    /// Defaults to true, so the actions tray is enabled unless turned off.
    /// </summary>
    public static readonly StyledProperty<bool> HeaderActionsTrayEnabledProperty =
        AvaloniaProperty.Register<MainSectionContainer, bool>(nameof(HeaderActionsTrayEnabled), true);

    public static readonly StyledProperty<IControlTemplate> HeaderActionsTrayTemplateProperty =
        AvaloniaProperty.Register<MainSectionContainer, IControlTemplate>(nameof(HeaderActionsTrayTemplate));

    public static readonly StyledProperty<object> FooterProperty =
        AvaloniaProperty.Register<MainSectionContainer, object>(nameof(Footer));

    public static readonly StyledProperty<IDataTemplate> FooterTemplateProperty =
        AvaloniaProperty.Register<MainSectionContainer, IDataTemplate>(nameof(FooterTemplate));
    

    public MainSectionContainer()
    {
        _actionControls = new Avalonia.Controls.Controls();
        // Any add, remove or reset recomputes the pseudo-class from the current count rather than
        // from the event details.
        _actionControls.CollectionChanged += (_, _) => UpdateEmptyActionsPseudoClass();
        // The collection starts empty and raises no change event until its first edit, so this
        // call sets `:emptyActions` from construction onward.
        UpdateEmptyActionsPseudoClass();
    }

    public object Header
    {
        get => GetValue(HeaderProperty);
        set => SetValue(HeaderProperty, value);
    }

    public IDataTemplate HeaderTemplate
    {
        get => GetValue(HeaderTemplateProperty);
        set => SetValue(HeaderTemplateProperty, value);
    }

    public double HeaderMinWidth
    {
        get => GetValue(HeaderMinWidthProperty);
        set => SetValue(HeaderMinWidthProperty, value);
    }

    public bool HeaderActionsTrayEnabled
    {
        get => GetValue(HeaderActionsTrayEnabledProperty);
        set => SetValue(HeaderActionsTrayEnabledProperty, value);
    }
    
    public IControlTemplate HeaderActionsTrayTemplate
    {
        get => GetValue(HeaderActionsTrayTemplateProperty);
        set => SetValue(HeaderActionsTrayTemplateProperty, value);
    }
    
    public Avalonia.Controls.Controls ActionControls => _actionControls;

    public Control HeaderContainer => _headerContainer;


    public object Footer
    {
        get => GetValue(FooterProperty);
        set => SetValue(FooterProperty, value);
    }

    public IDataTemplate FooterTemplate
    {
        get => GetValue(FooterTemplateProperty);
        set => SetValue(FooterTemplateProperty, value);
    }
    

    protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
    {
        base.OnApplyTemplate(e);

        // Runs on every template application, replacing any reference held from an earlier
        // template.
        _headerContainer = e.NameScope.Find<Control>("PART_MainSectionHeaderContainer");
    }

    private void UpdateEmptyActionsPseudoClass()
    {
        // Adds the pseudo-class when the count is zero and removes it otherwise; adding one
        // control makes the count 1, which clears it.
        PseudoClasses.Set(_pcEmptyActions, ActionControls.Count == 0);
    }
}
