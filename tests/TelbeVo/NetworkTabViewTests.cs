using System.Linq;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.VisualTree;
using TelbeVo.Controls.Common;
using TelbeVo.Controls.Network;
using ViewModels.Network;
using Xunit;

namespace Tests.TelbeVoViews;

public class NetworkTabViewTests
{
    /// <summary>
    /// The configuration pane of the network tab shows its view model's title, and its
    /// status/configuration button switches the tab back to the status pane.
    /// </summary>
    [AvaloniaFact]
    public void ConfigurationView_ShowsTitle_AndItsButtonTogglesTheView()
    {
        var viewModel = new NetworkConfigurationViewModel();
        var toggled = 0;
        viewModel.ViewToggled += (_, _) => toggled++;
        var view = new NetworkConfigurationView { ViewModel = viewModel };
        var window = new Window { Content = view };
        window.Show();

        var texts = view.GetVisualDescendants().OfType<TextBlock>().Select(t => t.Text);
        Assert.Contains(viewModel.Title, texts);

        var button = view.GetVisualDescendants().OfType<NavigliTwoSideButton>().Single();
        Assert.Same(viewModel.ToggleViewCommand, button.Command);
        button.Focus();
        window.KeyPressQwerty(PhysicalKey.Enter, RawInputModifiers.None);
        Assert.Equal(1, toggled);
    }
}
