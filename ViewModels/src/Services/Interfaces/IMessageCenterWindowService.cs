/*
 * Opens and closes the message center window, returns it as an object, and reports when it closes.
 */
using System;

namespace ViewModels.Services.Interfaces;

public interface IMessageCenterWindowService
{
    public event EventHandler? WindowClosed;

    void OpenWindow();
    void CloseWindow();
    void CloseAndReturnToMainWindow();
    object GetWindow();
}
