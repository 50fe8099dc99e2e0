/*
 * Exercises SamplingRateService over faked controller, stream-info and stream-connections services
 * and an in-memory store. The tests cover which devices a change of the global rate would
 * interrupt, and what setting the rate sends, stores and raises. They also cover how
 * StreamingFormat decodes, names and compares format values. _connected decides which entities
 * have a connection and _outputFormats overrides a talker's output format, so each test shapes the
 * network by filling these two.
 */
using Model;
using Model.Controller;
using Model.SamplingRate;
using Model.StreamConnections;
using Model.StreamInfo;
using Xunit;

namespace Tests.Model;

/// <summary>
/// The global sampling rate: which devices a change interrupts, and the change itself.
/// </summary>
public class SamplingRateTests
{
    private readonly Fake<IControllerService> _controller = Fake<IControllerService>.Create();
    private readonly Fake<IStreamInfoService> _streamInfo = Fake<IStreamInfoService>.Create();
    private readonly Fake<IStreamConnectionsService> _connections = Fake<IStreamConnectionsService>.Create();
    private readonly Storage _storage = new();
    private readonly HashSet<EntityId> _connected = new();
    private readonly Dictionary<EntityId, ulong> _outputFormats = new();
    private readonly SamplingRateService _service;

    /// <summary>
    /// Keeps the cached rate in memory, starting at 48 kHz, so a test can read what the service
    /// stores.
    /// </summary>
    private class Storage : ISamplingRateStorageService
    {
        public Freq SamplingRateCachedValue { get; set; } = Freq.Freq48K;
    }

    public SamplingRateTests()
    {
        // For an entity in _connected, both connection queries answer one audio connection to
        // entity 0xFF; for any other entity they answer none.
        _connections.Returns = (method, args) => method.Name switch
        {
            nameof(IStreamConnectionsService.GetAvailableConnectionsForTalker) or nameof(IStreamConnectionsService.GetAvailableConnectionsForListener) =>
                _connected.Contains((EntityId)args[0]!)
                    ? new[] { new StreamConnection((EntityId)args[0]!, 0, new EntityId(0xFF), 0, StreamConnectionType.Audio) }
                    : Array.Empty<StreamConnection>(),
            _ => null,
        };
        // An entity without an override sends the 48 kHz eight-channel AAF format.
        _streamInfo.Returns = (method, args) => method.Name == nameof(IStreamInfoService.GetOutputStreamFormat)
            ? new StreamingFormat(_outputFormats.GetValueOrDefault((EntityId)args[0]!, Entities.Aaf48k8Ch))
            : null;
        _service = new SamplingRateService(_storage, _controller.Object, _streamInfo.Object, _connections.Object);
    }

    [Fact]
    public void OnlyConnectedDevicesThatMustChangeAreInterrupted()
    {
        var connectedAt48k = Entities.Device(Entities.Online(0x1, samplingRate: 48000));
        var idleAt48k = Entities.Device(Entities.Online(0x2, samplingRate: 48000));
        var connectedAt96k = Entities.Device(Entities.Online(0x3, samplingRate: 96000));
        // The audio unit already runs at 96 kHz, but the talker stream still sends 48 kHz.
        var connectedStreamAt48k = Entities.Device(Entities.Online(0x4, samplingRate: 96000));
        _connected.UnionWith(new[] { connectedAt48k.EntityId, connectedAt96k.EntityId, connectedStreamAt48k.EntityId });
        _outputFormats[connectedAt96k.EntityId] = Entities.Aaf96k8Ch;

        // Changing to 96 kHz: the idle device has no connection, and the connected 96 kHz device
        // already runs and sends at 96 kHz, so neither is interrupted.
        var interrupted = _service.ResolveInterruptedDevices(new IDevice[] { connectedAt48k, idleAt48k, connectedAt96k, connectedStreamAt48k }, Freq.Freq96K);

        // The device whose unit runs at 96 kHz is still interrupted because its output stream
        // sends 48 kHz; the result keeps the input order.
        Assert.Equal(new[] { connectedAt48k, connectedStreamAt48k }, interrupted);
    }

    [Fact]
    public async Task SettingTheGeneralRateSendsItKeepsItAndTellsListeners()
    {
        var device = Entities.Device(Entities.Online(0x1));
        Freq? strong = null, weak = null;
        _service.GeneralSamplingRateChanged += (_, e) => strong = e.Frequency;
        _service.WeakGeneralSamplingRateChanged += (_, e) => weak = e.Frequency;

        await _service.SetGeneralSamplingRate(Freq.Freq96K, new[] { device });

        // One SetSamplingRate call carries the rate and the ids of the devices given.
        var call = Assert.Single(_controller.CallsTo(nameof(IControllerService.SetSamplingRate)));
        Assert.Equal(Freq.Freq96K, call[0]);
        Assert.Equal(new[] { device.EntityId }, (IEnumerable<EntityId>)call[1]!);
        Assert.Equal(Freq.Freq96K, _service.GeneralSamplingRate);
        Assert.Equal(Freq.Freq96K, _storage.SamplingRateCachedValue);
        Assert.Equal(Freq.Freq96K, strong);
        // Both the strong and the weak event report the new rate.
        Assert.Equal(Freq.Freq96K, weak);
    }

    [Fact]
    public void StreamFormatsAreDecodedAndCompared()
    {
        var format = new StreamingFormat(Entities.Aaf48k8Ch);
        Assert.True(format.IsAAF);
        Assert.Equal(Freq.Freq48K, format.Rate);
        Assert.Equal(8, format.ChannelsCount);
        // The expected bandwidth works out as (66 + 192 + 1) * 8000 * 8 = 259 * 64000 =
        // 16,576,000.
        Assert.Equal((66 + 8 * 4 * 6 + 1) * 8000 * 8ul, format.Bandwidth);

        // The same kind of format at another rate is a rate mismatch; a different kind of format
        // is a format mismatch.
        Assert.Equal(FormatComparisonResult.SamplingRateMismatch, format.CompareTo(new StreamingFormat(Entities.Aaf96k8Ch)));
        Assert.Equal(FormatComparisonResult.FormatMismatch, format.CompareTo(new StreamingFormat(0x0410_6001_0000_BB80ul)));
        // Against a list, the result is Equal when any entry matches, here the second.
        Assert.Equal(FormatComparisonResult.Equal,
            format.CompareTo(new[] { new StreamingFormat(Entities.Aaf96k8Ch), new StreamingFormat(Entities.Aaf48k8Ch) }));
        var crf = new StreamingFormat(0x0410_6001_0000_BB80ul);
        Assert.True(crf.IsCRF);
        Assert.Equal(Freq.Freq48K, crf.Rate);

        // Only Milan (AAF) formats get channel rows; the others are shown by their name.
        Assert.True(format.IsMilanSupported);
        Assert.Equal("AAF 8ch 48kHz", format.FormatName);
        Assert.False(crf.IsMilanSupported);
        Assert.Equal("CRF 48kHz", crf.FormatName);
        Assert.False(StreamingFormat.None.IsMilanSupported);
    }
}
