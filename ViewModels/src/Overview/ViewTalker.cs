/*
 * Wraps a device as a talker view item, building one view wrapper per output stream and tracking
 * whether it is online, Milan-compliant and inside the selected system. The system flag is
 * refreshed from the service's change event, the online-and-Milan flag from this object's own
 * property changes, and both feed IsOnlineMilanForCurrentSystem. Format comparison checks current
 * output formats against a format set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using CommunityToolkit.Mvvm.ComponentModel;

using Model;
using Model.StreamInfo;
using Model.SystemId;
using ViewModels.CommonObservables;

namespace ViewModels.Overview;

public partial class ViewTalker: ViewDevice
{
    private readonly IReadOnlyList<ViewOutputStream> _viewOutputStreams;

    private IDeviceSystemService _deviceSystemService;

    /// <summary>
    /// Both flags raise a notification for the combined property, since it is computed and has no
    /// setter of its own.
    /// </summary>
    [NotifyPropertyChangedFor(nameof(IsOnlineMilanForCurrentSystem))]
    [ObservableProperty]
    private bool _isOnlineAndMilan;

    [NotifyPropertyChangedFor(nameof(IsOnlineMilanForCurrentSystem))]
    [ObservableProperty]
    private bool _isFromDifferentSystem;

    public bool IsMilan => CoreDevice.MilanCompliance != default;

    public bool IsOnlineMilanForCurrentSystem => IsOnlineAndMilan && !IsFromDifferentSystem;

    public IReadOnlyList<ViewOutputStream> ViewOutputStreams => _viewOutputStreams;

    public override IReadOnlyList<ViewStream> ViewStreams => _viewOutputStreams;

    public ViewTalker(IDevice device, IDeviceSystemService deviceSystemService) : base(device)
    {
        _deviceSystemService = deviceSystemService;
        _viewOutputStreams = OutputStreams.Select(stream => new ViewOutputStream(stream, this)).ToList();
        // Assigned through the field so construction raises no change notification before anyone
        // can listen.
        _isOnlineAndMilan = IsOnline && IsMilan;
        UpdateIsFromDifferentSystem();
        _deviceSystemService.SelectedSystemChanged += (_, _) => UpdateIsFromDifferentSystem();
        // Recomputes on every property change; the generated setter only notifies when the value
        // differs, so the self-triggered event does not loop.
        PropertyChanged += OnOnlineOrMilanChanged;
    }

    public HashSet<StreamingFormat> AllStreamingFormats => OutputStreams.SelectMany(s => s.SupportedFormats).ToHashSet();

    public FormatComparisonResult CompareStreamingFormats(ViewStream stream)
    {
        return CompareStreamingFormats(stream.SupportedFormats);
    }

    public FormatComparisonResult CompareStreamingFormats(ViewListener listener)
    {
        return CompareStreamingFormats(listener.AllStreamingFormats);
    }

    public FormatComparisonResult CompareStreamingFormats(IEnumerable<StreamingFormat> formats)
    {
        // An exact match of any stream's current format counts as full compatibility and
        // short-circuits the per-stream comparison.
        if (OutputStreams.Select(s => s.CurrentFormat).Any(f => formats.Contains(f)))
        {
            return default;
        }

        // With no exact match, each stream's current format is compared against the whole set and
        // the results are reduced with MinDiff.
        return OutputStreams.Select(s => s.CurrentFormat.CompareTo(formats)).MinDiff();
    }

    private void UpdateIsFromDifferentSystem()
    {
        IsFromDifferentSystem = !_deviceSystemService.IsSelectedSystemContainsSystem(SystemInfo);
    }

    private void OnSelectedSystemChanged(object sender, PropertyChangedEventArgs e)
    {
        IsFromDifferentSystem = !_deviceSystemService.IsSelectedSystemContainsSystem(SystemInfo);
    }

    private void OnOnlineOrMilanChanged(object sender, PropertyChangedEventArgs e)
    {
        IsOnlineAndMilan = IsOnline && IsMilan;
    }
}
