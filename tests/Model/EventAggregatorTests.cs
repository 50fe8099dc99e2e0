/*
 * Checks that an event consumed from inside the Aggregated handler, while the batch holding the
 * first event is being raised, is still raised later in a batch of its own.
 */
using Model.Utils;
using Xunit;

namespace Tests.Model;

/// <summary>
/// The batching of the device list's discovery events: none is left behind.
/// </summary>
public class EventAggregatorTests
{
    [Fact]
    public async Task AnEventThatComesWhileABatchIsRaised_IsRaisedInABatchOfItsOwn()
    {
        var aggregator = new EventAggregator<EventArgs>(TimeSpan.FromMilliseconds(10));
        var first = new EventArgs();
        var second = new EventArgs();
        // RunContinuationsAsynchronously keeps the awaiting test from resuming inline inside the
        // aggregator's handler when the result is set.
        var secondRaised = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
        aggregator.Aggregated += (_, e) =>
        {
            if (e.AggregatedEvents.Contains(first))
                aggregator.Consume(second);
            else if (e.AggregatedEvents.Contains(second))
                secondRaised.TrySetResult();
        };

        aggregator.Consume(first);

        // Fails with a timeout if the second event is never raised.
        await secondRaised.Task.WaitAsync(TimeSpan.FromSeconds(5));
    }
}
