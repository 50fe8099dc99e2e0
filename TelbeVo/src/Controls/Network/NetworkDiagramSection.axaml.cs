/*
 * Passes the embedded diagram's grand-leader and find-device commands to whichever non-null view
 * model is assigned to the ViewModel styled property.
 */
#pragma warning disable 1591

namespace TelbeVo.Controls.Network
{
    using Avalonia;
    using Avalonia.Controls;
    using ViewModels.Network;
    
    
    public partial class NetworkDiagramSection : UserControl
    {
        public NetworkDiagramSection()
        {
            InitializeComponent();
        }

        
        /// <summary>
        /// As a styled property, ViewModel can be set by binding or style, and each change arrives
        /// through OnPropertyChanged below.
        /// </summary>
        public static readonly StyledProperty<INetworkDiagramViewModel?> ViewModelProperty =
            Avalonia.AvaloniaProperty.Register<NetworkDiagramSection, INetworkDiagramViewModel?>(nameof(ViewModel));
        
        public INetworkDiagramViewModel? ViewModel
        {
            get => GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        /// <summary>
        /// The view model shows the grand leader and a found device through the diagram.
        /// </summary>
        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
        {
            base.OnPropertyChanged(change);
            // A null ViewModel passes the property check but fails the pattern, so SetViewCommands
            // is skipped.
            if (change.Property == ViewModelProperty && ViewModel is { } viewModel)
            {
                // This runs again for every non-null replacement, passing the diagram's current
                // commands each time.
                viewModel.SetViewCommands(NetworkDiagram.ShowGrandLeaderCommand, NetworkDiagram.FindDeviceCommand);
            }
        }
    }
}

#pragma warning restore 1591
