/*
 * Presents an output stream in the overview: it exposes the talker id and signaling data, maps a
 * port's signaling entry to a SignalingValue, and compares its current format with a listener's or
 * another stream's formats. Each property change on the wrapped stream is re-raised as a
 * CurrentName change.
 */
using Model.Controller;
using Model.StreamInfo;
using ViewModels.CommonObservables;
using ViewModels.Routing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace ViewModels.Overview;

public class ViewOutputStream : ViewStream {

    private readonly ObservableOutputStream _observableOutputStream;
    public TalkerStreamId StreamId => _observableOutputStream.GetTalkerStreamId();

    public bool SignalingSupported => _observableOutputStream.SignalingSupported;

    public IReadOnlyDictionary<ushort, bool> SignalingInfo => _observableOutputStream.SignalingInfo;


    public SignalingValue GetSignalingValue(ushort signalingPort)
    {
        if (!SignalingSupported)
            return SignalingValue.NotSupported;

        // A port missing from SignalingInfo counts as not muted and yields SignalPresent, while a
        // true entry yields SignalNotPresent.
        bool isMuted = false;
        if (SignalingInfo.TryGetValue(signalingPort, out var signalingValue))
            isMuted = signalingValue;

        return isMuted ? SignalingValue.SignalNotPresent : SignalingValue.SignalPresent;
    }

    /// <summary>
    /// Runs for any property change on the wrapped stream, not only renames, so CurrentName
    /// bindings refresh on every change.
    /// </summary>
    private void OnObservableOutputStreamPropertyChanged(object? sender, PropertyChangedEventArgs propertyChangedEventArgs)
    {
        OnPropertyChanged(nameof(CurrentName));
    }


    public FormatComparisonResult CompareTo(ViewListener viewListener)
    {
        return CompareStreamingFormats(viewListener.AllStreamingFormats);
    }

    /// <summary>
    /// An exact match returns Equal at once; otherwise StreamingFormat.CompareTo ranks the current
    /// format against the whole collection.
    /// </summary>
    public FormatComparisonResult CompareStreamingFormats(IEnumerable<StreamingFormat> formats)
    {
        if (formats.Contains(CurrentFormat))
            return FormatComparisonResult.Equal;
        return CurrentFormat.CompareTo(formats);
    }

    /// <summary>
    /// Anything that is not a ViewStream yields 0, the enum's default value.
    /// </summary>
    public FormatComparisonResult CompareTo(object? obj)
    {
        if (obj is ViewStream viewStream)
            return CompareStreamingFormats(viewStream.SupportedFormats);
        else
            return 0;
    }

    public ViewOutputStream(ObservableOutputStream observableOutputStream, ViewDevice parentDevice) : base(observableOutputStream) {
        _observableOutputStream = observableOutputStream;
        _observableOutputStream.PropertyChanged += OnObservableOutputStreamPropertyChanged;
    }

}
