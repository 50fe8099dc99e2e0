using System;
using System.Collections.Concurrent;
using System.Diagnostics.Contracts;

namespace ControllerService
{
    /// <summary>
    /// No constructor assigns these fields, so every instance reports false, zero and a null name.
    /// </summary>
    public class MultipleDomainsErrorStateChangedEventArgs : EventArgs
    {
        private readonly bool MultipleDomainsErrorStateChanged;
        private readonly ulong _setConfigurationDescriptorIndex;
        private readonly string _descriptorName;

        /// <summary>
        /// Returns the field named MultipleDomainsErrorStateChanged, read as whether the error is
        /// present.
        /// </summary>
        public bool HasMultipleDomainsError => MultipleDomainsErrorStateChanged;

        public ulong SetConfigurationDescriptorIndex => _setConfigurationDescriptorIndex;

        public string DescriptorName => _descriptorName;
    }
}
