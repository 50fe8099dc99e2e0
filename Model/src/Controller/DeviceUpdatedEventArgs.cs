using System.Collections.Generic;
using System.Linq;
using Model.Utils;

namespace Model.Controller
{
    /// <summary>
    /// Класс аргументов события, возникающего при обновлении устройства
    /// </summary>
    public class DeviceUpdatedEventArgs : System.EventArgs
    {
        /// <summary>
        /// Обновленное устройство
        /// </summary>
        private readonly IDevice _updatedDevice;
        /// <summary>
        /// Список свойств
        /// </summary>
        private readonly IReadOnlyDictionary<ushort, IReadOnlyCollection<IPropertyChangedDetails>> _properties;
        /// <summary>
        /// Коллекция обновлённых сведений об изменённых свойствах объекта данных
        /// </summary>
        private readonly IReadOnlyList<IPropertyChangedDetails> _changedProperties;

        public DeviceUpdatedEventArgs(IDevice updatedDevice, IReadOnlyList<IPropertyChangedDetails> changedProperties)
        {
            _updatedDevice = updatedDevice;
            _changedProperties = changedProperties;
        }

        /// <summary>
        /// The change of the unsolicited registration state, or null when it did not change.
        /// </summary>
        public PropertyChangedDetails<UnsolicitedRegistrationState>? UnsolicitedRegistrationStateChanged =>
            GetChangeDetails<UnsolicitedRegistrationState>(nameof(IDevice.UnsolicitedRegistrationState));

        /// <summary>
        /// Возвращает обновленное устройство
        /// </summary>
        public IDevice UpdatedDevice => _updatedDevice;

        /// <summary>
        /// Возвращает список свойств
        /// </summary>
        public IReadOnlyDictionary<ushort, IReadOnlyCollection<IPropertyChangedDetails>> Properties
        {
            // Properties is init-only, so the dictionary reference is fixed once the object
            // initializer finishes.
            get => _properties;
            init => _properties = value;
        }

        /// <summary>
        /// Возвращает коллекцию сведений об изменённых свойствах объекта данных
        /// </summary>
        public IReadOnlyList<IPropertyChangedDetails> ChangedProperties
        {
            // ChangedProperties is init-only as well. IsPropertyChanged, IsOneOfPropertiesChanged
            // and GetChangeDetails all read it, so it must be set in the initializer.
            get => _changedProperties;
            init => _changedProperties = value;
        }

        /// <summary>
        /// Возвращает значение, показывающее, изменилось ли указанное свойство
        /// </summary>
        /// <param name="propertyName">Наименование свойства</param>
        public bool IsPropertyChanged(string propertyName)
        {
            // Names are compared with ordinal, case-sensitive string equality. An empty collection
            // yields false.
            return ChangedProperties.Any(pd => pd.PropertyName == propertyName);
        }

        /// <summary>
        /// Возвращает значение, показывающее, изменилось ли одно из указанных свойств
        /// </summary>
        /// <param name="propertyNames">Наименования свойств</param>
        public bool IsOneOfPropertiesChanged(string[] propertyNames)
        {
            // An empty propertyNames array yields false. Names are matched exactly, with case.
            return ChangedProperties.Any(pd => propertyNames.Contains(pd.PropertyName));
        }

        /// <summary>
        /// Возвращает сведения об изменении свойств
        /// </summary>
        /// <typeparam name="T">Тип свойства</typeparam>
        /// <param name="propertyName">Имя свойства</param>
        public PropertyChangedDetails<T> GetChangeDetails<T>(string propertyName)
        {
            // Returns null when no entry has this name. It also returns null when the first
            // matching entry is not PropertyChangedDetails<T> for exactly this T. Only the first
            // match is looked at, even if later entries with the same name have the requested
            // type.
            return (ChangedProperties.FirstOrDefault(pd => pd.PropertyName == propertyName)) as PropertyChangedDetails<T>;
        }
    }
}
