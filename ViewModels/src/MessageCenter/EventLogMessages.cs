/*
 * Wraps a LogMessage as a bindable event-log entry whose text, level and time are fixed at
 * construction, while device details stay live. Create picks the concrete entry kind from the
 * notification type. When the message names an entity, the entry listens to the devices service
 * for that entity's device coming and going. It also listens to the attached device's property
 * changes, copying its name, online state, system info and MAC into observable properties. Dispose
 * must be called to drop both subscriptions, since the service and the device otherwise keep
 * references to this entry through their handlers.
 */
using Communication.Interfaces.MessageCenter;
using CommunityToolkit.Mvvm.ComponentModel;
using Model;
using Model.Controller;
using Model.MessageCenter;
using System;
using System.Collections.Generic;
using System.Linq;
using ViewModels;
using ViewModels.MessageCenter.Messages;
using ViewModels.Services.Interfaces;

namespace ViewModels.MessageCenter;

public abstract partial class EventLogMessage : ObservableObject, IDisposable
{

    /// <summary>
    /// Null means the message names no entity, so no device tracking is set up and FindDeviceIn is
    /// never reached.
    /// </summary>
    private readonly EntityId? _entityId;
    protected readonly LogMessage _logMessage;
    protected readonly ILocalizationService _localizationService;
    protected readonly IDevicesService _devicesService;
    private readonly DateTimeOffset _creationDateTime;
    private readonly string _sourceFilePath;
    private readonly string _callerMethodName;
    private readonly EventLogLevel _logLevel;
    /// <summary>
    /// Set only through the IsCountable init accessor.
    /// </summary>
    private readonly bool _isCountable;

    [ObservableProperty]
    private string _message;
    [ObservableProperty]
    private bool _isAcknowledged;

    /// <summary>
    /// Backing field for Device, kept by hand so that its setter can move the PropertyChanged
    /// subscription from one device to the next.
    /// </summary>
    private IDevice? _device;

    private readonly bool _hasEclipsingEvents;
    [ObservableProperty]
    private bool? _isOnline;
    [ObservableProperty]
    private string _deviceName;
    [ObservableProperty]
    private MacAddress? _macAddress;
    [ObservableProperty]
    private DeviceSystemInfo? _deviceSystemInfo;

    private bool _disposedValue;

    /// <summary>
    /// The Device assignment below calls the virtual UpdateDeviceInfo during base construction, so
    /// an override runs before the derived constructor body and cannot rely on fields that body
    /// assigns.
    /// </summary>
    protected EventLogMessage(LogMessage logMessage, ILocalizationService localizationService, IDevicesService devicesService)
    {
        _logMessage = logMessage;
        _localizationService = localizationService;
        _devicesService = devicesService;
        _entityId = logMessage.EntityId;
        _creationDateTime = logMessage.Timestamp;
        _logLevel = ToEventLogLevel(logMessage.Level);
        _message = GetMessageString(logMessage);

        // Subscribing before the lookup means a device that is absent now is still attached once
        // it is added to the collection.
        if (_entityId.HasValue) {
            _devicesService.DeviceCollectionChanged += DevicesCollectionChanged;
            // Assigning through the property rather than the field takes the first snapshot and
            // hooks PropertyChanged in one step.
            Device = _devicesService.GetDevice(_entityId.Value);
        }
    }

    public LogMessage LogMessage => _logMessage;

    public DateTimeOffset CreationDateTime => _creationDateTime;

    public string SourceFilePath => _sourceFilePath;

    public string CallerMethodName => _callerMethodName;

    public EventLogLevel LogLevel => _logLevel;

    /// <summary>
    /// Create passes logMessage.Countable for most kinds but not for SwitchOrEntityEventLogMessage
    /// or DeviceLifecycleEventLogMessage, so those stay false unless their own constructors set it.
    /// </summary>
    public bool IsCountable {
        get => _isCountable;
        init => _isCountable = value;
    }

    public bool HasEclipsingEvents => _hasEclipsingEvents;

