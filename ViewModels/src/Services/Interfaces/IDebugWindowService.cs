/*
 * Opens the debug window.
 */
namespace ViewModels.Services.Interfaces;
public interface IDebugWindowService
{
    void ShowDebugWindow();
}
