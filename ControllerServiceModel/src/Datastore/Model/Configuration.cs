/*
 * Holds a configuration's text and a flag fixed at construction. Name and LocalizedDataDescription
 * read and write the same field, so setting either changes both. IsActive and IsSelected both
 * return the constructor's isSelected value.
 */
namespace ControllerServiceModel.Datastore.Model
{
    public class Configuration : IConfiguration
    {
        private string _localizedDataDescription;
        private readonly bool _isActive;

        public string LocalizedDataDescription
        {
            get => _localizedDataDescription;
            set => _localizedDataDescription = value;
        }

        public bool IsActive => _isActive;

        public Configuration(string name, bool isSelected)
        {
            _localizedDataDescription = name;
            _isActive = isSelected;
        }

        public string Name
        {
            get => _localizedDataDescription;
            set => _localizedDataDescription = value;
        }

        public bool IsSelected => _isActive;
    }
}
