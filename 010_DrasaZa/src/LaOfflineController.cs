using ControllerServiceModel.Datastore;

namespace DrasaZa
{
    /// <summary>
    /// Adds nothing to LaController; it exists as a distinct type for offline use.
    /// </summary>
    public class LaOfflineController : LaController
    {
    }
}
