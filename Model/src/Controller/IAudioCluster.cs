using System;
using System.Threading.Tasks;

namespace Model.Controller;

/// <summary>
/// An audio cluster of an entity; Name falls back to DefaultName when no user name is set.
/// </summary>
public interface IAudioCluster
{
	/// <summary>
	/// Index of the <see cref="AudioCluster"/> in the set of descriptors (indexed from 0)
	/// </summary>
	uint AvbDescriptorIndex { get; }

	/// <summary>
	/// Name of the audio cluster existing within the entity itself
	/// For clusters in either input or output streams, use <see cref="IAudioUnit"/> parent to access the human-redable variant 
	/// </summary>
	string DefaultName { get; }

	/// <summary>
	/// Index of the <see cref="AudioCluster"/> in its parent stream port (indexed from 0)
	/// </summary>
	uint Index { get; }

	/// <summary>
	/// User specific name of the cluster, or <see cref="DefaultName"/>
	/// </summary>
	string Name { get; }

	/// <summary>
	/// Getter for which the entity this description belongs to
	/// </summary>
	EntityId ParentEntityId { get; }

	/// <summary>
	/// Global index of a port to which the cluster belongs
	/// </summary>
	uint StreamPortIndex { get; }

	/// <summary>
	/// Two events, one strong and one weak; the weak one lets short-lived subscribers be collected
	/// without unsubscribing.
	/// </summary>
	event EventHandler<EventArgs> PropertyChanged;
	event EventHandler<EventArgs> WeakPropertyChanged;

	/// <summary>
	/// Sends a request to change a user-specific name on the entity
	/// </summary>
	Task ChangeName(string newName);
}
