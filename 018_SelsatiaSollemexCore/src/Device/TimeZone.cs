/*
 * Describes one selectable time zone by numeric id, display text and sort position. Two instances
 * are equal only when they have the same runtime type and the same TimeZoneId; the text and the
 * sort position play no part. ToString returns the display text.
 */
using Selsatia.Sollemex.Core.Contracts.Device;

namespace Selsatia.Sollemex.Core.Device
{
    public class TimeZone : ITimeZone
    {
        /// <summary>
        /// Defaults to id 0, sort position 0 and empty display text.
        /// </summary>
        public TimeZone()
        {
            TimeZoneDisplayValue = string.Empty;
            UiSortNumber = 0;
            TimeZoneId = 0;
        }

        public TimeZone(int timeZoneId, string timeZoneDisplayValue, int uiSortNumber)
        {
            TimeZoneDisplayValue = timeZoneDisplayValue;
            UiSortNumber = uiSortNumber;
            TimeZoneId = timeZoneId;
        }

        public int TimeZoneId { get; set; }

        /// <summary>
        /// The display text and the sort position can only be set by a constructor, while
        /// TimeZoneId stays writable.
        /// </summary>
        public string TimeZoneDisplayValue { get; }

        public int UiSortNumber { get; }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // An exact type match is required, so a derived instance never equals a base instance
            // with the same id.
            if (obj is null || GetType() != obj.GetType())
            {
                return false;
            }

            if (obj is TimeZone tz)
            {
                return tz.TimeZoneId == TimeZoneId;
            }

            return false;
        }

        public override int GetHashCode() => base.GetHashCode();

        public override string ToString()
        {
            return TimeZoneDisplayValue;
        }
    }
}
