/*
 * NeverRegistered is zero, so an unset field of this type reads as NeverRegistered.
 */
namespace ControllerServiceModel.Datastore.Model
{
	public enum UnsolicitedRegisterState
	{
		NeverRegistered,
		Registered,
		UnregisteredByController,
		UnregisteredByEntity,
	}
}
