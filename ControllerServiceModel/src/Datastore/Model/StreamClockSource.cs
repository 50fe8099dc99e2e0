/*
 * Clock source that follows a stream and records its stream index; because it reports itself as a
 * stream source, KeepWhenSelectingAsMaster is false.
 */
namespace ControllerServiceModel.Datastore.Model;

public class StreamClockSource : ClockSource
{
    private readonly ushort streamIndex;

    public StreamClockSource(ushort index, string name, ushort streamIndex)
        : base(index, name)
    {
        this.streamIndex = streamIndex;
    }

    public ushort StreamIndex => streamIndex;

    public override bool IsStreamSource => true;
}
