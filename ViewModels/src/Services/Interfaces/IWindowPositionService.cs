/*
 * Applies saved window position settings and reads the current ones.
 */
using ViewModels.Settings;

namespace ViewModels.Services.Interfaces;

public interface IWindowPositionService
{
    void ApplyWindowPosition(WindowPositionSettings windowPositionSettings);
    WindowPositionSettings GetWindowPosition();
}
