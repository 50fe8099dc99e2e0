namespace ControllerService;

using ControllerServiceModel;
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;

/// <summary>
/// Redundant AVDECC Entities Controller
/// This class aggregates the controller instances when running in a redundant configuration.
/// One controller instance will be running in primary mode, and the other instance will be running in backup mode.
/// Data in the backup controller instance will be updated with the state replicated from the controller running in primary mode.
/// </summary>
public partial class RedundantAvdeccEntitiesController : RedundantControllerOnlineStateManager, IRedundantAvdeccEntitiesController, IRedundantControllerOnlineStateManager, IAvdeccEntitiesDataStore, IPendingOperationDataStore
{
        /// <summary>
        /// Load an Entity instance from an Entity Model File (EMF).
        /// </summary>
        /// <param name="filename">Name of the file containing the EMF.</param>
        /// <param name="validationLevel">File validation level (see Avdecc.Schema.XMLFileValidationLevel for details.)</param>
        /// <param name="zipPassword">ZIP password, if filename references a password protected ZIP file.</param>
        /// <param name="referenceCrc32Checksum">If specified, the checksum of the loaded file will be compared to this checksum.</param>
        /// <param name="romRevision">Firmware version of loaded file.</param>
        public void LoadEntityFromEntityModelFile(string filename, ushort validationLevel, string zipPassword, uint referenceCrc32Checksum, uint? romRevision)
		{
            // Only the first controller in the list loads the file; any other controller instance
            // is not asked to load it here. An empty controller list throws
            // ArgumentOutOfRangeException.
            _controllers[0].LoadEntityFromEntityModelFile(filename, validationLevel, zipPassword, referenceCrc32Checksum, romRevision);
        }

		private void UnsubscribeFromControllerEvents(IAvdeccEntitiesController controller)
		{
			// The cast throws InvalidCastException if the controller does not also implement
			// IAvdeccEntitiesDataStore.
			var dataStore = (IAvdeccEntitiesDataStore)controller;
			// Each handler is removed by the same method group that was added, so removing one
			// that was never attached does nothing. Once all five are removed, this controller no
			// longer raises events into the aggregate.
			dataStore.EntityDiscovered -= OnEntityDiscovered;
			dataStore.EntityUpdated -= OnEntityUpdated;
			dataStore.EntityOffline -= OnEntityOffline;
			dataStore.RemoteControllerOnline -= OnRemoteControllerOnline;
			dataStore.RemoteControllerOffline -= OnRemoteControllerOffline;
		}
}
