using System.Collections.Immutable;
using System.ComponentModel;
using System.Diagnostics;
using CommunityToolkit.Mvvm.ComponentModel;
using Model;
using Model.Controller;
using Model.SamplingRate;

namespace ViewModels.CommonObservables;

/// <summary>
/// The view model of one device: the model device's state as observable properties, with its
/// streams and clusters. Two instances of one entity are equal.
/// </summary>
[DebuggerDisplay("{Name}")]
public partial class ObservableDevice : ObservableObject
{
    private readonly IDevice _coreDevice;
    private readonly SynchronizationContext? _synchronizationContext;
    private readonly List<ObservableInputStream> _inputStreams = new();
    private readonly List<ObservableOutputStream> _outputStreams = new();

    [ObservableProperty] private string _name;
    [ObservableProperty] private bool _isSelected;
    [ObservableProperty] private bool _isIdentifying;
    [ObservableProperty] private bool _isLocked;
    [ObservableProperty] private bool _isOnline;
    [ObservableProperty] private string _firmware;
    [ObservableProperty] private ClockDomainState _clockDomainState;
    [ObservableProperty] private IConfiguration? _selectedConfiguration;

    public ObservableDevice(IDevice device)
    {
        _coreDevice = device;
        // Updates from the model arrive on its threads; they are posted to the context the device
        // was built on, which is the UI thread for the view models that build devices.
        _synchronizationContext = SynchronizationContext.Current;

        // The clusters come first: the streams' mappings point at them.
        InputClusters = device.InputClusters.ToImmutableDictionary(pair => pair.Key, pair => ObservableInputCluster.Create(this, pair.Value));
        OutputClusters = device.OutputClusters.ToImmutableDictionary(pair => pair.Key, pair => new ObservableOutputCluster(this, pair.Value));

        foreach (var stream in device.InputAudioStreams)
        {
            _inputStreams.Add(ObservableInputStream.Create(this, stream, _inputStreams));
        }

        foreach (var stream in device.OutputAudioStreams)
        {
            _outputStreams.Add(ObservableOutputStream.GetNextOwner(this, stream, _outputStreams));
        }

        UpdateCore();
        device.WeakPropertyChanged += CoreDevicePropertyChanged;
    }

    public IDevice CoreDevice => _coreDevice;

    public EntityId EntityId => _coreDevice.EntityId;

    public DeviceUniqueKey DeviceUniqueKey => _coreDevice.DeviceUniqueKey;

    public string Vendor => _coreDevice.Vendor;

    public string Type => _coreDevice.Type;

    public string VendorAndType => $"{_coreDevice.Vendor} {_coreDevice.Type}";

    public bool IsVirtual => _coreDevice.IsVirtual;

    public bool IsKnown => _coreDevice.IsKnown;

    /// <summary>
    /// Commands go only to known devices: an unknown one just shows a model that can't be read.
    /// </summary>
    public bool IsControllable => _coreDevice.IsKnown;

    public bool IsTalker => _coreDevice.IsTalker;

    public bool IsListener => _coreDevice.IsListener;

    public bool IsRedundant => _coreDevice.IsRedundant;

    public MilanCompliance MilanCompliance => _coreDevice.MilanCompliance;

    public DeviceSystemInfo SystemInfo => _coreDevice.SystemInfo;

    public IClockDomain DefaultClockDomain => _coreDevice.DefaultClockDomain;

    public ImmutableDictionary<ushort, IConfiguration> Configurations => _coreDevice.Configurations;

    public ulong FirmwareUpgradeMaxLength => _coreDevice.FirmwareUpgradeMaxLength;

    public IReadOnlyList<ObservableInputStream> InputStreams => _inputStreams;

    public IReadOnlyList<ObservableOutputStream> OutputStreams => _outputStreams;

    /// <summary>
    /// The streams a connection is made to: one of each redundant pair and every single stream.
    /// </summary>
    public IReadOnlyList<ObservableInputStream> BindableInputAudioStreams => _inputStreams.Where(stream => stream.IsBindable).ToList();

