/*
 * Holds a device's time settings: whether NTP is used, the NTP server, and a time zone identified
 * by number with a display text and a UI sort position. Equality depends on the time zone id
 * alone.
 */
using Selsatia.Sollemex.Core.Contracts.Device;

namespace Selsatia.Sollemex.Core.Device
{
    public class TimeConfiguration : ITimeConfiguration
    {
        /// <summary>
        /// The defaults are NTP on, empty strings rather than null, and zero for both numbers.
        /// </summary>
        public TimeConfiguration()
        {
            NtpActive = true;
            NtpServerAddress = string.Empty;
            TimeZoneDisplayValue = string.Empty;
            UiSortNumber = 0;
            TimeZoneId = 0;
        }

        public TimeConfiguration(bool ntpActive, string ntpServerAddress, int timeZoneId, string timeZoneDisplayValue, int uiSortNumber)
        {
            NtpActive = ntpActive;
            NtpServerAddress = ntpServerAddress;
            TimeZoneDisplayValue = timeZoneDisplayValue;
            UiSortNumber = uiSortNumber;
            TimeZoneId = timeZoneId;
        }

        public bool NtpActive { get; set; }

        public string NtpServerAddress { get; set; }

        public int TimeZoneId { get; set; }

        public string TimeZoneDisplayValue { get; private set; }

        public int UiSortNumber { get; private set; }

        /// <summary>
        /// Two instances with the same TimeZoneId are equal even if their NTP settings or display
        /// text differ. The runtime types must match exactly, so a subclass instance never equals a
        /// base instance.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }

            // After the exact type check, this cast always succeeds, so tc is non-null here.
            var tc = obj as TimeConfiguration;
            if (tc != null && tc.TimeZoneId == TimeZoneId)
            {
                return true;
            }

            return false;
        }
    }
}
