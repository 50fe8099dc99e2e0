namespace Model;

/// <summary>
/// Unsolicited registration state, used for analytics
/// </summary>
public enum UnsolicitedRegistrationState
{
	/// <summary>
	/// Never registered to a controller
	/// </summary>
	NeverRegistered,
	
	/// <summary>
	/// Registered to a controller
	/// </summary>
	Registered,
	
	/// <summary>
	/// Unregistered by a controller
	/// </summary>
	UnregisteredByController,
	
	/// <summary>
	/// Unregistered by the entity
	/// </summary>
	UnregisteredByEntity
}
