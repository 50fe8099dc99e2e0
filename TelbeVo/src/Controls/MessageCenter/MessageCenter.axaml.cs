/*
 * Hosts a message center view model on a user control and exposes it as an Avalonia styled
 * property, so XAML can bind or style it.
 */
using Avalonia;
using Avalonia.Animation;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Templates;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.Styling;
using Avalonia.Xaml.Interactions.Custom;
using Avalonia.Xaml.Interactivity;
using TelbeVo.Converters;
using TelbeVo.Controls.Common;
using TelbeVo.Controls.Common.DataTable;
using TelbeVo.Converters.MessageCenter;
using TelbeVo.Properties;
using TelbeVo.XamlUtils;
using ViewModels.MessageCenter;

namespace TelbeVo.Controls.MessageCenter;

public partial class MessageCenter : UserControl
{
    /// <summary>
    /// Registered with no default value, so ViewModel reads null until a binding, style or setter
    /// supplies one. Changes go through Avalonia's property system, which raises change
    /// notifications.
    /// </summary>
    public static readonly StyledProperty<IMessageCenterViewModel> ViewModelProperty =
            AvaloniaProperty.Register<MessageCenter, IMessageCenterViewModel>(nameof(ViewModel));

    public IMessageCenterViewModel ViewModel
    {
        get => GetValue(ViewModelProperty);
        set => SetValue(ViewModelProperty, value);
    }

    public MessageCenter()
    {
        // Loads the paired XAML markup that builds this control's content.
        InitializeComponent();
    }
}