    public IReadOnlyList<ObservableOutputStream> BindableOutputAudioStreams => _outputStreams.Where(stream => stream.IsBindable).ToList();

    public ImmutableDictionary<uint, ObservableInputCluster> InputClusters { get; }

    public ImmutableDictionary<uint, ObservableOutputCluster> OutputClusters { get; }

    /// <summary>
    /// Whether the first audio unit converts the sampling rate of its inputs.
    /// </summary>
    public bool HasInputSRC => _coreDevice.AudioUnits.Values.FirstOrDefault()?.SupportsSamplingRateConvertionForInput ?? false;

    /// <summary>
    /// A device leads a clock domain of the given rate when it can be a clock source and one of
    /// its clock output streams supports a media clock of that rate's family (a 48 kHz media clock
    /// leads 96 kHz too).
    /// </summary>
    public bool CanBeALeaderForSamplingRate(Freq freq)
    {
        return _coreDevice.CanBeAClockSource
               && _coreDevice.OutputClockStreams.Any(stream => stream.SupportedFormats.Any(format => format.Rate is { } rate && freq.IsMultipleOf(rate)));
    }

    public Task ChangeName(string newName) => _coreDevice.ChangeName(newName);

    public Task Identify() => _coreDevice.Identify();

    /// <summary>
    /// The device's input mappings as they are now: stream, then stream channel, then clusters.
    /// </summary>
    public DeviceMappingsSnapshot GetMappingsDefinition() => new(this, _inputStreams.ToDictionary(
        stream => stream,
        stream => (IReadOnlyDictionary<uint, IReadOnlySet<ObservableInputCluster>>)stream.BuildMappings(stream.CoreStream.Mappings ?? ImmutableDictionary<uint, IReadOnlySet<IAudioInputCluster>>.Empty)));

    /// <summary>
    /// Reads the model device's state again.
    /// </summary>
    public void Update()
    {
        UpdateCore();
    }

    /// <summary>
    /// Runs on every update; a derived view model refreshes what it computes from the device.
    /// </summary>
    protected virtual void OnUpdate()
    {
    }

    /// <summary>
    /// Reads the name again; true when it was read.
    /// </summary>
    protected virtual Task<bool> FetchName()
    {
        Name = _coreDevice.Name;
        return Task.FromResult(true);
    }

    protected void OutputStreamPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        Update();
    }

    private void UpdateCore()
    {
        Name = _coreDevice.Name;
        Firmware = _coreDevice.Firmware;
        IsIdentifying = _coreDevice.IsIdentifying;
        IsLocked = _coreDevice.LockingControllerEntityId.HasValue;
        IsOnline = _coreDevice.IsOnline;
        ClockDomainState = _coreDevice.ClockDomainState;
        SelectedConfiguration = _coreDevice.Configurations.Values.FirstOrDefault(configuration => configuration.IsSelected);

        foreach (var stream in _inputStreams)
        {
            stream.UpdateFromCoreStream();
        }

        foreach (var stream in _outputStreams)
        {
            stream.UpdateFromCoreStream();
        }

        OnUpdate();
    }

    private void CoreDevicePropertyChanged(object? sender, DeviceUpdatedEventArgs e) => RunOnContext(Update);

    /// <summary>
    /// Runs an update from the model on the context the device was built on (its streams are built
    /// with it), posting it there when it arrives on another thread.
    /// </summary>
    internal void RunOnContext(Action update)
    {
        if (_synchronizationContext is null || _synchronizationContext == SynchronizationContext.Current)
        {
            update();
        }
        else
        {
            _synchronizationContext.Post(_ => update(), null);
        }
    }

    public override bool Equals(object? obj) => obj is ObservableDevice device && device.EntityId.Equals(EntityId);

    public override int GetHashCode() => EntityId.GetHashCode();

    public override string ToString() => Name;
}
