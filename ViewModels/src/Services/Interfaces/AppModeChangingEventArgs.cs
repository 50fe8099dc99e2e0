/*
 * Event data for a switch between two OperationMode values, holding the mode in force and the one
 * requested. Each accessor is a static step that takes the instance explicitly, sets done to 0 and
 * returns its value.
 */
using ViewModels.Services.Interfaces;

using Model.OnlineMode;

namespace ViewModels.Services.Interfaces;

public partial class AppModeChangingEventArgs : EventArgs
{
    private readonly OperationMode _currentState;
    private readonly OperationMode _desiredState;
    private static nint[] _steps;

    private static OperationMode GetCurrentStateStep(ref int next, ref int done, ref int spare, AppModeChangingEventArgs args)
    {
        var value = args._currentState;
        done = 0;
        return value;
    }

    private static bool IsChangingStep(ref int next, ref int done, ref int spare, AppModeChangingEventArgs args)
    {
        // True when the two modes differ; equal modes mean no change is pending.
        var value = !(args.CurrentState == args.DesiredState);
        done = 0;
        return value;
    }

    private static OperationMode GetDesiredStateStep(ref int next, ref int done, ref int spare, AppModeChangingEventArgs args)
    {
        var value = args._desiredState;
        done = 0;
        return value;
    }

}
