/*
 * Exposes the application settings and lets callers clear them or save them asynchronously.
 */
using System.Threading.Tasks;

namespace ControllerService
{
    public interface ISettingsManager
    {
        AppSettings AppSettings { get; }

        void ClearSettings();

        Task<bool> SaveSettings();
    }
}
