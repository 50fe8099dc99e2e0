using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;

namespace ControllerServiceModel.Datastore.Model
{
	/// <summary>
	/// A host network interface as seen by the controller. Only Id, Enabled, Connected and
	/// IPAddresses can change after construction.
	/// </summary>
	public class NetworkInterface
	{
		private readonly string macAddress;
		
		private readonly bool isVirtual;
		
		private readonly string description;
		
		private readonly InterfaceType type;
		
		private string alias;
		
		private string id;
		
		private bool enabled;
		
		private bool connected;
		
		private ReadOnlyCollection<string> iPAddresses;

		public enum InterfaceType
		{
			None = 0,
			Loopback = 1,
			Ethernet = 2,
			WiFi = 3,
			AWDL = 4,
		}
		
		public NetworkInterface(string id, bool isVirtual, string macAddress, InterfaceType type, string description)
		{
			this.id = id;
			this.isVirtual = isVirtual;
			this.macAddress = macAddress;
			this.type = type;
			this.description = description;
		}

		public string Id
		{
			get => id;
			set => id = value;
		}
		
		public bool IsVirtual => isVirtual;
		
		public string MacAddress => macAddress;
		
		public InterfaceType Type => type;
		
		public string Description => description;
		
		public string Alias
		{
			get => alias;
			set => alias = value;
		}
		
		public bool Enabled
		{
			get => enabled;
			set => enabled = value;
		}
		
		public bool Connected
		{
			get => connected;
			set => connected = value;
		}
		
		public ReadOnlyCollection<string> IPAddresses
		{
			get => iPAddresses;
			set => iPAddresses = value;
		}
		
		/// <summary>
		/// Strips the colons or dashes and parses the rest as hex, so "00:1B:21:0A:0B:0C" and
		/// "00-1B-21-0A-0B-0C" give 0x001B210A0B0C. It throws on a null or non-hex address.
		/// </summary>
		public ulong MACAddress => ulong.Parse(this.macAddress.Replace(":", string.Empty).Replace("-", string.Empty), NumberStyles.HexNumber);
		
		public override bool Equals(object obj)
		{
			NetworkInterface other = obj as NetworkInterface;
			if (other == null)
			{
				return false;
			}
			
			// Compares every field, including the mutable ones, so an interface stops being equal
			// to its earlier copy once its state changes. IPAddresses must not be null on this
			// side.
			return Id == other.Id
				&& IsVirtual == other.IsVirtual
				&& MacAddress == other.MacAddress
				&& Type == other.Type
				&& Description == other.Description
				&& Alias == other.Alias
				&& Enabled == other.Enabled
				&& Connected == other.Connected
				&& IPAddresses.SequenceEqual(other.IPAddresses);
		}
		
		public override int GetHashCode()
		{
			// HashCode.Combine takes at most eight values, so the last three fields are folded
			// into one nested hash. IPAddresses is hashed by its contents, as Equals compares
			// them.
			return HashCode.Combine(Id, IsVirtual, MacAddress, Type, Description, Alias, HashCode.Combine(Enabled, Connected, IPAddresses == null ? 0 : IPAddresses.Aggregate(0, (h, a) => HashCode.Combine(h, a))));
		}
	}
}
