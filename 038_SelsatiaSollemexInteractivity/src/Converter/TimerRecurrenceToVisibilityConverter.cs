/*
 * Decides whether a timer-editor field, named by the parameter, is shown for the bound
 * TimerRecurrenceEnum. Each recurrence kind lists the field names it allows. "RecurrenceSelection"
 * is allowed for every defined kind, so it is visible whenever the value is valid. Every result
 * goes through Return, so ReturnBool picks between a boxed bool and Visible/Collapsed for all
 * paths.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Selsatia.Sollemex.Core.Contracts;

namespace Selsatia.Sollemex.Interactivity.Converter
{
    public class TimerRecurrenceToVisibilityConverter : IValueConverter
    {
        #region Properties
        /// <summary>
        /// Setting this to true makes the same mapping produce true or false, for use with
        /// bool-typed targets.
        /// </summary>
        public bool ReturnBool { get; set; } = false;
        #endregion

        #region Methods
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // validating input parameters
            if (value == null || string.IsNullOrEmpty(value.ToString()) || parameter == null || string.IsNullOrEmpty(parameter.ToString()))
            {
                // A missing value or parameter hides the field, or gives false when ReturnBool is
                // set.
                return Return(false);
            }

            var convertParameter = parameter.ToString();
            // This is an unboxing cast, so a bound value that is not a TimerRecurrenceEnum throws
            // InvalidCastException.
            var recurrenceValue = (TimerRecurrenceEnum)value;

            switch (recurrenceValue)
            {
                case TimerRecurrenceEnum.Once:
                    return CheckForValidParameter(convertParameter, "RecurrenceSelection", "Date");
                case TimerRecurrenceEnum.Periodic:
                    return CheckForValidParameter(convertParameter, "RecurrenceSelection", "Interval");
                case TimerRecurrenceEnum.Day:
                    // For example, Day with "WeekDays" is visible, while Day with "DayMonthly" is
                    // collapsed.
                    return CheckForValidParameter(convertParameter, "RecurrenceSelection", "DayPeriodic", "WeekDays");
                case TimerRecurrenceEnum.Week:
                    return CheckForValidParameter(convertParameter, "RecurrenceSelection", "WeekPeriodic", "WeekDays");
                case TimerRecurrenceEnum.Month:
                    // Month and Year both show "DayOrWeekSelection"; Day and Week share
                    // "WeekDays".
                    return CheckForValidParameter(convertParameter, "RecurrenceSelection", "DayMonthly", "MonthPeriodic", "DayOrWeekSelection");
                case TimerRecurrenceEnum.Year:
                    return CheckForValidParameter(convertParameter, "RecurrenceSelection", "DayYearly", "MonthYearly", "DayOrWeekSelection");
                default:
                    // Enum values without a case hide every field, including
                    // "RecurrenceSelection".
                    return Return(false);
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        private object Return(bool returnValue)
        {
            // With ReturnBool false, true maps to Visible and false to Collapsed.
            return ReturnBool ? (object)returnValue : returnValue ? Visibility.Visible : Visibility.Collapsed;
        }

        private object CheckForValidParameter(string convertParameter, params string[] validParameters)
        {
            // Field names match exactly and case-sensitively, and the first match ends the search.
            foreach (var validParameter in validParameters)
            {
                if (validParameter.Equals(convertParameter))
                {
                    return Return(true);
                }
            }

            return Return(false);
        }
        #endregion
    }
}
