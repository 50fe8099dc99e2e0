/*
 * Declares what a view model for the primary and secondary network interfaces must provide: both
 * interfaces, their online flags, an interface change event, the app state, and a command that
 * opens interface selection.
 */
using Model.NetworkInterfaces;
using System;
using ViewModels.Services.Interfaces;
using CommunityToolkit.Mvvm.Input;

namespace ViewModels.NetworkInterface
{
    public interface INetworkInterfaceStatusViewModel
    {
        public event EventHandler<InterfaceChangedEventArgs>? InterfaceChanged;
        ObservableNetworkInterface? PrimaryInterface { get; set; }
        ObservableNetworkInterface? SecondaryInterface { get; set; }

        bool IsPrimaryInterfaceOnline { get; set; }
        bool IsSecondaryInterfaceOnline { get; set; }

        IMainAppStateService AppState { get; }
        IAsyncRelayCommand<object?> ShowInterfaceSelectionDialogCommand { get; }
    }
}
