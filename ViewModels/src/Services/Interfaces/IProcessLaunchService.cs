/*
 * Opens a uri, or an asset path relative to the executable, returning a bool for each.
 */
namespace ViewModels.Services.Interfaces;

public interface IProcessLaunchService
{
    bool OpenRelativeToExec(string assetPath);
    bool Open(string uri);
}
