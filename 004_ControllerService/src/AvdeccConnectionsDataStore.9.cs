using ControllerService.Internal;
using ControllerServiceModel.Datastore;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace ControllerService
{
	public partial class AvdeccConnectionsDataStore : IInternalSingleAvdeccConnectionsDataStore, IInternalAvdeccConnectionsDataStore, IAvdeccConnectionsDataStore, IDisposable
	{
		/// <summary>
		/// Recalculates one listener at a time; each entity's recalculation is awaited before the
		/// next starts, so they never overlap.
		/// </summary>
		private async Task RecalculateStatusOfAllListenerConnections()
		{
			// Only keys passing gg are visited.
			foreach (ulong listenerEntityId in _listenerConnections.Keys.Where(gg))
			{
				await RecalculateStatusOfAllConnectionsForEntityId(listenerEntityId);
			}
		}
	}
}
