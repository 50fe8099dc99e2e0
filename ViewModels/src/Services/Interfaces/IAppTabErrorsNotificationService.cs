/*
 * Exposes the current per-tab errors and raises an event when they change.
 */
namespace ViewModels.Services.Interfaces;

public interface IAppTabErrorsNotificationService
{
    public event EventHandler<AppTabErrorsChangedEventArgs>? ErrorsChanged;
    AppTabErrors TabErrors { get; }
}
