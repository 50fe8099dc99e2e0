using System;
using CommunityToolkit.Mvvm.Input;
using ViewModels.NetworkInterface;

namespace ViewModels.Network;

// Network Configuration User Control (left of page)
public interface INetworkConfigurationViewModel
{
   /// <summary>
   /// Raised when the user toggles the view.
   /// </summary>
   event EventHandler ViewToggled;
   string Title { get; }
   IRelayCommand ToggleViewCommand { get; }
}
