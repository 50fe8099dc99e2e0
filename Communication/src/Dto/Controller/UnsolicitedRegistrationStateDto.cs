/*
 * Registration states; unregistered split by controller or entity side.
 */
namespace Communication.Dto.Controller;

/// <summary>UnsolicitedRegistrationStateDto.</summary>
public enum UnsolicitedRegistrationStateDto
{
	NeverRegistered,
	Registered,
	UnregisteredByController,
	UnregisteredByEntity,
}
