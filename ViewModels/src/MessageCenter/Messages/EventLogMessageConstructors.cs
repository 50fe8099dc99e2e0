using System.ComponentModel;
using Model.Controller;
using Model.MessageCenter;
using ViewModels.Services.Interfaces;

namespace ViewModels.MessageCenter.Messages;

// The constructors and members of the event-log entries whose other pieces hold only their steps.

public partial class DefaultEventLogMessage
{
    public DefaultEventLogMessage(LogMessage logMessage, ILocalizationService localizationService, IDevicesService devicesService)
        : base(logMessage, localizationService, devicesService)
    {
    }
}

/// <summary>
/// An entry about a switch or an entity: without a known device the entry stands for the switch
/// that the logged id names, which is taken to be online.
/// </summary>
public partial class SwitchOrEntityEventLogMessage
{
    public SwitchOrEntityEventLogMessage(LogMessage logMessage, ILocalizationService localizationService, IDevicesService devicesService)
        : base(logMessage, localizationService, devicesService)
    {
        if (Device == null)
        {
            UpdateDeviceInfoAsSwitch();
            IsOnline = true;
        }
    }

    protected override void UpdateDeviceInfo()
    {
        if (Device == null)
        {
            UpdateDeviceInfoAsSwitch();
            return;
        }

        base.UpdateDeviceInfo();
    }

    private void UpdateDeviceInfoAsSwitch()
    {
        var entityId = _logMessage.EntityId;
        DeviceName = entityId?.ToString() ?? string.Empty;
        MacAddress = entityId?.ToMacAddress();
    }
}

/// <summary>
/// An entry about one input stream of the logged entity; its text follows the stream's name.
/// </summary>
public partial class OneStreamEventLogMessage
{
    public OneStreamEventLogMessage(LogMessage logMessage, ILocalizationService localizationService, IDevicesService devicesService)
        : base(logMessage, localizationService, devicesService)
    {
        if (Device != null)
        {
            InputAudioStream = Device.InputAudioStreams.FirstOrDefault(stream => logMessage.StreamIndexes.Contains(stream.Index));
        }

        if (InputAudioStream != null)
        {
            InputAudioStream.PropertyChanged += StreamPropertyUpdated;
        }

        UpdateMessage();
    }

    public IAvbInputStream? InputAudioStream
    {
        get => _inputAudioStream;
        private set => _inputAudioStream = value;
    }

    private void StreamPropertyUpdated(object? sender, PropertyChangedEventArgs e)
    {
        _inputStreamName = InputAudioStream?.Name ?? _inputStreamName;
        UpdateMessage();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && InputAudioStream != null)
        {
            InputAudioStream.PropertyChanged -= StreamPropertyUpdated;
        }

        base.Dispose(disposing);
    }
}

/// <summary>
/// An entry about a device's life cycle (start, setup, reboot, update).
/// </summary>
public class DeviceLifecycleEventLogMessage : EventLogMessage
{
    public DeviceLifecycleEventLogMessage(LogMessage logMessage, ILocalizationService localizationService, IDevicesService devicesService)
        : base(logMessage, localizationService, devicesService)
    {
    }
}
