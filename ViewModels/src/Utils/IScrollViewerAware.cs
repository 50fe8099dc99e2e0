using ViewModels.Routing;

namespace ViewModels.Utils;

/// <summary>
/// Interface for view models that need to receive scroll viewer coordinator.
/// Use this instead of initializing coordinator directly in view models for better separation of concerns.
/// </summary>
/// <typeparam name="T">Type of item in coordinator</typeparam>
public interface IScrollViewerAware<T>
{
    /// <summary>
    /// The coordinator is passed in from outside rather than created by the view model.
    /// </summary>
    void AssignScrollViewerCoordinator(IScrollViewerCoordinator<T> coordinator);
}
