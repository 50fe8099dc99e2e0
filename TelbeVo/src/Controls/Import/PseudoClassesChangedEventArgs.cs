namespace TelbeVo.Controls.Import;
using System;
using System.Collections.Generic;

/// <summary>
/// Carries the pseudo classes that were changed and their new state
/// </summary>
public class PseudoClassesChangedEventArgs : EventArgs {
    /// <summary>
    /// The dictionary is kept as passed, not copied; MappingLine always hands over a fresh
    /// one-entry map per event.
    /// </summary>
    private readonly IDictionary<string, bool> _pseudoClasses;

    public PseudoClassesChangedEventArgs (IDictionary<string, bool> pseudoClasses) {
        _pseudoClasses = pseudoClasses;
    }

    public IDictionary<string, bool> PseudoClasses {
        get {
            return _pseudoClasses;
        }
    }
}
