/*
 * Declares the states used by the partial LoadEntityDataStateMachine class; the enum is nested and
 * private, so only that class can name it.
 */
using System.Collections.Concurrent;
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;

namespace ControllerService
{
    public partial class LoadEntityDataStateMachine : IPendingOperationDataStore
    {
        private enum LoadEntityState
        {
            /// <summary>
            /// Pending is listed first, so it has the value zero and is the default of any unset
            /// field of this type.
            /// </summary>
            Pending,
            ConfigurationCleared,
            ApplyingConfiguration,
            ConfigurationApplied,
            ApplyingAudioUnitSampleRateWaitForUnlock,
            ApplyingAudioUnitSampleRate,
            ApplyingAutomationLayerConf,
            Applied,
            EntityOffline
        }
    }
}
