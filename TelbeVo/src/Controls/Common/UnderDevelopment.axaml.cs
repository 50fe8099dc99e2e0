/*
 * Code-behind for a placeholder view that loads its markup and exposes a section name.
 */
using Avalonia;
using Avalonia.Controls;

namespace TelbeVo.Controls.Common;

public partial class UnderDevelopment : UserControl
{
    /// <summary>
    /// Reads "Unknown section" until a name is set.
    /// </summary>
    public static readonly StyledProperty<string> SectionNameProperty = AvaloniaProperty.Register<UnderDevelopment, string>(nameof(SectionName), "Unknown section");

    public UnderDevelopment()
    {
        InitializeComponent();
    }

    public string SectionName
    {
        get { return GetValue(SectionNameProperty); }
        set { SetValue(SectionNameProperty, value); }
    }
}
