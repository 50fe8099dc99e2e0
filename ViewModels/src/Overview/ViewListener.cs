/*
 * Wraps a listener device so each input stream appears as a ViewInputStream, and pools all input
 * streams' supported formats for comparison with output streams.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Model;
using Model.StreamInfo;
using ViewModels.CommonObservables;
using System.Collections.Generic;
using System.Linq;


namespace ViewModels.Overview;

public class ViewListener : ViewDevice {
    private readonly IReadOnlyList<ViewStream> _viewStreams;
    public override IReadOnlyList<ViewStream> ViewStreams => _viewStreams;

    public ViewListener(IDevice device) : base(device)
    {
        _viewStreams = InputStreams.Select(stream => new ViewInputStream(stream)).ToList();
    }
    /// <summary>
    /// Formats shared by several streams collapse into one set entry.
    /// </summary>
    public HashSet<StreamingFormat> AllStreamingFormats => InputStreams.SelectMany(stream => stream.SupportedFormats).ToHashSet();
}
