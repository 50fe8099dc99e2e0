/*
 * Holds one error type's affected-device counts for display, as observable properties that the
 * CommunityToolkit source generator builds from the underscored fields. The display name and error
 * type are fixed at construction, while the counts can be changed later through the generated
 * properties. Each change raises notifications for the computed properties that read it.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Model.Counters;

namespace ViewModels.Network
{
    /// <summary>
    /// NetworkErrorItemViewModel
    /// </summary>
    public partial class NetworkErrorItem : ObservableObject
    {
        private readonly string? displayName;
        private readonly ErrorType errorType;

        /// <summary>
        /// HasAnyErrors is computed from this count alone, so a change here must also notify for
        /// it.
        /// </summary>
        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(HasAnyErrors))]
        private int _totalAffectedDevicesCount;

        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(PrimaryAffectedAndDeviceErroredDevicesCount))]
        private int _primaryAffectedDevicesCount;

        [ObservableProperty]
        private int _secondaryAffectedDevicesCount;

        /// <summary>
        /// Both this count and the primary count feed the sum below, so each one notifies for it.
        /// </summary>
        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(PrimaryAffectedAndDeviceErroredDevicesCount))]
        private int _deviceErroredDevicesCount;

        /// <summary>
        /// The router count is the devices' own errors; the switch count is the primary and the
        /// link count the secondary count.
        /// </summary>
        public NetworkErrorItem(ErrorType errorType, string? displayName, int totalAffectedDevicesCount,
            int deviceErroredDevicesCount, int secondaryAffectedDevicesCount, int primaryAffectedDevicesCount)
        {
            this.errorType = errorType;
            this.displayName = displayName;
            // Writing the backing fields directly raises no change notifications.
            _totalAffectedDevicesCount = totalAffectedDevicesCount;
            _deviceErroredDevicesCount = deviceErroredDevicesCount;
            _secondaryAffectedDevicesCount = secondaryAffectedDevicesCount;
            _primaryAffectedDevicesCount = primaryAffectedDevicesCount;
        }

        public string? DisplayName => this.displayName;

        public ErrorType ErrorType => this.errorType;

        public bool HasAnyErrors => this.TotalAffectedDevicesCount > 0;

        /// <summary>
        /// A primary count of 3 and a device-errored count of 2 give 5.
        /// </summary>
        public int PrimaryAffectedAndDeviceErroredDevicesCount =>
            this.PrimaryAffectedDevicesCount + this.DeviceErroredDevicesCount;
    }
}
