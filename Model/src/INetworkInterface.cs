/*
 * Describes a network interface by MAC address, a list of IP addresses, id, alias, description and
 * enabled and connected state. Because it implements IComparable, collections of interfaces can be
 * sorted.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Model.Controller;

namespace Model;

public interface INetworkInterface : IComparable<INetworkInterface>
{
	MacAddress MacAddress { get; }

	IReadOnlyList<IPAddress> IpAddresses { get; }

	string Id { get; }
	string Alias { get; }

	string Description { get; }

	bool IsEnabled { get; }

	bool IsConnected { get; }

	event EventHandler PropertyChanged;
}
