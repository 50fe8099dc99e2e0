/*
 * Turns a log export period into its localized label from the resources for display in bindings.
 * The converter parameter picks between that label and a number computed from the period and the
 * parameter. A parameter of any other type is rejected through ConverterException.
 */
using System;
using System.Globalization;
using Avalonia.Data.Converters;
using TelbeVo.Converters.Exceptions;
using TelbeVo.Properties;
using ViewModels.MessageCenter;

namespace TelbeVo.Converters.MessageCenter
{
    public class LogsExportingPeriodToTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unboxing cast: a value of another type throws InvalidCastException, and null throws
            // NullReferenceException.
            var period = (LogsExportingPeriod)value;
            
            // An undefined enum value falls through to "undetermined" instead of throwing.
            var postfix = period switch
            {
                LogsExportingPeriod.Day => Resources.ExportLocalLogs_Period_Day,
                LogsExportingPeriod.Week => Resources.ExportLocalLogs_Period_Week,
                LogsExportingPeriod.Month => Resources.ExportLocalLogs_Period_Month,
                LogsExportingPeriod.AllTimes => Resources.ExportLocalLogs_Period_AllTime,
                _ => "undetermined"
            };

            // A bool or null parameter returns the label. A period parameter returns an int
            // computed from both numeric values only when it is above AllTimes, and the label
            // otherwise. Any other parameter throws.
            return parameter switch
            {
                bool or null => postfix,
                LogsExportingPeriod converterParameter => converterParameter switch
                {
                    > LogsExportingPeriod.AllTimes => (int)period - (int)converterParameter * 8 + 1,
                    _ => postfix
                },
                _ => ConverterException.CreateForInvalidParameter(this, parameter,
                true,
                LogsExportingPeriod.Day,
                LogsExportingPeriod.Week,
                LogsExportingPeriod.Month)
            };

        }

        /// <summary>
        /// Only one-way conversion is supported.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => 
            throw new NotSupportedException();
    }
}
