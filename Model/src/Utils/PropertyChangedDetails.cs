/*
 * Records one property change as its name plus new and old values, exposing them typed and,
 * through the explicit interface members, as object.
 */
namespace Model.Utils
{
    public class PropertyChangedDetails<T> : IPropertyChangedDetails
    {
        private readonly string _propertyName;
        private readonly T _oldValue;
        private readonly T _newValue;

        /// <summary>
        /// The new value comes before the old one; omitting oldValue leaves it as default of T,
        /// such as null for reference types.
        /// </summary>
        public PropertyChangedDetails(string propertyName, T newValue, T oldValue = default!)
        {
            _propertyName = propertyName;
            _newValue = newValue;
            _oldValue = oldValue;
        }
        object IPropertyChangedDetails.NewValue => NewValue;
        public T NewValue => _newValue;
        object IPropertyChangedDetails.OldValue => OldValue;
        public T OldValue => _oldValue;
        public string PropertyName => _propertyName;
    }
}
