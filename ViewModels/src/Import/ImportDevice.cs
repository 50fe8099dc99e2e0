/*
 * Base type for the import devices that the import view shows. It carries fixed identity and
 * description data, which is set only through constructor and init accessors. It also holds stream
 * maps keyed by index, an observable name, and error text from which IsError is derived. Each
 * device can hold a counterpart device, and derived types can attach a matching connection that
 * drives IsWarning.
 */
using System.Collections.Generic;
using CommunityToolkit.Mvvm.ComponentModel;
using Model.Controller;

namespace ViewModels.Import
{
    /// <summary>
    /// This class exposes the domain model's device to view model's
    /// <see cref="ImportConnection"/> instance for the correct rendering.
    /// </summary>
    public abstract partial class ImportDevice : ObservableObject
    {
        public EntityId Id => _entityId;
        /// <summary>
        /// The init accessors write readonly backing fields, so these values can be set only in an
        /// object initializer.
        /// </summary>
        public string Version { get => _version; init => _version = value; }
        public string ModelName { get => _modelName; init => _modelName = value; }
        public bool? IsSupported { get => _isSupported; init => _isSupported = value; }
        public MacAddress? MacAddress { get => _macAddress; init => _macAddress = value; }

        public IReadOnlyDictionary<uint, ImportStreamInfo>
            RedundantStreamInfos { get => _redundantStreamInfos; init => _redundantStreamInfos = value; }

        public IReadOnlyDictionary<uint, ImportStreamInfo>
            ExclusiveStreamInfos { get => _exclusiveStreamInfos; init => _exclusiveStreamInfos = value; }

        public ImportDevice? Counterpart => _counterpart;

        public string Vendor { get; init; }
        public string Type { get; init; }
        public string VendorAndType => $"{Vendor} {Type}";
        public bool IsRedundant { get; init; }
        public ulong EntityModelId { get; init; }

        public IReadOnlyDictionary<uint, ImportStreamInfo> InputStreamInfos { get; init; }
        public IReadOnlyDictionary<uint, ImportStreamInfo> OutputStreamInfos { get; init; }

        /// <summary>
        /// An empty string counts as no error, the same as null.
        /// </summary>
        public bool IsError => !string.IsNullOrEmpty(ErrorText);

        /// <summary>
        /// Matched, but the saved device and the present one differ (model, type, redundancy) or
        /// the present one is offline.
        /// </summary>
        public bool IsWarning => _matching is not null && !_matching.SavedDevice.MatchingStatus;

        [ObservableProperty]
        private string? _name;

        private ImportDevice? _counterpart;
        private readonly EntityId _entityId;
        private readonly string _version;
        private readonly string _modelName;
        private readonly bool? _isSupported;
        private readonly MacAddress? _macAddress;
        private readonly IReadOnlyDictionary<uint, ImportStreamInfo> _redundantStreamInfos;
        private readonly IReadOnlyDictionary<uint, ImportStreamInfo> _exclusiveStreamInfos;

        [ObservableProperty]
        private string? _errorText;

        /// <summary>
        /// Nothing here assigns this field, so IsWarning stays false until a derived type assigns
        /// it.
        /// </summary>
        protected ImportConnection? _matching;

        protected ImportDevice(EntityId entityId)
        {
            _entityId = entityId;
        }

        /// <summary>
        /// IsError has no setter of its own, so this raises its change notification whenever
        /// ErrorText changes.
        /// </summary>
        partial void OnErrorTextChanged(string? value) => OnPropertyChanged(nameof(IsError));

        /// <summary>
        /// Links both sides. A.SetCounterpart(B) stores B and calls B.SetCounterpart(A), which
        /// stores A and calls A.SetCounterpart(B). That last call finds B already stored and
        /// returns false, which ends the mutual recursion.
        /// </summary>
        public bool SetCounterpart(ImportDevice counterpart)
        {
            // Reference comparison. Passing the current counterpart again changes nothing and
            // returns false.
            if (_counterpart == counterpart)
            {
                return false;
            }

            _counterpart = counterpart;
            counterpart.SetCounterpart(this);
            return true;
        }
    }
}
