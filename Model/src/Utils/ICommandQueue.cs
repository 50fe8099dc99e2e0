/*
 * Disposable queue that runs actions and can drop pending ones; a test helper exposes its worker
 * task.
 */
using System;
using System.Threading.Tasks;

namespace Model.Utils
{
    public interface ICommandQueue : IDisposable
    {
        void Run(Action action);
        void ClearPendingActions();
    }

    public interface ICommandQueueTestHelper
    {
        public Task GetWorkerTask();
    }
}
