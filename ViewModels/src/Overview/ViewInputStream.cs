using Model.Controller;
using ViewModels.CommonObservables;

namespace ViewModels.Overview;

public class ViewInputStream : ViewStream {

    /// <summary>
    /// Hides the base member with the listener-side id, read from the wrapped input stream.
    /// </summary>
    public new ListenerStreamId StreamId => ((ObservableInputStream) _observableStream).ControllerStreamId;

    public ViewInputStream(ObservableInputStream observableStream) : base(observableStream) {
        // As on the output side, a rename on the wrapped stream re-announces CurrentName.
        observableStream.PropertyChanged += (_, _) => OnPropertyChanged(nameof(CurrentName));
    }

}
