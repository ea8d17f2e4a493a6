using System;

namespace Sollemex.GdsChannels.Common
{
    internal static class GdsChannelsExtension
    {
        /// <summary>
        ///     Gets the weekday for GdsChannel.
        /// </summary>
        /// <param name="day">The weekday.</param>
        /// <returns>The weekday for GdsChannel [0 - 6].</returns>
        public static int GetWeekDayForGdsChannel(this DayOfWeek day)
        {
            var enumValue = (int)day;

            if (enumValue == 0)
            {
                enumValue = 6; // DayOfWeek.Sunday
            }
            else
            {
                enumValue--;
            }

            return enumValue;
        }
    }
}
