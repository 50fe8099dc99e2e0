/*
 * Clock source subclass whose IsStreamSource override returns true, with a read-only
 * ConnectionCount.
 */
namespace ControllerServiceModel.Datastore.Model
{
    public class StreamAudioSource : ClockSource
    {
        private readonly ushort _connectionCount;

        public ushort ConnectionCount => _connectionCount;

        public override bool IsStreamSource => true;
    }
}
