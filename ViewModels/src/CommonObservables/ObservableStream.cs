using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Model.Controller;
using Model.StreamInfo;
using Newtonsoft.Json;
using NLog;
using System.ComponentModel;
using System.Threading.Tasks;

namespace ViewModels.CommonObservables;

public abstract partial class ObservableStream : ObservableObject
{
    #region Fields

    private readonly ObservableDevice _parentDevice;
    private readonly InterfaceType _interfaceType;
    private readonly int _index;
    private readonly int? _redundantIndex;
    private readonly int? _idxInGroup;
    private readonly ICollection<StreamingFormat> _supportedStreamingFormats;

    #endregion Fields

    #region Constructor/Destructor

    /// <summary>
    /// Used when deserializing: no parent device is set, and the stream comes from the container
    /// rather than from a device.
    /// </summary>
    [JsonConstructor]
    internal ObservableStream(
        string defaultName,
        string name,
        InterfaceType interfaceType,
        int index,
        int? redundantIndex,
        int? idxInGroup,
        StreamingFormat currentFormat,
        ICollection<StreamingFormat> supportedStreamingFormats)
    {
        _name = name;
        _interfaceType = interfaceType;
        _index = index;
        _redundantIndex = redundantIndex;
        _idxInGroup = idxInGroup;
        CurrentFormat = currentFormat;
        _supportedStreamingFormats = supportedStreamingFormats;
        // Name is set through the backing field before this point, so OnNameChanged does not fire
        // here and the common name is computed once explicitly.
        CommonName = GetCommonName();
    }

    internal ObservableStream(ObservableDevice parentDevice, InterfaceType interfaceType, int index, int? redundantIndex, int? idxInGroup,
        IAvbStream avbStream) : this(avbStream.DefaultName, avbStream.Name, interfaceType, index, redundantIndex, idxInGroup, avbStream.CurrentFormat, avbStream.SupportedFormats)
    {
        _parentDevice = parentDevice;
        // Overrides the container instance so renames and refreshes go to the device's own stream.
        CoreStream = avbStream;
        // The stream's own rename event can come after the device's update, on the event thread.
        // Held weakly, as the device's wrapper holds its device's event, so a wrapper that is
        // dropped is not kept alive by its stream.
        avbStream.WeakPropertyChanged += CoreStreamPropertyChanged;
    }

    #endregion Constructor/Destructor

    #region Properties

    /// <summary>
    /// Actual Name of Stream
    /// </summary>
    [ObservableProperty]
    private string _name;

    [ObservableProperty] private string _commonName;

    [ObservableProperty]
    private StreamingFormat _currentFormat;

    public ObservableDevice ParentDevice => _parentDevice;

    public InterfaceType Interface => _interfaceType;

    public int Index => _index;

    public int? RedundantIndex => _redundantIndex;

    public int? IdxInGroup => _idxInGroup;

    /// <summary>
    /// Only streams with a place in the group (one of a redundant pair, or a single stream) take
    /// connections.
    /// </summary>
    public bool IsBindable => _idxInGroup.HasValue;

    public ICollection<StreamingFormat> SupportedFormats => _supportedStreamingFormats;

    public string DefaultName => CoreStream.DefaultName;

    #endregion Properties

    /// <summary>
    /// Null for a primary stream, which makes IsPrimary true.
    /// </summary>
    public ObservableStream? RedundantStream => GetRedundantStream();

    [JsonIgnore]
    public bool IsPrimary => RedundantStream == null;

    protected IAvbStream CoreStream { get; }

    #region Methods

    /// <summary>
    /// Matches either the primary index or, when present, the redundant index.
    /// </summary>
    public bool HasIndex(int index)
    {
        if (index == Index)
            return true;

        if (!RedundantIndex.HasValue)
            return false;

        return index == RedundantIndex.Value;
    }

    private void CoreStreamPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(IAvbStream.Name))
            _parentDevice.RunOnContext(UpdateFromCoreStream);
    }

    /// <summary>
    /// Only forwards to the device; Name updates when the device reports the new name.
    /// </summary>
    public Task ChangeName(string name)
    {
        return CoreStream.ChangeName(name);
    }

    /// <summary>
    /// Pulls the device's current values; setting Name also recomputes CommonName.
    /// </summary>
    public void UpdateFromCoreStream()
    {
        Name = CoreStream.Name;
        CurrentFormat = CoreStream.CurrentFormat;
    }

    /// <summary>
    /// Keeps CommonName in step with every later rename.
    /// </summary>
    partial void OnNameChanged(string name)
    {
        CommonName = GetCommonName();
    }

    #endregion Methods
}
