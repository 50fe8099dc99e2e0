using System;
using System.Collections.Generic;

namespace ControllerServiceModel.Datastore.Model
{	
	/// <summary>
	/// UnknownWithUpdateRequired tells controllers to run leader selection again.
	/// </summary>
	public enum ClockDomainLeaderState
	{
		Unknown,
		IsGlobalLeader,
		IsOneOfALeader,
		CanBeALeader,
		CannotBeALeader,
		/// <summary>
		/// Clock Domain Changed to not Global Leader + All Controllers need
		/// to start their internal leader selection process
		/// </summary>
		UnknownWithUpdateRequired
	}

	/// <summary>
	/// Snapshot of a discovered entity. Name, HasRedundancyWarning, LockingControllerEntityId,
	/// ClockDomainState and ConnectedInterfaces are settable; everything else is read-only.
	/// </summary>
	public interface IAvdeccEntity
	{
		ulong EntityId { get; }
		ulong EntityModelId { get; }
		string EntityIdStr { get; }
		string Name { get; set; }
		string Vendor { get; }
		string Firmware { get; }
		string ModelType { get; }
		string SupportedMilanVersion { get; }
		string AdvertisedMilanVersion { get; }
		MilanConformance Milan { get; }
		bool IsTalker { get; }
		bool IsListener { get; }
		/// <summary>
		/// Static cluster definitions; dynamic names are kept in the cluster datastore.
		/// </summary>
		List<AudioClusterStatic> InputAudioClusters { get; }
		List<AudioClusterStatic> OutputAudioClusters { get; }
		ICollection<IAvdeccStream> InputStreams { get; }
		ICollection<IAvdeccStream> OutputStreams { get; }
		bool DynamicInputMappingSupported { get; }
		bool DynamicOutputMappingSupported { get; }
		bool HasRedundancyWarning { get; set; }
		/// <summary>
		/// Whether the entity is redundant; not the same as HasRedundancyWarning.
		/// </summary>
		bool IsRedundant { get; }
		/// <summary>
		/// Local interfaces that were able to discover this entity
		/// </summary>
		ICollection<ushort> DiscoveredInterfaces { get; }
		ICollection<ClockDomain> ClockDomains { get; }
		/// <summary>
		/// ushort is the avb interface certificate index
		/// (This is not related to <see cref="IConfiguration.AvbInterfaces"/>
		/// </summary>
		Dictionary<ushort, IAvbInterface> AvbInterfaces { get; }
		/// <summary>
		/// ushort is the configuration index
		/// </summary>
		Dictionary<ushort, IConfiguration> Configurations { get; }
		/// <summary>
		/// ushort is the avb audio unit index
		/// </summary>
		Dictionary<ushort, IAudioUnit> AudioUnits { get; }
		/// <summary>
		/// Holds the id of the controller that holds the lock on this entity.
		/// </summary>
		ulong LockingControllerEntityId { get; set; }
		bool IsIdentifying { get; }
		/// <summary>
		/// True for simulated entities that were loaded rather than discovered.
		/// </summary>
		bool IsVirtual { get; }
		/// <summary>
		/// The entity takes AECP (AEM) commands.
		/// </summary>
		bool IsAecpSupported { get; }
		UnsolicitedRegisterState UnsolicitedRegisterState { get; }
		FirmwareUpgradeMemoryObject FirmwareUpgrade { get; }
		IDeviceSystemId SystemId { get; }
		ClockDomainState ClockDomainState { get; set; }
		List<CapabilityChangedEvent> CapabilityChangedEvents { get; }
		DateTime TimeOfDiscovery { get; }

		// We cannot use DirectLinkState or stream reg state to calculate this because we need to combine both and one entity could trigger a false missing link state
		ConnectedInterfaces ConnectedInterfaces { get; set; }
		/// <summary>
		/// While true, entity data may be incomplete.
		/// </summary>
		bool EnumerationInProgress { get; }
		string EntityModelChecksum { get; }
	}


	/// <summary>
	/// Test hooks for forcing an unsolicited registration state or marking the entity as not Milan
	/// compliant.
	/// </summary>
	public interface IDebugAvdeccEntity
	{
		void SetUnsolicitedRegisterState(UnsolicitedRegisterState unsolicitedRegisterState);
		void SetMilanNonCompilant();
	}
}
