/*
 * Shows or hides a timer-editor field, named by the parameter, depending on the bound
 * TimerTypeEnum. Sun and moon variants share the same field lists. Unknown types and missing
 * inputs give Collapsed.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Selsatia.Sollemex.Core.Contracts;
namespace Selsatia.Sollemex.Interactivity.Converter
{
    public class TimerTypeToVisibilityConverter : IValueConverter
    {
        #region Methods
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
            // TimerTypeEnum.
            var timerType = (TimerTypeEnum)value;

            switch (timerType)
            {
                case TimerTypeEnum.AtTime:
                    return CheckForValidParameter(convertParameter, "StartTime");
                case TimerTypeEnum.BetweenTimes:
                    return CheckForValidParameter(convertParameter, "StartTime", "EndTime");
                case TimerTypeEnum.AtSunEvent:
                // Falls through to the AtSunEvent list, so moon events show exactly the same
                // fields.
                case TimerTypeEnum.AtMoonEvent:
                    return CheckForValidParameter(convertParameter, "StartOffset", "AtEarliest", "AtLatest");
                case TimerTypeEnum.BetweenSunEvents:
                case TimerTypeEnum.BetweenMoonEvents:
                    // For example, BetweenSunEvents with "EndOffset" is visible, while AtSunEvent
                    // with "EndOffset" is collapsed.
                    return CheckForValidParameter(convertParameter, "StartOffset", "EndOffset", "AtEarliest", "AtLatest");
                default:
                    return Visibility.Collapsed;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Matching is exact and case-sensitive, so "starttime" would not match "StartTime".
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
        #endregion
    }
}
