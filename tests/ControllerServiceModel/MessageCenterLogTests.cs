/*
 * Builds message-center logs by hand and checks how clear logs pair with remembered set logs. A
 * clear log's Init returns null unless a matching set log is remembered. A built clear takes its
 * talker and interface details from that set log, and FindLogsToClear returns only the set logs
 * with the same listener stream, partner stream, entity or controller.
 */
using ControllerServiceModel.Datastore.Model;
using ControllerServiceModel.MessageCenter;
using Xunit;

namespace Tests.ControllerServiceModel;

/// <summary>
/// The remember/clear rules the event log rests on: a clear entry is built only after a
/// remembered fault and clears the faults of its listener stream alone.
/// </summary>
public class MessageCenterLogTests
{
    const ulong Listener = 0x10, Talker = 0x20;

    /// <summary>
    /// Only the listener stream varies between connections; the talker is always Talker and its
    /// stream always 3.
    /// </summary>
    static IAvdeccConnection Connection(ushort listenerStream) => new AvdeccConnection(Listener, listenerStream, Talker, 3);

    [Fact]
    public void LostTalker_ClearIsBuiltFromTheRememberedFault_AndClearsOnlyItsStream()
    {
        var lost0 = new ListenerConnectionLostTalkerSetLog(Connection(0), 1);
        var lost1 = new ListenerConnectionLostTalkerSetLog(Connection(1), 1);
        var remembered = new List<MessageCenterLog> { lost0, lost1, new EntityDiscoveredLog(Listener) };

        // No fault is remembered for listener stream 2, so Init returns null.
        Assert.Null(ListenerConnectionLostTalkerClearLog.Init(remembered, Listener, 2));
        var clear = ListenerConnectionLostTalkerClearLog.Init(remembered, Listener, 0);

        Assert.True(lost0.IsRemembered);
        Assert.False(clear.IsRemembered);
        // The clear copies Talker, talker stream 3 and AVB interface 1 from lost0, the remembered
        // fault on stream 0.
        Assert.Equal((Talker, (ushort)3, (ushort)1), (clear.TalkerEntityId, clear.TalkerStreamIndex, clear.AvbInterfaceIndex));
        Assert.Equal(new MessageCenterLog[] { lost0 }, clear.FindLogsToClear(remembered));
    }

    [Fact]
    public void RedundantClear_CoversThePartnerStreams()
    {
        // Primary stream 0 has stream 4 as its redundant partner, and the lost talker was recorded
        // on stream 4, AVB interface 1.
        var primary = new FakeStream(0) { RedundantStreamIndexes = new List<ushort> { 4 }, AvbInterfaceIndex = 0 };
        var secondaryLost = new ListenerRedundantConnectionLostTalkerSetLog(Connection(4), new FakeStream(4) { AvbInterfaceIndex = 1 });
        var remembered = new List<MessageCenterLog> { secondaryLost, new ListenerConnectionLostTalkerSetLog(Connection(1), 0) };

        var clear = ListenerRedundantConnectionLostTalkerClearLog.Init(remembered, Listener, primary);

        // The clear takes interface 1 from the partner's fault. It matches only that fault, not
        // the plain loss on stream 1.
        Assert.Equal((ushort)1, clear.AvbInterfaceIndex);
        Assert.Equal(new MessageCenterLog[] { secondaryLost }, clear.FindLogsToClear(remembered));
    }

    [Fact]
    public void MsrpError_Clear_NeedsARememberedError()
    {
        var error = new StreamInputMsrpErrorSetLog(Connection(0), null);
        // A remembered lost-talker fault on the same stream is not an MSRP error, so Init returns
        // null.
        Assert.Null(StreamInputMsrpErrorClearedLog.Init(new List<MessageCenterLog> { new ListenerConnectionLostTalkerSetLog(Connection(0), 0) }, Listener, 0));
        var clear = StreamInputMsrpErrorClearedLog.Init(new List<MessageCenterLog> { error }, Listener, 0);
        Assert.Equal(new MessageCenterLog[] { error }, clear.FindLogsToClear(new List<MessageCenterLog> { error }));
    }

    [Fact]
    public void NotLockedAndControllerClears_MatchTheirOwnStreamOrController()
    {
        var notLocked = new StreamInputNotLockedSetLog(Listener, 0, "k0");
        var otherNotLocked = new StreamInputNotLockedSetLog(Listener, 1, "k1");
        var online = new ControllerOnlineLog(new AvdeccController(0xC1), 1);
        var otherOnline = new ControllerOnlineLog(new AvdeccController(0xC2), 2);
        var remembered = new List<MessageCenterLog> { notLocked, otherNotLocked, online, otherOnline };

        // Each clear matches only the set log with its own listener stream or its own controller
        // and index; the logs for stream 1 and controller 0xC2 are left.
        Assert.Equal(new MessageCenterLog[] { notLocked }, new StreamInputNotLockedClearedLog(Listener, 0, "k0").FindLogsToClear(remembered));
        Assert.Equal(new MessageCenterLog[] { online }, new ControllerOfflineLog(new AvdeccController(0xC1), 1).FindLogsToClear(remembered));
        Assert.True(online.IsRemembered && notLocked.IsRemembered);
    }

    [Fact]
    public void SameGrandleaderClear_ClearsOnlyItsOwnEntity()
    {
        var own = new RedundancySameGptpGrandleaderLog(Listener);
        var other = new RedundancySameGptpGrandleaderLog(Talker);
        var remembered = new List<MessageCenterLog> { own, other };

        Assert.Equal(new MessageCenterLog[] { own }, new RedundancySameGptpGrandleaderClearedLog(Listener).FindLogsToClear(remembered));
    }
}
