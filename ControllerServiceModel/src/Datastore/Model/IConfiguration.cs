/*
 * Describes one entity configuration, with a settable name.
 */
namespace ControllerServiceModel.Datastore.Model
{
	public interface IConfiguration
	{
		string Name { get; set; }

		bool IsSelected { get; }
	}
}
