namespace ViewModels.DialogsAndWindows.Interfaces;

/// <summary>
/// The debug window (with --debug): virtual devices, feature flags, logs and settings resets.
/// </summary>
public interface IDebugWindowViewModel
{
}
