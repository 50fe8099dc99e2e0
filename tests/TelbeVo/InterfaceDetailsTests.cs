using System.Linq;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.VisualTree;
using TelbeVo.Controls.Common;
using Xunit;

namespace Tests.TelbeVoViews;

/// <summary>
/// One interface's details in the interface dialog.
/// </summary>
public class InterfaceDetailsTests
{
    /// <summary>
    /// The details show the control's own values, whatever data context the dialog hands down.
    /// </summary>
    [AvaloniaFact]
    public void ShowsItsOwnHeaderAndAddress_UnderTheDialogsDataContext()
    {
        var details = new InterfaceDetails { Header = "Primary", IpAddress = "192.0.2.2", DataContext = new object() };
        new Window { Content = details }.Show();

        var texts = details.GetVisualDescendants().OfType<TextBlock>().Select(text => text.Text).ToList();
        Assert.Contains("Primary", texts);
        Assert.Contains("192.0.2.2", texts);
    }
}
