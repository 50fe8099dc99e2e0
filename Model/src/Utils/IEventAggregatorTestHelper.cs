/*
 * Test hook giving a cancellable task tied to the processing loop's waiting.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Model.Utils
{
    public interface IEventAggregatorTestHelper
    {
        Task GetProcessingLoopWaitingTask(CancellationToken token = default);
    }
}
