using System.Collections.Generic;
using System.Linq;

namespace Model.Controller
{
    /// <summary>
    /// Класс методов-расширений для перечислений значений типа <see cref="EntityId"/>
    /// </summary>
    public static class EntityIdExtensions
    {
        /// <summary>
        /// Производит преобразование последовательности идентификаторов сущностей в последовательность целочисленных значений
        /// </summary>
        /// <param name="entries">Последовательность идентификаторов сущностей</param>
        public static IEnumerable<ulong> AsUlongs(this IEnumerable<EntityId> entries)
        {
            // Deferred: each enumeration of the result walks the source again. The conversion is
            // lossless.
            return entries.Select(id => id.Value);
        }

        /// <summary>
        /// Производит преобразование последовательности целочисленных значений в последовательность идентификаторов сущностей
        /// </summary>
        /// <param name="entries">Последовательность целочисленных значений</param>
        public static IEnumerable<EntityId> ToIdsEnumeration(this IEnumerable<ulong> entries)
        {
            // Deferred like the reverse conversion. Every ulong, including 0, becomes a valid
            // EntityId with no checks.
            return entries.Select(id => new EntityId(id));
        }
    }
}
