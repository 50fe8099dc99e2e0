/*
 * Clock source that forwards index and name to its base, with IsExternal always true.
 */
namespace ControllerServiceModel.Datastore.Model
{
    public class ExternalClockSource : ClockSource
    {
        public ExternalClockSource(ushort index, string name)
            : base(index, name)
        {
        }

        public bool IsExternal => true;
    }
}
