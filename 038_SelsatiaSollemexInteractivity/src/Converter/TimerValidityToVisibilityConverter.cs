/*
 * Shows or hides a validity field, named by the parameter, for the bound TimerValidityEnum. Each
 * validity kind lists the fields it allows, and all other combinations collapse.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Selsatia.Sollemex.Core.Contracts;
namespace Selsatia.Sollemex.Interactivity.Converter
{
    public class TimerValidityToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // validating input parameters
            if (value == null || string.IsNullOrEmpty(value.ToString()) || parameter == null || string.IsNullOrEmpty(parameter.ToString()))
            {
                // A null value, null parameter or empty text hides the field.
                return Visibility.Collapsed;
            }

            var convertParameter = parameter.ToString();
            // This unboxing cast throws InvalidCastException if the bound value is not a
            // TimerValidityEnum.
            var timerValidity = (TimerValidityEnum)value;

            switch (timerValidity)
            {
                case TimerValidityEnum.Begin:
                    return CheckForValidParameter(convertParameter, "BeginDate");
                case TimerValidityEnum.End:
                    return CheckForValidParameter(convertParameter, "EndDate");
                case TimerValidityEnum.BeginToEnd:
                    // For example, BeginToEnd shows both "BeginDate" and "EndDate", while Begin
                    // hides "EndDate".
                    return CheckForValidParameter(convertParameter, "BeginDate", "EndDate");
                case TimerValidityEnum.Occurrences:
                    return CheckForValidParameter(convertParameter, "Occurrences");
                default:
                    // Enum values without a case hide every field.
                    return Visibility.Collapsed;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Matching is exact and case-sensitive, and the first match gives Visible.
        /// </summary>
        private object CheckForValidParameter(string convertParameter, params string[] validParameters)
        {
            foreach (var validParameter in validParameters)
            {
                if (validParameter.Equals(convertParameter))
                {
                    return Visibility.Visible;
                }
            }

            return Visibility.Collapsed;
        }
    }
}
