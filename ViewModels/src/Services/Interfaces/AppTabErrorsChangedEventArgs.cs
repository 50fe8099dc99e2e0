/*
 * Event data pairing the tab error flags before and after a change; each accessor step returns one
 * snapshot and sets done to 0.
 */
using ViewModels.Services.Interfaces;



namespace ViewModels.Services.Interfaces;

public partial class AppTabErrorsChangedEventArgs : EventArgs
{
    /// <summary>
    /// Handlers can compare the two snapshots with AppTabErrors value equality or its != operator.
    /// </summary>
    private readonly AppTabErrors _previousErrors;
    private readonly AppTabErrors _currentErrors;
    private static nint[] _steps;

    private static AppTabErrors GetCurrentErrorsStep(ref int next, ref int done, ref int spare, AppTabErrorsChangedEventArgs args)
    {
        var value = args._currentErrors;
        done = 0;
        return value;
    }

    private static AppTabErrors GetPreviousErrorsStep(ref int next, ref int done, ref int spare, AppTabErrorsChangedEventArgs args)
    {
        var value = args._previousErrors;
        done = 0;
        return value;
    }

}
