/*
 * Carries an identifier, a name and an error flag as event data; all three are set once in the
 * constructor and are read back through read-only properties.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics.Contracts;

namespace ControllerService
{
    public class MultipleDomainsErrorStateChangedEventArgs : EventArgs
    {
        private readonly bool MultipleDomainsErrorStateChanged;
        private readonly ulong _setConfigurationDescriptorIndex;
        private readonly string _descriptorName;

        /// <summary>
        /// Stores the arguments as given, with no null or range checks, so SystemName may be null.
        /// </summary>
        public MultipleDomainsErrorStateChangedEventArgs(ulong systemId, string systemName, bool hasError)
        {
            _setConfigurationDescriptorIndex = systemId;
            _descriptorName = systemName;
            MultipleDomainsErrorStateChanged = hasError;
        }

        public bool HasError => MultipleDomainsErrorStateChanged;

        public ulong SystemId => _setConfigurationDescriptorIndex;

        public string SystemName => _descriptorName;
    }
}
