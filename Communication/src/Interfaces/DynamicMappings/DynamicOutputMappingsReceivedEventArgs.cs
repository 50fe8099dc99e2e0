using System;
using System.Collections.Generic;
using Communication.Dto.DynamicMappings;

namespace Communication.Interfaces.DynamicMappings
{
    /// <summary>
    /// Event for dynamic output mappings
    /// </summary>
    public class DynamicOutputMappingsReceivedEventArgs : EventArgs
    {
        /// <summary>
        /// Fields are readonly, so an instance carries one fixed snapshot of the mappings and their
        /// update time, exposed only through getters.
        /// </summary>
        private readonly IReadOnlyCollection<DynamicMappingsDto> providedMappings;
        private readonly ulong providedDynamicMappingsLastUpdateTimeStamp;

        public DynamicOutputMappingsReceivedEventArgs(ulong targetId, IReadOnlyCollection<DynamicMappingsDto> mappings)
        {
            TargetId = targetId;
            providedMappings = mappings;
        }

        /// <summary>
        /// Entity whose mappings these are
        /// </summary>
        public ulong TargetId { get; }

        /// <summary>
        /// List of new dynamic mappings
        /// </summary>
        public IReadOnlyCollection<DynamicMappingsDto> ProvidedMappings => providedMappings;

        /// <summary>
        /// Timestamp of last dynamic mappings update in milliseconds
        /// </summary>
        public ulong ProvidedDynamicMappingsLastUpdateTimeStamp => providedDynamicMappingsLastUpdateTimeStamp;
    }
}
