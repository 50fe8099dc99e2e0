using Tests.Model;
using ViewModels.Services.Interfaces;

namespace Tests.ViewModels;

/// <summary>
/// An IDispatcherService for tests that runs what it is handed at once, on the calling thread, one
/// thing at a time as the UI thread does: the services raise their events from several threads, and
/// a view model's update that ran beside another could write its older result last.
/// </summary>
internal static class InlineDispatcher
{
    /// <summary>
    /// Held while a handed action runs; a test that builds a view model, whose constructor reads
    /// what the dispatched updates write, builds it under this lock too.
    /// </summary>
    public static readonly object UiThread = new();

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
        lock (UiThread)
        {
            action();
        }
        return Task.CompletedTask;
    }
}
