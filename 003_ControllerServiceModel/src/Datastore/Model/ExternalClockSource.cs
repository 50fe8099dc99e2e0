namespace ControllerServiceModel.Datastore.Model
{
    public class ExternalClockSource : ClockSource
    {
        /// <summary>
        /// Constant true; the type itself marks an external source.
        /// </summary>
        public bool IsExternal => true;
    }
}
