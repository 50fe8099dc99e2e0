/*
 * Wraps a model input stream for UI binding. It mirrors the stream's MSRP latency, its
 * over-latency flag and its cluster mappings as observable properties, and refreshes them when the
 * model raises PropertyChanged. Create builds the wrapper and, when a stream with the redundant
 * index is already among the effective inputs, links the two streams to each other. Once they are
 * linked, each stream listens to the other so that the combined values (the larger latency, and
 * whether either stream is over latency) stay current. Equality rests on the parent device and the
 * stream index.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Model.Controller;
using Model.StreamInfo;
using Model.Utils;
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace ViewModels.CommonObservables;

public partial class ObservableInputStream : ObservableStream
{
    [ObservableProperty]
    private MsrpLatency? _msrpAccumulatedLatency;
    [ObservableProperty]
    private MsrpLatency _maxRedundantAccumulatedLatency;
    [ObservableProperty]
    private bool _hasMsrpOverLatency;
    [ObservableProperty]
    private bool _hasRedundantMsrpOverLatency;
    [ObservableProperty]
    private IReadOnlyDictionary<uint, IReadOnlySet<ObservableInputCluster>> _mappings;
    private ObservableInputStream? _redundantStream;

    private static readonly IEqualityComparer<KeyValuePair<uint, IReadOnlySet<ObservableInputCluster>>> _mappingsEqualityComparer = EqualityComparers.DictonaryOfSetsComparer<uint, ObservableInputCluster>();

    public static ObservableInputStream Create(ObservableDevice parentDevice, IAvbInputStream newInput, List<ObservableInputStream> effectiveInputs)
    {
        // Only the first redundant index is used. A stream on a nonzero interface that has a
        // redundant index gets no effective-inputs index. Any other stream gets one more than the
        // number of bindable inputs already listed, so with two bindable inputs it gets 3.
        var newStream = new ObservableInputStream(parentDevice, (InterfaceType)newInput.AvbInterface, (int)newInput.Index, newInput.RedundantStreamIndexes.Count > 0 ? (int)newInput.RedundantStreamIndexes.First() : null,
            newInput.AvbInterface != 0 && newInput.RedundantStreamIndexes.Count > 0 ? null : effectiveInputs.Where(input => input.IsBindable).Count() + 1
            , newInput.SupportedFormats, newInput.Name, newInput.CurrentFormat, newInput);
        if (newStream.RedundantIndex.HasValue)
        {
            // The partner may not exist yet. When it is created later, its own Create call finds
            // this stream and links both.
            var stream = effectiveInputs.Find(input => input.Index == newStream.RedundantIndex);
            if (stream != null)
            {
                newStream.SetRedundantStream(stream);
                stream.SetRedundantStream(newStream);
            }
        }
        return newStream;
    }

    public ObservableInputStream(ObservableDevice parentDevice, InterfaceType avbInterface, int streamIndex, int? redundantStreamIndex, int? effectiveInputsIndex, ICollection<StreamingFormat> supportedFormats, string name, StreamingFormat streamFormat, IAvbInputStream coreStream) : base(parentDevice, avbInterface, streamIndex, redundantStreamIndex, effectiveInputsIndex, coreStream)
    {
        // The model holds no mappings until the device first reports them.
        _mappings = coreStream.Mappings is null ? new Dictionary<uint, IReadOnlySet<ObservableInputCluster>>().AsReadOnly() : BuildMappings(coreStream.Mappings);
        // When DynamicInfo is null the latency stays null and the flag stays false.
        _msrpAccumulatedLatency = coreStream.DynamicInfo?.MsrpAccumulatedLatency;
        _hasMsrpOverLatency = coreStream.DynamicInfo?.HasMrspOverLatency ?? false;
        coreStream.PropertyChanged += CoreStreamPropertyChanged;
    }

    private ObservableInputStream? RedundantStream
    {
        get => _redundantStream;
        set
        {
            // The old partner is unsubscribed before the new one is subscribed, so a replaced
            // partner no longer triggers updates here.
            if (_redundantStream != null)
            {
                _redundantStream.PropertyChanged -= RedundantStreamPropertyChanged;
            }

            _redundantStream = value;

            if (_redundantStream != null)
            {
                _redundantStream.PropertyChanged += RedundantStreamPropertyChanged;
            }

            // The common name and both combined values depend on the partner, so they are
            // recomputed whenever it changes.
            CommonName = GetCommonName();
            UpdateMaxLatency();
            UpdateMsrpOverLatency();
        }
    }

    protected override ObservableStream? GetRedundantStream() => _redundantStream;

    public new IAvbInputStream CoreStream => (IAvbInputStream)base.CoreStream;

    private void SetRedundantStream(ObservableInputStream redundantStream) => RedundantStream = redundantStream;

    private Model.Controller.AvbInputStream? Core => CoreStream as Model.Controller.AvbInputStream;

    public Model.Controller.ListenerStreamId ControllerStreamId => new(ParentDevice.EntityId, Index);

    /// <summary>
    /// Each model cluster is resolved through ParentDevice.InputClusters by its Index, so every
    /// mapped index must exist there. Clusters that resolve to the same entry collapse into one in
    /// the set.
    /// </summary>
    public ReadOnlyDictionary<uint, IReadOnlySet<ObservableInputCluster>> BuildMappings(IReadOnlyDictionary<uint, IReadOnlySet<Model.Controller.IAudioInputCluster>> mappings) 
        => mappings.Select(mapping => KeyValuePair.Create<uint, IReadOnlySet<ObservableInputCluster>>(mapping.Key, mapping.Value.Select(cluster => ParentDevice.InputClusters[cluster.Index]).ToHashSet())).ToDictionary().AsReadOnly();

    /// <summary>
    /// The partner is also an ObservableInputStream, so its property names match this class's own
    /// names.
    /// </summary>
    private void RedundantStreamPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        switch (e.PropertyName)
        {
            case nameof(MsrpAccumulatedLatency):
                UpdateMaxLatency();
                break;
            case nameof(HasMsrpOverLatency):
                UpdateMsrpOverLatency();
                break;
        }
    }

    private void CoreStreamPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        switch (e.PropertyName)
        {
            case nameof(IAvbInputStream.DynamicInfo):
                // The stream's own values are set first, because the combined values below are
                // computed from them.
                MsrpAccumulatedLatency = CoreStream.DynamicInfo?.MsrpAccumulatedLatency;
                HasMsrpOverLatency = CoreStream.DynamicInfo?.HasMrspOverLatency ?? false;
                UpdateMaxLatency();
                UpdateMsrpOverLatency();
                break;
            case nameof(IAvbInputStream.Mappings):
                UpdateMappings();
                break;
        }
    }

    internal void UpdateMaxLatency()
    {
        // A missing latency counts as 0 ns. For example, own latency 500 and partner latency null
        // give a maximum of 500.
        var maxRedundantLatency = Math.Max(MsrpAccumulatedLatency?.Nanoseconds ?? 0, RedundantStream?.MsrpAccumulatedLatency?.Nanoseconds ?? 0);
        MaxRedundantAccumulatedLatency = new MsrpLatency(maxRedundantLatency);
    }

    internal void UpdateMsrpOverLatency()
    {
        HasRedundantMsrpOverLatency = HasMsrpOverLatency || (RedundantStream != null && RedundantStream.HasMsrpOverLatency);
    }

    protected void UpdateMappings()
    {
        var mappings = BuildMappings(CoreStream.Mappings);
        // The maps are compared entry by entry, with each key's cluster set compared as a set.
        // Mappings is reassigned only when something differs, so bound views are not notified of
        // unchanged data.
        if (!Mappings.SequenceEqual(mappings, _mappingsEqualityComparer))
        {
            Mappings = mappings;
        }
    }

    public override bool Equals(object? obj)
    {
        if (obj is not ObservableInputStream other)
        {
            return false;
        }

        // The same fields feed GetHashCode, so two wrappers of one device's stream index are equal
        // and hash alike.
        return ParentDevice.Equals(other.ParentDevice) && Index == other.Index;
    }

    public override int GetHashCode() => HashCode.Combine(ParentDevice, Index);
}
