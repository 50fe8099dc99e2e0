namespace ControllerServiceModel.Exceptions
{
    /// <summary>
    /// The configuration asked for does not exist on the entity.
    /// </summary>
    public class EntityConfigurationNotFoundException : AvdeccControllerException
    {
        public EntityConfigurationNotFoundException()
            : base("Entity configuration not found.")
        {
        }
    }
}
