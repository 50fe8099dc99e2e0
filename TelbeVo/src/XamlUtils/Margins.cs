/*
 * Four attached double properties each set one side of a Layoutable's Margin. The static
 * constructor subscribes one handler per property; on a change, the handler rebuilds the Thickness
 * from the element's current margin with only that side replaced. The attached values are never
 * read back from Margin, so a later direct change to Margin is not reflected in them.
 */
using Avalonia;
using Avalonia.Layout;
using Avalonia.Reactive;

namespace TelbeVo.XamlUtils;

/// <summary>
/// Sets one side of an element's margin from markup (e.g. a resource spacing), leaving the other sides.
/// </summary>
public class Margins
{
    public static readonly AttachedProperty<double> LeftProperty =
        AvaloniaProperty.RegisterAttached<Margins, Layoutable, double>("Left");

    public static readonly AttachedProperty<double> TopProperty =
        AvaloniaProperty.RegisterAttached<Margins, Layoutable, double>("Top");

    public static readonly AttachedProperty<double> RightProperty =
        AvaloniaProperty.RegisterAttached<Margins, Layoutable, double>("Right");

    public static readonly AttachedProperty<double> BottomProperty =
        AvaloniaProperty.RegisterAttached<Margins, Layoutable, double>("Bottom");

    /// <summary>
    /// The subscriptions are made once, when the class is first used, and they apply to every
    /// element from then on.
    /// </summary>
    static Margins()
    {
        OnChanged(LeftProperty, (m, v) => new Thickness(v, m.Top, m.Right, m.Bottom));
        OnChanged(TopProperty, (m, v) => new Thickness(m.Left, v, m.Right, m.Bottom));
        OnChanged(RightProperty, (m, v) => new Thickness(m.Left, m.Top, v, m.Bottom));
        OnChanged(BottomProperty, (m, v) => new Thickness(m.Left, m.Top, m.Right, v));
    }

    public static double GetLeft(AvaloniaObject obj) => obj.GetValue(LeftProperty);

    public static void SetLeft(AvaloniaObject obj, double value) => obj.SetValue(LeftProperty, value);

    public static double GetTop(AvaloniaObject obj) => obj.GetValue(TopProperty);

    public static void SetTop(AvaloniaObject obj, double value) => obj.SetValue(TopProperty, value);

    public static double GetRight(AvaloniaObject obj) => obj.GetValue(RightProperty);

    public static void SetRight(AvaloniaObject obj, double value) => obj.SetValue(RightProperty, value);

    public static double GetBottom(AvaloniaObject obj) => obj.GetValue(BottomProperty);

    public static void SetBottom(AvaloniaObject obj, double value) => obj.SetValue(BottomProperty, value);

    /// <summary>
    /// For example, with a margin of (4,4,4,4), setting Top to 10 gives (4,10,4,4); the other three
    /// sides keep whatever Margin holds at that moment.
    /// </summary>
    private static void OnChanged(AttachedProperty<double> property, System.Func<Thickness, double, Thickness> change) =>
        property.Changed.Subscribe(new AnonymousObserver<AvaloniaPropertyChangedEventArgs<double>>(args =>
        {
            // A sender that is not a Layoutable is ignored.
            if (args.Sender is Layoutable layoutable)
            {
                // A new value that is absent counts as 0, so that side is set to 0.
                layoutable.Margin = change(layoutable.Margin, args.NewValue.GetValueOrDefault());
            }
        }));
}
