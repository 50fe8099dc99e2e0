using System;
using System.Collections.Generic;
using System.Linq;

namespace Model.Controller
{
    /// <summary>
    ///     Класс аргументов события, возникающего при обновлении устройств
    /// </summary>
    public class DevicesUpdatedEventArgs : EventArgs
    {
        /// <summary>
        ///     Обновленные устройства
        /// </summary>
        /// <remarks>
        ///     Коллекция ключей словаря соответствует идентификаторам сущностей обновленных
        ///     устройств, значения - набор информации об обновлении устройства со данным
        ///     идентификатором
        /// </remarks>
        private readonly IReadOnlyDictionary<EntityId, IReadOnlyList<DeviceUpdatedEventArgs>> _entityUpdatesDictionary;

        public DevicesUpdatedEventArgs(IEnumerable<DeviceUpdatedEventArgs> deviceUpdates)
        {
            _entityUpdatesDictionary = deviceUpdates
                .GroupBy(update => update.UpdatedDevice.EntityId)
                .ToDictionary(group => group.Key, group => (IReadOnlyList<DeviceUpdatedEventArgs>)group.ToList());
        }

        public DevicesUpdatedEventArgs(IEnumerable<KeyValuePair<EntityId, IReadOnlyList<DeviceUpdatedEventArgs>>> entityUpdates)
        {
            _entityUpdatesDictionary = entityUpdates.ToDictionary(pair => pair.Key, pair => pair.Value);
        }
        /// <summary>
        ///     Возвращает сведения об обновлении устройств, сгруппированные по идентификаторам сущностей
        /// </summary>
        public IReadOnlyDictionary<EntityId, IReadOnlyList<DeviceUpdatedEventArgs>> EntityUpdatesDictionary =>
            _entityUpdatesDictionary;
        /// <summary>
        ///     Возвращает обновленные устройства
        /// </summary>
        public IEnumerable<IDevice> UpdatedDevices =>
            _entityUpdatesDictionary.Values.Select(lst => lst[0].UpdatedDevice);
        /// <summary>
        /// Возвращает значение, показывающее, изменилась ли хоть у одного устройства указанное свойство
        /// </summary>
        /// <param name="propertyName">Наименование свойства</param>
        public bool IsPropertyChanged(string propertyName)
        {
            // Every update recorded for each entity is checked, not just the first one per list.
            // The result is true as soon as any single update reports the property changed.
            return _entityUpdatesDictionary.SelectMany(kvp => kvp.Value)
                                           .Any(arg => arg.IsPropertyChanged(propertyName));
        }
        /// <summary>
        /// Возвращает значение, показывающее, изменилось ли хоть у одного устройства
        /// одно из указанных свойств
        /// </summary>
        /// <param name="propertyNames">Наименования свойств</param>

        public bool IsOneOfPropertiesChanged(string[] propertyNames)
        {
            // Searches all updates of all entities and stops at the first match. An empty
            // dictionary or an empty propertyNames array yields false.
            return _entityUpdatesDictionary.SelectMany(kvp => kvp.Value)
                                           .Any(arg => arg.IsOneOfPropertiesChanged(propertyNames));
        }
    }
}
