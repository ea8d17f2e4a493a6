/*
 * Turns the gap between two dates into a localized change log group header. Create reports only
 * the largest nonzero unit among days, hours and minutes, with a singular or plural label, and
 * PadTime fills a localized template with that count and label.
 */
#region

using System;
using System.Globalization;

#endregion

namespace Sollemex.LegacyModule.ChangeLog.ViewModel {
    public class ChangeLogItemsGroupHeaderCreator: IChangeLogItemsGroupHeaderCreator {
        public string Create(DateTime referenceDate, DateTime earlierDate) {
            // Days, Hours and Minutes are components, not totals, so 1 day 5 hours yields 1 with
            // the singular day label and drops the hours.
            var timespan = referenceDate - earlierDate;

            if (timespan.Days > 1) {
                return PadTime(timespan.Days, ChangeLogLocalizer.Localize("ChangeLogTimeDays"));
            }

            if (timespan.Days > 0) {
                return PadTime(timespan.Days, ChangeLogLocalizer.Localize("ChangeLogTimeDay"));
            }

            if (timespan.Hours > 1) {
                return PadTime(timespan.Hours, ChangeLogLocalizer.Localize("ChangeLogTimeHours"));
            }

            if (timespan.Hours > 0) {
                return PadTime(timespan.Hours, ChangeLogLocalizer.Localize("ChangeLogTimeHour"));
            }

            if (timespan.Minutes > 1) {
                return PadTime(timespan.Minutes, ChangeLogLocalizer.Localize("ChangeLogTimeMinutes"));
            }

            if (timespan.Minutes > 0) {
                return PadTime(timespan.Minutes, ChangeLogLocalizer.Localize("ChangeLogTimeMinute"));
            }

            // Reached for gaps under one minute, and also when earlierDate is later, since every
            // component is then zero or negative.
            return ChangeLogLocalizer.Localize("ChangeLogTimeLastChanges");
        }

        #region Helpers

        private string PadTime(int timespan, string unit) {
            var message = string.Format(CultureInfo.CurrentUICulture, ChangeLogLocalizer.Localize("ChangeLogTimeMessage"), timespan, unit);
            // Strips any whitespace the template leaves at either end.
            return message.Trim();
        }

        #endregion
    }
}
