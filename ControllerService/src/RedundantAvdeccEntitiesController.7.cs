/*
 * Builds its collaborators from the service provider: every registered entity controller, several
 * data stores, the automation layer, feature flags and a load-entity state machine that gets this
 * instance and the controller list. Channel-based connect requests run synchronously through a
 * shared operation helper, and a local helper rebuilds listener configurations from a connection
 * map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;


using ControllerServiceModel;
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;
using ControllerServiceModel.Exceptions;

namespace ControllerService
{
    public partial class RedundantAvdeccEntitiesController : RedundantControllerOnlineStateManager, IRedundantAvdeccEntitiesController, IRedundantControllerOnlineStateManager, IAvdeccEntitiesDataStore, IPendingOperationDataStore
    {
        public RedundantAvdeccEntitiesController(IServiceProvider serviceProvider)
                                      :base(serviceProvider)
        {
            // ToList materializes the controllers once, so this same list is later handed to the
            // state machine; the GetRequiredService calls below throw if their service is absent.
            _controllers = this.Services.GetServices<IAvdeccEntitiesController>()
                                                .ToList();
            _automationLayer = this.Services.GetRequiredService<IAutomationLayer>();
            _channelMappingsDataStore = this.Services.GetRequiredService<IChannelMappingsDataStore>();
            _streamInfoDataStore = this.Services.GetRequiredService<IAvdeccStreamInfoDataStore>();
            _networkInterfacesDataStore = this.Services.GetRequiredService<INetworkInterfacesDataStore>();
            _audioClusterDataStore = this.Services.GetRequiredService<IAudioClusterDataStore>();
            _featureFlagsService = this.Services.GetRequiredService<IFeatureFlagsService>();
            // Built last because it needs this instance and the already assigned _controllers.
            _loadEntityDataStateMachine = new LoadEntityDataStateMachine(this, _controllers, this.Services.GetRequiredService<ILogger<LoadEntityDataStateMachine>>());
        }

        /// <inheritdoc />
        public Task ConnectChannelBasedAsync(ulong targetId, IEnumerable<ulong> talkerEntityIds, IDictionary<uint, uint> mappings)
        {
            // The operation runs before returning, so the returned task is already complete and
            // any exception surfaces synchronously.
            CallConnectChannelBasedOperationMethod(targetId, talkerEntityIds, mappings, new Func<IAvdeccEntity, IEnumerable<IAvdeccEntity>, IDictionary<uint, uint>, PreviewConnectChannelBasedResult>(ConnectChannelBased));
            return Task.CompletedTask;
        }

        #region Local methods

        private void DeleteOmittedConnectionMapEntries(IEnumerable<KeyValuePair<ulong, List<IAvdeccConnection>>> connectionMap, Dictionary<ulong, HashSet<ulong>> entityConfigurationsToSet)
        {
            foreach (var (listenerEntityId, list) in connectionMap)
            {   
                // Listener ids without a known entity are skipped.
                IAvdeccEntity? entity = GetEntity(listenerEntityId);
                if (entity == null)
                    continue;
                
                var currentEntityConfiguration = GetCurrentEntityConfiguration(entity);
                var currentChannelMappings = new HashSet<ChannelMapping>(_channelMappingsDataStore.GetInputMappingsForEntity(listenerEntityId));
                
                // The listener configuration is rebuilt from the entry's connections plus the
                // stored input mappings.
                currentEntityConfiguration.ListenerConfiguration = new ListenerConfiguration(list, currentChannelMappings);
                SetEntityConfiguration(listenerEntityId, currentEntityConfiguration, null);
            }
        }

        #endregion
    }
}
