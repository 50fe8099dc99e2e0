using Tests.Model;
using ViewModels.Services.Interfaces;

namespace Tests.ViewModels;

/// <summary>
/// An IDispatcherService for tests that runs what it is handed at once, on the calling thread.
/// </summary>
internal static class InlineDispatcher
{
    public static IDispatcherService Create()
    {
        var dispatcher = Fake<IDispatcherService>.Create();
        dispatcher.Returns = (_, args) => args.FirstOrDefault() switch
        {
            Action action => Run(action),
            Func<Task> asyncAction => asyncAction(),
            _ => null,
        };
        return dispatcher.Object;
    }

    /// <summary>
    /// The completed task serves the methods that return one; the others ignore it.
    /// </summary>
    private static Task Run(Action action)
    {
        action();
        return Task.CompletedTask;
    }
}
