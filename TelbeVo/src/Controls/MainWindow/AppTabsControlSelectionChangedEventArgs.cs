/*
 * Event arguments that carry one boolean, Ghostly, set once by the constructor and only readable
 * afterwards.
 */
namespace TelbeVo.Controls.MainWindow;
using System;

public class AppTabsControlSelectionChangedEventArgs : EventArgs {
    private readonly bool _ghostly;

    public AppTabsControlSelectionChangedEventArgs (bool ghostly) {
        _ghostly = ghostly;
    }

    public bool Ghostly {
        get {
            return _ghostly;
        }
    }
}
