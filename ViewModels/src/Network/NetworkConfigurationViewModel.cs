/*
 * Exposes a fixed title and a generated ToggleView command that only raises ViewToggled, leaving
 * the actual switch to subscribers.
 */
using System;

using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
namespace ViewModels.Network;

public partial class NetworkConfigurationViewModel : ObservableObject, INetworkConfigurationViewModel
{
    public event EventHandler ViewToggled;

    public string Title => "Network configuration";

    [RelayCommand]
    private void ToggleView()
    {
        ViewToggled?.Invoke(this, EventArgs.Empty);
    }
}
