/*
 * Captures a device's map from input streams to connected output streams, along with each input
 * stream's current format and supported formats as they are at construction. The format maps are
 * filled once in the constructor, so later format changes on a stream do not show here. The other
 * views are derived on every read. One is a map keyed by stream Index, and the other is a set of
 * connection ids that pairs each input's controller stream id with its talker's id.
 */
using System.Collections.Generic;
using System.Linq;
using Model.Controller;
using Model.StreamConnections;
using Model.StreamInfo;
using ViewModels.CommonObservables;

namespace ViewModels.Services.Interfaces;

public class DeviceStreamConnectionsSnapshot
{
    private readonly ObservableDevice _device;
    private readonly IReadOnlyDictionary<ObservableInputStream, ObservableOutputStream> _inputStreamConnections;
    private readonly IReadOnlyDictionary<ObservableInputStream, StreamingFormat> _currentFormats;

    private readonly IReadOnlyDictionary<ObservableInputStream, IReadOnlyCollection<StreamingFormat>>
        _supportedFormats;

    /// <summary>
    /// The formats are read from each connected input stream as it is now.
    /// </summary>
    public DeviceStreamConnectionsSnapshot(ObservableDevice device,
        IReadOnlyDictionary<ObservableInputStream, ObservableOutputStream> inputStreamConnections)
    {
        _device = device;
        // The connection map is kept by reference, not copied.
        _inputStreamConnections = inputStreamConnections;
        // Both format maps use the connection map's keys, so every connected input stream gets
        // exactly one entry in each.
        _currentFormats = inputStreamConnections.Keys.ToDictionary(stream => stream, getCurrentFormatForInputStream);
        _supportedFormats = inputStreamConnections.Keys.ToDictionary(stream => stream, getSupportedFormatsForInputStream);
    }

    public ObservableDevice Device => _device;

    public IReadOnlyDictionary<ObservableInputStream, ObservableOutputStream> InputStreamConnections =>
        _inputStreamConnections;

    public IReadOnlyDictionary<ObservableInputStream, StreamingFormat> CurrentFormats => _currentFormats;

    public IReadOnlyDictionary<ObservableInputStream, IReadOnlyCollection<StreamingFormat>> SupportedFormats =>
        _supportedFormats;

    /// <summary>
    /// A new dictionary is built on each read, and two input streams with the same Index would make
    /// ToDictionary throw.
    /// </summary>
    public IReadOnlyDictionary<int, StreamingFormat> CurrentFormatsByIndex => CurrentFormats.ToDictionary(
        (pair) => pair.Key.Index,
        (pair) => pair.Value);

    private static IReadOnlyCollection<StreamingFormat> getSupportedFormatsForInputStream(
        ObservableInputStream stream) =>
        stream.SupportedFormats.ToList();

    private static StreamingFormat getCurrentFormatForInputStream(ObservableInputStream stream) =>
        stream.CurrentFormat;

    /// <summary>
    /// A null output stream gives a talker id built from EntityId(0) and 0. Pairs that yield equal
    /// ids collapse into one set entry.
    /// </summary>
    public ISet<StreamConnectionId> GetConnectionIds => InputStreamConnections.Select(
        (pair) => new StreamConnectionId(
            pair.Key.ControllerStreamId,
            pair.Value?.GetTalkerStreamId() ?? new TalkerStreamId(new EntityId(0), 0))).ToHashSet();
}
