/*
 * An Avalonia user control that loads its markup at construction and exposes its network
 * configuration view model as a styled property, so XAML can bind or style it.
 */
using Avalonia;
using Avalonia.Controls;
using TelbeVo.Controls.Common;
using TelbeVo.Properties;
using ViewModels.Devices;
using ViewModels.Network;

namespace TelbeVo.Controls.Network
{
    public partial class NetworkConfigurationView : UserControl
    {
        /// <summary>
        /// Registered under the wrapper's own name, which Avalonia needs for XAML and bindings to
        /// resolve the property.
        /// </summary>
        public static readonly StyledProperty<INetworkConfigurationViewModel> ViewModelProperty =
           AvaloniaProperty.Register<NetworkConfigurationView, INetworkConfigurationViewModel>(nameof(ViewModel));

        public INetworkConfigurationViewModel ViewModel
        {
            get => GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        public NetworkConfigurationView()
        {
            // Loads the paired markup; without it the control shows nothing.
            InitializeComponent();
        }
    }
}
