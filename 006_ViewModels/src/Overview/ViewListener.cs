using CommunityToolkit.Mvvm.ComponentModel;
using Model.StreamInfo;
using ViewModels.CommonObservables;
using System.Collections.Generic;
using System.Linq;


namespace ViewModels.Overview;

public class ViewListener : ViewDevice {
    private readonly IReadOnlyList<ViewStream> _viewStreams;
    public override IReadOnlyList<ViewStream> ViewStreams => _viewStreams;
    /// <summary>
    /// Rebuilt on every read as the union of all input streams' formats, so duplicates across
    /// streams count once.
    /// </summary>
    public HashSet<StreamingFormat> AllStreamingFormats => InputStreams.SelectMany(stream => stream.SupportedFormats).ToHashSet();
}
