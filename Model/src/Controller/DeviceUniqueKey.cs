namespace Model.Controller
{
    /// <summary>
    /// Класс для представления уникального ключа устройства
    /// </summary>
    /// <param name="Id">Идентификатор устройства в рамках модели</param>
    /// <param name="ModelId">Уникальный идентификатор модели</param>
    public readonly record struct DeviceUniqueKey(EntityId Id, ulong ModelId);
}
