using System;

namespace Model.Controller
{
    /// <summary>
    ///     Структура для представления идентификатора сущности
    /// </summary>
    /// <param name="Value">"Настоящее" значение идентификатора сущности</param>
    public readonly record struct EntityId(ulong Value) : IComparable, IComparable<EntityId>
    {
        /// <summary>
        ///     Формат строкового представления идентификатора сущности
        /// </summary>
        private static readonly string _format = "{0:X16}";

        /// <summary>
        ///     Возвращает сокращённое строковое представление идентификатора сущности
        /// </summary>
        public string ShortString => ToString().Substring(0, 8);

        /// <summary>
        ///     Возвращает значение, показывающее, является ли идентификатор действительным (не 0 и не все единицы)
        /// </summary>
        public bool IsValid() => Value != 0ul && Value != ulong.MaxValue;

        /// <summary>
        ///     Возвращает MAC-адрес, соответствующий идентификатору сущности
        /// </summary>
        public MacAddress ToMacAddress()
        {
            // Keeps the top 24 bits, moves them down to bits 24..47, and appends the low 24 bits.
            // Bits 24..39 are dropped, so different ids can map to the same address. Example:
            // 0x1122334455667788 gives 0x112233 << 24 = 0x112233000000, plus 0x667788, which is
            // 0x112233667788.
            return new MacAddress((Value >> 40 << 24) + (Value & 0xFFFFFFul));
        }

        /// <inheritdoc />
        public int CompareTo(EntityId other)
        {
            // Unsigned ordering, so 0 is the smallest id and ulong.MaxValue the largest.
            return Value.CompareTo(other.Value);
        }

        /// <inheritdoc />
        public int CompareTo(object obj)
        {
            // Null and objects of any other type compare as smaller, so an EntityId always sorts
            // after them.
            return obj is EntityId other ? CompareTo(other) : 1;
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return Format(Value);
        }

        /// <summary>
        ///     Формирует строковое представление значения идентификатора сущности
        /// </summary>
        /// <param name="value">Значение идентификатора сущности</param>
        private static string Format(ulong value)
        {
            return string.Format(_format, value);
        }
    }
}
