namespace Selsatia.Sollemex.Core.ChangeLog
{
    using System;
    using System.Globalization;
    using Selsatia.Sollemex.Core.Contracts.ChangeLog;

    /// <summary>
    /// Creator to create a change log items group header.
    /// </summary>
    public class ChangeLogItemsGroupHeaderCreator : IChangeLogItemsGroupHeaderCreator
    {
        /// <summary>
        /// Creates a change log item group header.
        /// </summary>
        /// <param name="referenceDate">The reference point in time.</param>
        /// <param name="earlierDate">The point in time of the earlier change log item.</param>
        /// <returns>Returns a string representing the change log item group header.</returns>
        public string Create(DateTime referenceDate, DateTime earlierDate)
        {
            // Units are checked from largest to smallest, so a gap of 1 day 5 hours reads as 1 day
            // and a gap of 59 seconds as the latest changes.
            var timespan = referenceDate - earlierDate;
            // More than one whole day takes the plural unit; exactly one takes the singular.
            if (timespan.Days > 1)
            {
                return PadTime(timespan.Days, ChangeLogLocalizer.Localize("ChangeLogTimeDays"));
            }

            if (timespan.Days > 0)
            {
                return PadTime(timespan.Days, ChangeLogLocalizer.Localize("ChangeLogTimeDay"));
            }

            if (timespan.Hours > 1)
            {
                return PadTime(timespan.Hours, ChangeLogLocalizer.Localize("ChangeLogTimeHours"));
            }

            if (timespan.Hours > 0)
            {
                return PadTime(timespan.Hours, ChangeLogLocalizer.Localize("ChangeLogTimeHour"));
            }

            if (timespan.Minutes > 1)
            {
                return PadTime(timespan.Minutes, ChangeLogLocalizer.Localize("ChangeLogTimeMinutes"));
            }

            if (timespan.Minutes > 0)
            {
                return PadTime(timespan.Minutes, ChangeLogLocalizer.Localize("ChangeLogTimeMinute"));
            }

            // Gaps under one minute, and negative gaps when the earlier date is later, fall
            // through to this header.
            return ChangeLogLocalizer.Localize("ChangeLogTimeLastChanges");
        }

        private string PadTime(int timespan, string unit)
        {
            // Trimmed so that a localized format that leaves out a part does not leave stray
            // spaces.
            return string
                .Format(CultureInfo.CurrentUICulture, ChangeLogLocalizer.Localize("ChangeLogTimeMessage"), timespan, unit)
                .Trim();
        }
    }
}