    /// <summary>
    /// The two ranged patterns depend on the numeric order of NotificationType. Inserting or
    /// reordering enum members between the bounds changes which entry kind those types get. Any
    /// type not listed takes the default entry.
    /// </summary>
    public static EventLogMessage Create(LogMessage logMessage, ILocalizationService localizationService, IDevicesService devicesService)
        => logMessage.Type switch
        {
            NotificationType.AppUpdating
                or NotificationType.CanNotSendEvent
                or NotificationType.CanNotSendEventDontDefaultRoute
                or NotificationType.CanNotSendEventDontIpAddress
                or NotificationType.CanNotSendResponse
                or NotificationType.CanNotSendResponseDontDefaultRoute
                or NotificationType.CanNotSendResponseDontIpAddress
                or NotificationType.DiscoveryError
                or NotificationType.DslStart
                or NotificationType.HttpHandShakeSendButTcpOutOfConnection
                or NotificationType.UdpHolePunchIncomingConnectionAttempt
                or NotificationType.UdpHolePunchIncomingConnectionAttemptNoResponse
                or NotificationType.UdpHolePunchOutgoingConnectionAttempt
                or NotificationType.UdpHolePunchOutgoingConnectionAttemptNoResponse
                or NotificationType.UdpHolePunchSuccessfulConnectionAttempt
                => new ConnectionEventLogMessage(logMessage, localizationService, devicesService) { IsCountable = logMessage.Countable },

            NotificationType.MasterClosed
                or NotificationType.DslReset
                or (( >= NotificationType.UdpServiceAcceptReBuildLinkConnection)
                    and (<= NotificationType.UdpServiceAcceptBreakConnection))
                or NotificationType.PowerOff
                or NotificationType.BreakIdentified
                or NotificationType.Inactivity
                or NotificationType.Linked
                or NotificationType.MasterReset
                or NotificationType.RelayOff
                or NotificationType.RelayOn
                or NotificationType.Reset
                => new SwitchOrEntityEventLogMessage(logMessage, localizationService, devicesService),

            NotificationType.CommandStart
                or NotificationType.Destroy
                or NotificationType.AppUpdate
                or NotificationType.AppUpdated
                or NotificationType.BackUpNotSend
                or NotificationType.CounterSend
                or NotificationType.CounterSent
                or NotificationType.Reboot
                or NotificationType.HttpHandShakeSend
                or NotificationType.NtpIpSet
                or NotificationType.NtpPortSet
                or NotificationType.NtpTimeoutSet
                or NotificationType.NtpTimeZoneSet
                or NotificationType.MasterStart
                or NotificationType.SwitchStart
                or NotificationType.SwitchRemoveLicense
                or NotificationType.SwitchSetLicense
                or NotificationType.Setup
                or NotificationType.SetupSent
                or NotificationType.SetupSend
                or NotificationType.VerificationOfHardwareSettingsSend
                => new DeviceLifecycleEventLogMessage(logMessage, localizationService, devicesService),

            NotificationType.ConnectionFromTalkerLost
                => new ConnectionFromTalkerLostEventLogMessage(logMessage, localizationService, devicesService) { IsCountable = logMessage.Countable },

            NotificationType.EventApplication
                or NotificationType.EventApplicationPerformOperationOn
                or NotificationType.EventApplicationQuestion
                or NotificationType.EventClear
                or NotificationType.EventFront
                or NotificationType.EventHex
                or NotificationType.TcpError
                or NotificationType.UdpError
                or NotificationType.UdpHolePunchNeedAssertEventState
                or NotificationType.UdpLinkIsClosedCantSendNotification
                => new OneStreamEventLogMessage(logMessage, localizationService, devicesService) { IsCountable = logMessage.Countable},

            (>= NotificationType.Confirmation)
                and (<= NotificationType.ConfirmationAll)
                or NotificationType.General
                => new DefaultEventLogMessage(logMessage, localizationService, devicesService) { IsCountable = logMessage.Countable },

            // The controller's own notification types (network interface, systems, streams...)
            // take the default entry too, which picks their text by type.
            _ => new DefaultEventLogMessage(logMessage, localizationService, devicesService) { IsCountable = logMessage.Countable },
        };

    /// <summary>
    /// With no device it returns without clearing anything, so the name, state and MAC of a removed
    /// device stay shown until another device is attached.
    /// </summary>
    protected virtual void UpdateDeviceInfo() {
        if (Device == null) {
            return;
        }

        IsOnline = Device.IsOnline;

        DeviceName = Device.Name;

        DeviceSystemInfo = Device.SystemInfo;

        // Min throws on an empty sequence, hence the guard. With no interfaces, MacAddress keeps
        // whatever value it had before.
        if (Device.AvbInterfaces.Count > 0) {
            // The interface with the lowest key supplies the address. For example, with keys {3,
            // 1} the MAC comes from interface 1.
            ushort minKey = Device.AvbInterfaces.Keys.Min();
            MacAddress = Device.AvbInterfaces[minKey].MacAddress;
        }
    }
    /// <summary>
    /// The setter does not compare the new value with the current one. Reassigning the same device
    /// unhooks and rehooks it once, so the handler is never attached twice.
    /// </summary>
    public IDevice? Device {
        get => _device;
        set {
            // Unhooking before replacing stops the previous device from still driving updates into
            // this entry.
            if (Device != null) {
                Device.PropertyChanged -= DevicePropertyUpdated;
            }

            _device = value;

            if (Device != null) {
                // Runs before the new subscription, so the entry shows the device's current values
                // even if the device never raises PropertyChanged.
                UpdateDeviceInfo();

                Device.PropertyChanged += DevicePropertyUpdated;
            }
        }
    }

    private void DevicePropertyUpdated(object? sender, DeviceUpdatedEventArgs e) {
        UpdateDeviceInfo();
    }

    /// <summary>
    /// Removal is handled before addition. If one change both removes and adds the same entity, the
    /// entry ends up attached to the added instance.
    /// </summary>
    void DevicesCollectionChanged(object? sender, DeviceCollectionChangedEventArgs e) {
        if (FindDeviceIn(e.RemovedDevices) is not null) {
            Device = null;
        }

        IDevice? newDevice = FindDeviceIn(e.AddedDevices);
        if (newDevice != null) {
            Device = newDevice;
        }
    }

    /// <summary>
    /// Reads _entityId.Value without a check. That is sound only because this is reached solely
    /// from the collection handler, which the constructor registers only when an entity id exists.
    /// If several devices match, the first one wins.
    /// </summary>
    private IDevice? FindDeviceIn(IEnumerable<IDevice> devices)
        => devices.FirstOrDefault(device => device.EntityId == _entityId.Value);

    public void Dispose() {
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }
    /// <summary>
    /// _disposedValue makes repeated calls no-ops. The managed cleanup runs only when disposing is
    /// true.
    /// </summary>
    protected virtual void Dispose(bool disposing) {
        if (!_disposedValue) {
            if (disposing) {
                // Goes through the Device setter so the current device's PropertyChanged handler
                // is removed.
                Device = null;

                // Mirrors the constructor, which subscribed to the collection event only when an
                // entity id was present.
                if (_entityId.HasValue) {
                    _devicesService.DeviceCollectionChanged -= DevicesCollectionChanged;
                }
            }

            _disposedValue = true;
        }
    }
}
