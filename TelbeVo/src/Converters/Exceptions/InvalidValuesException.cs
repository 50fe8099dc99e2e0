using System.Linq;

namespace TelbeVo.Converters.Exceptions
{
    /// <summary>
    /// A converter received a value that is none of the values it maps.
    /// </summary>
    public class InvalidValuesException : ConverterException
    {
        public InvalidValuesException(object value, params object?[] validValues)
            : base($"The converter received {value}; valid values are: {string.Join(", ", validValues.Select(v => v?.ToString() ?? "null"))}.")
        {
        }
    }
}
