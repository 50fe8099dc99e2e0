namespace ControllerServiceModel.Datastore.Model
{
    public class InternalClockSource : ClockSource
    {
        /// <summary>
        /// Constant true; the type itself marks an internal source.
        /// </summary>
        public bool IsInternal => true;
    }
}
