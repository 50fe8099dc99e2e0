/*
 * Reads an assembly resource as text in small steps, each a static method that gets the whole
 * shared state by reference, does one action and returns. Each step says what runs next by writing
 * a number into step, and some also write branch or state, so a caller must dispatch on those
 * numbers. BeginReadToEnd starts the read, GetReadTask hands the pending task back, and
 * DisposeReader releases the reader.
 */
using System.Reflection;

namespace ViewModels.Utils;

public static partial class ResourcesUtils
{
    private static nint[] Handles;


    private static System.Threading.Tasks.Task<string> DisposeReader(
        ref int state,
        ref int step,
        ref int branch,
        System.Exception exception,
        ref object? boxed,
        ref string text,
        ref System.IO.StreamReader reader,
        ref System.Threading.Tasks.Task<string> readTask,
        Assembly assembly,
        string resourceName
    )
    {
        // The reader is released before step 9 is set, which is the same next step that
        // CompleteWithoutResult sets.
        reader.Dispose();

        step = 9;
        return default;
    }

    private static System.Threading.Tasks.Task<string> GetReadTask(
        ref int state,
        ref int step,
        ref int branch,
        System.Exception exception,
        ref object? boxed,
        ref string text,
        ref System.IO.StreamReader reader,
        ref System.Threading.Tasks.Task<string> readTask,
        Assembly assembly,
        string resourceName
    )
    {
        System.Threading.Tasks.Task<string> localTask = readTask;
        // Hands back the task stored by BeginReadToEnd so it can be awaited.
        step = 6;
        return localTask;
    }

    private static System.Threading.Tasks.Task<string> CompleteWithoutResult(
        ref int state,
        ref int step,
        ref int branch,
        System.Exception exception,
        ref object? boxed,
        ref string text,
        ref System.IO.StreamReader reader,
        ref System.Threading.Tasks.Task<string> readTask,
        Assembly assembly,
        string resourceName
    )
    {
        step = 9;
        return default;
    }

    private static System.Threading.Tasks.Task<string> BeginReadToEnd(
        ref int state,
        ref int step,
        ref int branch,
        System.Exception exception,
        ref object? boxed,
        ref string text,
        ref System.IO.StreamReader reader,
        ref System.Threading.Tasks.Task<string> readTask,
        Assembly assembly,
        string resourceName
    )
    {
        // The read task is stored in readTask rather than returned, since every step returns null.
        var result = reader.ReadToEndAsync();
        readTask = result;
        step = 11;
        branch = 5;
        return default;
    }

    private static System.Threading.Tasks.Task<string> SelectReaderState(
        ref int state,
        ref int step,
        ref int branch,
        System.Exception exception,
        ref object? boxed,
        ref string text,
        ref System.IO.StreamReader reader,
        ref System.Threading.Tasks.Task<string> readTask,
        Assembly assembly,
        string resourceName
    )
    {
        // A null reader gives 1 * 1 + 3 = 4, and a non-null reader gives 0 * 1 + 3 = 3.
        state = (reader is null ? 1 : 0) * 1 + 3;
        return default;
    }
}
