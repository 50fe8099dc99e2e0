/*
 * Exposes two styled properties, Text and ClearCommand, on a user control whose visual tree is
 * loaded from its XAML at construction, so markup can bind to them.
 */
using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Media;

namespace TelbeVo.Controls.Common;

public partial class RoundedLabel : UserControl
{
    public RoundedLabel()
    {
        InitializeComponent();
    }

    private void InitializeComponent()
    {
        AvaloniaXamlLoader.Load(this);
    }

    public static readonly StyledProperty<string> TextProperty =
        AvaloniaProperty.Register<RoundedLabel, string>(
            name: nameof(Text),
            defaultValue: string.Empty);
    
    public string Text
    {
        get => GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }

    /// <summary>
    /// Registered with no default value, so ClearCommand stays null until something sets or binds
    /// it.
    /// </summary>
    public static readonly StyledProperty<ICommand> ClearCommandProperty =
        AvaloniaProperty.Register<RoundedLabel, ICommand>(nameof(ClearCommand));
    
    public ICommand ClearCommand
    {
        get => GetValue(ClearCommandProperty);
        set => SetValue(ClearCommandProperty, value);
    }
}
