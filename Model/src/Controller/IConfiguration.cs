using System;

namespace Model.Controller;

/// <summary>
/// Different configuration for an entity. This is different from a version, since it doesn't necessarily include all the MVC data
/// Should be deprecated in the future to be replaced or combined with data control in <see cref="PartialStateVersion"/>
/// </summary>
public interface IConfiguration
{
	delegate void NameChangedEventHandler();

	/// <summary>
	/// Raised after <see cref="Name"/> changed.
	/// </summary>
	event NameChangedEventHandler NameChanged;

	/// <summary>
	/// Index of the <see cref="Configuration"/> (indexed from 0)
	/// </summary>
	uint Index { get; }
	
	/// <summary>
	/// Flag whether the <see cref="Configuration"/> is the active one (only one of a configuration can be active at the same time)
	/// </summary>
	bool IsSelected { get; }
	
	/// <summary>
	/// User existing optional name of a configuration, or a default name
	/// </summary>
	string Name { get; }
}
