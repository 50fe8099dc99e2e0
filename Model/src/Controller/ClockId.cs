/*
 * Wraps a 64-bit clock identifier and formats it as 16 uppercase, zero-padded hex digits.
 */
namespace Model.Controller
{
    public readonly record struct ClockId(ulong Value)
    {
        public static readonly ClockId NullId = new(0);
        public static readonly ClockId UninitializedId = new(ulong.MaxValue);

        private static readonly string _format = "{0:X16}";

        private static string Format(ulong clockId)
        {
            return string.Format(_format, clockId);
        }

        public override string ToString()
        {
            return Format(Value);
        }

        public string NameString => ToString().Substring(0, 8);
        /// <summary>
        /// For value 0x0011223344556677, the text is "0011223344556677", so this gives "001122336"
        /// and NameSuffixString gives "00112233667".
        /// </summary>
        public string NameTypeString => ToString().Substring(0, 8) + ToString().Substring(12, 1);
        public string NameSuffixString => ToString().Substring(0, 8) + ToString().Substring(12, 3);
    }
}
