/*
 * Clock source that forwards index and name to its base, with IsInternal always true.
 */
namespace ControllerServiceModel.Datastore.Model
{
    public class InternalClockSource : ClockSource
    {
        public InternalClockSource(ushort index, string name)
            : base(index, name)
        {
        }

        public bool IsInternal => true;
    }
}
