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
        /// Always throws and never returns. The object return type lets it sit in a switch
        /// expression arm.
        /// </summary>
        public static object CreateForInvalidParameter<T>(IValueConverter throwingInstance, T parameter, params T[] availableParameters)
        {
            var messageString =
                $"The {throwingInstance.GetType()} converter received invalid parameter: {parameter}.";

            if (availableParameters.Any())
            {
                messageString += " Avaiable parameters are: " + string.Join(", ", availableParameters);
            }
            
            throw new ConverterException(messageString);
        }
    }
}
