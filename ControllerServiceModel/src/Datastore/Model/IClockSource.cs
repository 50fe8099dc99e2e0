/*
 * Describes one selectable clock source by name and index.
 */
namespace ControllerServiceModel.Datastore.Model
{
	public interface IClockSource
	{
		string Name { get; }
		ushort Index { get; }
		bool KeepWhenSelectingAsMaster { get; }
	}
}
