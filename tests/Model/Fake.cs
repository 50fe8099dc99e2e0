/*
 * Implements any interface at run time through DispatchProxy, so every call lands in Invoke. Event
 * subscriptions are stored by name so Raise can call them, all other calls are recorded in Calls,
 * and answers come from Returns or else from defaults. Property reads arrive as get_ methods, so
 * Returns matches them by that name.
 */
using System.Reflection;

namespace Tests.Model;

/// <summary>
/// A fake of any interface: records the calls, keeps the event handlers so a test can raise the
/// events, and answers completed tasks and default values unless Returns says otherwise.
/// </summary>
public class Fake<T> : DispatchProxy where T : class
{
    private readonly Dictionary<string, Delegate?> _events = new();

    public List<(string Name, object?[] Args)> Calls { get; } = new();

    public Func<MethodInfo, object?[], object?>? Returns { get; set; }

    public T Object => (T)(object)this;

    /// <summary>
    /// DispatchProxy.Create is typed to return the interface, but the object it builds is a
    /// Fake&lt;T&gt;, hence the casts through object.
    /// </summary>
    public static Fake<T> Create() => (Fake<T>)(object)Create<T, Fake<T>>();

    /// <summary>
    /// Handlers are invoked with a null sender; raising an event no one subscribed to does nothing.
    /// </summary>
    public void Raise<TArgs>(string eventName, TArgs args) => _events.GetValueOrDefault(eventName)?.DynamicInvoke(null, args);

    public IEnumerable<object?[]> CallsTo(string name) => Calls.Where(c => c.Name == name).Select(c => c.Args);

    protected override object? Invoke(MethodInfo? method, object?[]? args)
    {
        args ??= Array.Empty<object?>();
        // Event accessors come through as add_X and remove_X. The prefix is cut off so the stored
        // key matches the event name given to Raise, and they are not recorded as calls.
        if (method!.Name.StartsWith("add_"))
        {
            var name = method.Name[4..];
            _events[name] = Delegate.Combine(_events.GetValueOrDefault(name), (Delegate)args[0]!);
            return null;
        }
        if (method.Name.StartsWith("remove_"))
        {
            var name = method.Name[7..];
            _events[name] = Delegate.Remove(_events.GetValueOrDefault(name), (Delegate)args[0]!);
            return null;
        }

        Calls.Add((method.Name, args));
        // A null from Returns falls through to the defaults below.
        var result = Returns?.Invoke(method, args);
        if (result != null)
            return result;
        if (method.ReturnType == typeof(Task))
            return Task.CompletedTask;
        // Task<TResult> gets a completed task of default(TResult), built through reflection
        // because TResult is known only at run time. For example, a Task<int> answers 0 and a
        // Task<string> null.
        if (method.ReturnType.IsGenericType && method.ReturnType.GetGenericTypeDefinition() == typeof(Task<>))
        {
            var resultType = method.ReturnType.GetGenericArguments()[0];
            var value = resultType.IsValueType ? Activator.CreateInstance(resultType) : null;
            return typeof(Task).GetMethod(nameof(Task.FromResult))!.MakeGenericMethod(resultType).Invoke(null, new[] { value });
        }
        // Void methods and reference types get null; other value types get their default.
        return method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null;
    }
}
