// Stand-in for the AVDECC bindings' logger, executors and small helpers (la.avdecc.logger,
// la.avdecc.ExecutorManager, la.avdecc.avdeccEntityModel, la.avdecc.entity.controller), a device
// maker's native library that can't be had here.
using System.Collections.Concurrent;
using la.avdecc.entity.model;

namespace la.avdecc.logger
{
    public enum Level
    {
        Trace = 0,
        Debug = 1,
        Info = 2,
        Warn = 3,
        Error = 4,
        None = 99,
    }

    public class LogItem
    {
        private readonly string _message;

        public LogItem(string message) => _message = message;

        public string getMessage() => _message;
    }

    /// <summary>The library's log: what it writes goes to every registered observer at or above the level.</summary>
    public sealed class Logger
    {
        public abstract class Observer
        {
            public abstract void onLogItem(Level level, LogItem item);
        }

        private static readonly Logger _instance = new();
        private readonly List<Observer> _observers = new();
        private Level _level = Level.Info;

        public static Logger getInstance() => _instance;

        public void registerObserver(Observer observer)
        {
            lock (_observers)
                _observers.Add(observer);
        }

        public void unregisterObserver(Observer observer)
        {
            lock (_observers)
                _observers.Remove(observer);
        }

        internal void log(Level level, string message)
        {
            if (level < _level || level == Level.None)
                return;
            List<Observer> observers;
            lock (_observers)
                observers = _observers.ToList();
            var item = new LogItem(message);
            foreach (var observer in observers)
                observer.onLogItem(level, item);
        }
    }
}

namespace la.avdecc
{
    /// <summary>Runs the actions dispatched to it one after the other on its own thread.</summary>
    public class ExecutorWrapper : IDisposable
    {
        public enum Type
        {
            SingleThread = 0,
            SerialPerDelegate = 1,
        }

        private readonly string _name;
        private readonly ExecutorTaskScheduler _scheduler;
        private bool _disposed;

        internal ExecutorWrapper(string name, ExecutorTaskScheduler scheduler)
        {
            _name = name;
            _scheduler = scheduler;
        }

        /// <summary>Queues the action; false once the executor is stopped.</summary>
        public bool dispatch(Action action)
        {
            if (_disposed)
                return false;
            Task.Factory.StartNew(action, CancellationToken.None, TaskCreationOptions.None, _scheduler);
            return true;
        }

        public void Dispose() => _disposed = true;
    }

    /// <summary>Runs the tasks given to it one after the other on one thread of its own, one scheduler a name.</summary>
    public sealed class ExecutorTaskScheduler : TaskScheduler
    {
        private static readonly ConcurrentDictionary<string, ExecutorTaskScheduler> _schedulers = new();
        private readonly BlockingCollection<Task> _tasks = new();

        private ExecutorTaskScheduler(string name)
        {
            var thread = new Thread(() =>
            {
                foreach (var task in _tasks.GetConsumingEnumerable())
                    TryExecuteTask(task);
            }) { IsBackground = true, Name = name };
            thread.Start();
        }

        public static ExecutorTaskScheduler Get(string name) => _schedulers.GetOrAdd(name, n => new ExecutorTaskScheduler(n));

        public override int MaximumConcurrencyLevel => 1;

        protected override void QueueTask(Task task) => _tasks.Add(task);

        protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued) => false;

        protected override IEnumerable<Task> GetScheduledTasks() => _tasks.ToArray();
    }

    /// <summary>The executors of the process, by name.</summary>
    public sealed class ExecutorManager
    {
        private static readonly ExecutorManager _instance = new();
        private readonly ConcurrentDictionary<string, ExecutorWrapper> _executors = new();

        public static ExecutorManager getInstance() => _instance;

        public bool isExecutorRegistered(string name) => _executors.ContainsKey(name);

        /// <summary>Starts an executor under the name, running on the scheduler; the one already there is kept.</summary>
        public ExecutorWrapper registerExector(string name, ExecutorWrapper.Type type, ExecutorTaskScheduler scheduler) =>
            _executors.GetOrAdd(name, n => new ExecutorWrapper(n, scheduler));

        public void unregisterExector(string name)
        {
            if (_executors.TryRemove(name, out var executor))
                executor.Dispose();
        }
    }

    /// <summary>Free functions of the entity model.</summary>
    public static class avdeccEntityModel
    {
        public static bool isGreaterOrEqual(MilanVersion lhs, MilanVersion rhs) => lhs.getValue() >= rhs.getValue();
    }
}

namespace la.avdecc.entity
{
    /// <summary>Descriptor type and index values as the bindings wrap them.</summary>
    public static class EntityDescriptor
    {
        public sealed class DescriptorType
        {
            private readonly ushort _value;

            public DescriptorType(ushort value) => _value = value;

            public ushort getValue() => _value;
        }

        public sealed class DescriptorIndex
        {
            private readonly ushort _value;

            public DescriptorIndex(ushort value) => _value = value;

            public ushort getValue() => _value;
        }

        public sealed class StreamIndex
        {
            private readonly ushort _value;

            public StreamIndex(ushort value) => _value = value;

            public ushort getValue() => _value;
        }
    }

    /// <summary>The gPTP view of an AVB interface.</summary>
    public static class AvbInterfaceClient
    {
        public class AvbInterfaceInfo
        {
            public ushort avbInterfaceIndex { get; set; }
            public UniqueIdentifier gptpGrandmasterID { get; set; } = UniqueIdentifier.getNullUniqueIdentifier();
            public byte gptpDomainNumber { get; set; }
            public ulong gptpGrandmasterChangedCounter { get; set; }
        }
    }
}

namespace la.avdecc.entity.controller
{
    /// <summary>The interface of a controller entity through which virtual entities are reached.</summary>
    public abstract class Interface : IDisposable
    {
        public virtual void Dispose() { }
    }
}
