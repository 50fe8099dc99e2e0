/*
 * Defines a flyout that holds a presentation-time view model as a styled property and binds it as
 * the data context of each presenter the flyout creates.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using TelbeVo.Controls.Common;
using ViewModels.Controls;

namespace TelbeVo.Controls.Common;

public partial class PresentationTimeFlyout : NavigliFlyout
{
    public new static readonly StyledProperty<IPresentationTimeControlViewModel?> ViewModelProperty =
        AvaloniaProperty.Register<PresentationTimeFlyout, IPresentationTimeControlViewModel?>(
            nameof(ViewModel));

    public IPresentationTimeControlViewModel? ViewModel
    {
        get => GetValue(ViewModelProperty);
        set => SetValue(ViewModelProperty, value);
    }
    
    public PresentationTimeFlyout()
    {
        AvaloniaXamlLoader.Load(this);
    }

    protected override Control? CreatePresenter()
    {
        var result = base.CreatePresenter()!;
        // The indexer binding keeps the presenter's DataContext tied to ViewModel, so later
        // changes to the property reach the flyout content without creating a new presenter.
        result[!StyledElement.DataContextProperty] = this[!ViewModelProperty];
        return result;
    }
}
