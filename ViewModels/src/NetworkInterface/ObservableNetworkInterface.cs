/*
 * Mirrors a core network interface for data binding: Update copies the core's description, alias,
 * state, MAC and IP addresses into generated observable properties, while equality, hashing and
 * ordering defer to the core.
 */
using System;
using System.Collections.Generic;
using System.Net;
using CommunityToolkit.Mvvm.ComponentModel;
using Model;
using Model.Controller;

namespace ViewModels.NetworkInterface;

public partial class ObservableNetworkInterface : ObservableObject, IComparable<ObservableNetworkInterface>
{
    private readonly INetworkInterface _coreInterface;
    private readonly string _id;
    
    /// <summary>
    /// ObservableProperty generates a public property for each field, and its setter raises
    /// PropertyChanged.
    /// </summary>
    [ObservableProperty] private string _description;
    [ObservableProperty] private string _alias;
    [ObservableProperty] private bool _isConnected;
    [ObservableProperty] private bool _isEnabled;
    [ObservableProperty] private MacAddress _macAddress;
    [ObservableProperty] private IReadOnlyList<IPAddress> _ipAddresses;
    private readonly bool _isDefault;

    public INetworkInterface CoreInterface => _coreInterface;
    public string Id => _id;
    public bool IsDefault => _isDefault;

    public override bool Equals(object obj)
    {
        // Two wrappers are equal exactly when their cores are equal, and GetHashCode hashes the
        // same core to stay consistent with this.
        return obj is ObservableNetworkInterface o && CoreInterface.Equals(o.CoreInterface);
    }

    public override int GetHashCode()
    {
        return CoreInterface.GetHashCode();
    }

    private void Update()
    {
        // Assigns through the generated properties rather than the fields, so each change notifies
        // bindings.
        Description = CoreInterface.Description;
        Alias = CoreInterface.Alias;
        IsConnected = CoreInterface.IsConnected;
        IsEnabled = CoreInterface.IsEnabled;
        MacAddress = CoreInterface.MacAddress;
        IpAddresses = CoreInterface.IpAddresses;
    }

    public int CompareTo(ObservableNetworkInterface other)
    {
        return CoreInterface.CompareTo(other?.CoreInterface);
    }

    private void OnCoreInterfacePropertyChanged(object sender, EventArgs e)
    {
        // Refreshes every mirrored property, whatever the event arguments say.
        Update();
    }
}
