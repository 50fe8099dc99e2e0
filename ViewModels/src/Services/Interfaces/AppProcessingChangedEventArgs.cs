/*
 * Event data carrying one flag that reports whether the application is busy; its single step reads
 * the flag and sets done to 0.
 */
using ViewModels.Services.Interfaces;



namespace ViewModels.Services.Interfaces;

public partial class AppProcessingChangedEventArgs : EventArgs
{
    private readonly bool _isProcessing;
    private static nint[] _steps;

    private static bool GetIsProcessingStep(ref int next, ref int done, ref int spare, AppProcessingChangedEventArgs args)
    {
        var value = args._isProcessing;
        done = 0;
        return value;
    }

}
