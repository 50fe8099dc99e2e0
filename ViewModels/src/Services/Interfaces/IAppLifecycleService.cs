/*
 * Lets view models restart or exit the running application.
 */
namespace ViewModels.Services.Interfaces;
public interface IAppLifecycleService
{
    void Restart();
    void Exit();
}
