/*
 * Exposes the local network interfaces. The provider only raises added, removed and changed
 * events, while the data store also gives a read-only list and a lookup by string id that can
 * return null. ProbingStatus is byte-backed, with Disabled as zero.
 */
using ControllerServiceModel.Datastore.Model;
using System;
using System.Collections.ObjectModel;

namespace ControllerServiceModel.Datastore
{
	public enum ProbingStatus : byte
	{
		Disabled = 0,

		Passive = 1,

		Active = 2,

		Completed = 3,
	}

	public interface INetworkInterfacesDataStore : INetworkInterfacesProvider
	{
		ReadOnlyCollection<NetworkInterface> GetInterfaces();
		NetworkInterface? GetInterface(string id);
	}

	public interface INetworkInterfacesProvider
	{
		event EventHandler<NetworkInterface>? InterfaceAdded;
		event EventHandler<NetworkInterface>? InterfaceRemoved;
		event EventHandler<NetworkInterface>? InterfaceChanged;
	}
}
