/*
 * Test hook returning a task that flushes aggregated device events.
 */
using System.Threading.Tasks;

namespace Model.Controller
{
    public interface IDevicesServiceTestHelper
    {
        public Task FlushAggregatedEvents();
    }
}
