/*
 * Builds and throws the exceptions that value converters raise on bad input, with messages that
 * name the converter's runtime type and the offending value, parameter or count. Each factory
 * throws instead of returning. Its return type lets a caller use the call inside an expression,
 * such as a switch arm, where a value is required.
 */
using System;
using System.Linq;
using Avalonia.Data.Converters;

namespace TelbeVo.Converters.Exceptions
{
    public class ConverterException : Exception
    {
        public ConverterException(string message) : base(message)
        {
        }

        /// <summary>
        /// Joins the allowed parameters with ", " after the base message, using each one's
        /// ToString. For example, parameter "x" with allowed value true gives "...invalid
        /// parameter: x. Avaiable parameters are: True".
        /// </summary>
        public static ConverterException CreateForInvalidParameter<T>(IValueConverter throwingInstance, T parameter, params T[] availableParameters)
        {
            var messageString =
                $"The {throwingInstance.GetType()} converter received invalid parameter: {parameter}.";

            // With no allowed parameters passed, the message stops after the invalid parameter.
            if (availableParameters.Any())
            {
                messageString += " Avaiable parameters are: " + string.Join(", ", availableParameters);
            }
            
            throw new ConverterException(messageString);
        }

        /// <summary>
        /// Always throws, like CreateForInvalidParameter: the converter received a value of another type.
        /// </summary>
        public static ConverterException CreateForInvalidValueType(object throwingInstance, object? value, Type expectedType)
        {
            // A null value is reported as "null" rather than failing on GetType.
            throw new ConverterException(
                $"The {throwingInstance.GetType()} converter received a value of type {value?.GetType().ToString() ?? "null"}; expected {expectedType}.");
        }

        /// <summary>
        /// Always throws: the converter received a parameter of another type.
        /// </summary>
        public static ConverterException CreateForInvalidParameterType(object throwingInstance, object? parameter, Type expectedType)
        {
            throw new ConverterException(
                $"The {throwingInstance.GetType()} converter received a parameter of type {parameter?.GetType().ToString() ?? "null"}; expected {expectedType}.");
        }

        /// <summary>
        /// Always throws: the multi-value converter received another number of values.
        /// </summary>
        public static ConverterException CreateForInvalidParametersCount(object throwingInstance, int count, int expectedCount)
        {
            throw new ConverterException(
                $"The {throwingInstance.GetType()} converter received {count} values; expected {expectedCount}.");
        }
    }
}
