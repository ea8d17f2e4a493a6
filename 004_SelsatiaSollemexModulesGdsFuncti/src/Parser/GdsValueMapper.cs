/*
 * Converts typed values to and from the invariant-culture strings used in the channel XML.
 * Serialize picks a formatter by value type URN and falls back to ToString for unknown URNs. A
 * separate pair of methods writes and reads timer durations as hh:mm:ss, clamping on write and
 * being lenient on read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Parser
{
    public static class GdsValueMapper
    {
        /// <summary>
        /// Largest duration that fits the two-digit-hour timer format; SerializeTimerTimeSpan
        /// clamps to it.
        /// </summary>
        private static readonly TimeSpan MaxTimeSpan = new TimeSpan(99, 59, 59);

        /// <summary>
        /// Each formatter unboxes to one exact type, so a value boxed as a different type (an int
        /// for Byte, say) throws InvalidCastException. Float uses "r" so the text parses back to
        /// the same double. Time prints only the hours component, so 1 day 2 h shows as "02:00:00".
        /// TimeSpan is whole seconds rounded with Math.Round's default banker's rounding: 90.6 s
        /// gives "91", 2.5 s gives "2".
        /// </summary>
        private static readonly Dictionary<string, Func<object, string>> Serializers = new Dictionary<string, Func<object, string>>
        {
            { "de.selsatia.schema.valuetypes.Byte", value => ((byte)value).ToString(CultureInfo.InvariantCulture) },
            { "de.selsatia.schema.valuetypes.Binary", value => ((bool)value) ? "1" : "0" },
            { "de.selsatia.schema.valuetypes.Float", value => ((double)value).ToString("r", CultureInfo.InvariantCulture) },
            { "de.selsatia.schema.valuetypes.Integer", value => ((int)value).ToString(CultureInfo.InvariantCulture) }, // Integer is signed 32 bit
            { "de.selsatia.schema.valuetypes.Int64", value => ((long)value).ToString(CultureInfo.InvariantCulture) },
            { "de.selsatia.schema.valuetypes.Word", value => ((ushort)value).ToString(CultureInfo.InvariantCulture) },
            { "de.selsatia.schema.valuetypes.DWord", value => ((uint)value).ToString(CultureInfo.InvariantCulture) },
            { "de.selsatia.schema.valuetypes.QWord", value => ((ulong)value).ToString(CultureInfo.InvariantCulture) },
            { "de.selsatia.schema.valuetypes.Date", value => ((DateTime)value).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) },
            { "de.selsatia.schema.valuetypes.DateTime", value => ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) },
            { "de.selsatia.schema.valuetypes.Time", value => ((TimeSpan)value).ToString(@"hh\:mm\:ss", CultureInfo.InvariantCulture) }, // hh -> hours %h doesn't work here (see MSDN Standard TimeSpan Format Strings)
            { "de.selsatia.schema.valuetypes.TimeSpan", value => ((long)Math.Round(((TimeSpan)value).TotalSeconds)).ToString(CultureInfo.InvariantCulture) },
            { "de.selsatia.schema.valuetypes.String", value => value.ToString() }
        };

        /// <summary>
        /// A null value gives null whatever the URN. An unknown URN uses the value's own ToString,
        /// which is not forced to the invariant culture.
        /// </summary>
        public static string Serialize(string valueTypeUrn, object value)
        {
            if (value == null)
            {
                return null;
            }

            if (!Serializers.TryGetValue(valueTypeUrn, out Func<object, string> serializer))
            {
                return value.ToString();
            }

            return serializer(value);
        }

        /// <summary>
        /// Shortcut for the Date formatter, which gives yyyy-MM-dd; anything other than a boxed
        /// DateTime throws.
        /// </summary>
        public static string SerializeDate(object value)
        {
            return Serialize("de.selsatia.schema.valuetypes.Date", value);
        }

        /// <summary>
        /// Clamps to the range 0 to 99:59:59. Hours come from floored TotalHours, so days fold into
        /// them: 1 day 2 h 3 min gives "26:03:00".
        /// </summary>
        public static string SerializeTimerTimeSpan(TimeSpan timeSpan)
        {
            if (timeSpan < TimeSpan.Zero)
            {
                timeSpan = TimeSpan.Zero;
            }

            if (timeSpan > MaxTimeSpan)
            {
                timeSpan = MaxTimeSpan;
            }

            return string.Format(CultureInfo.InvariantCulture, "{0:00}:{1:00}:{2:00}", (int)Math.Floor(timeSpan.TotalHours), timeSpan.Minutes, timeSpan.Seconds);
          
        }

        /// <summary>
        /// Needs exactly three colon-separated parts, else returns zero; a null string throws. Any
        /// part that does not parse becomes 0, and fractions of a second are cut at the '.', so
        /// "01:02:03.7" gives 1 h 2 min 3 s. Parts are not range-checked, so "00:75:00" gives
        /// 1:15:00. Hours too large for a TimeSpan make the constructor throw.
        /// </summary>
        public static TimeSpan ParseTimerTimeSpan(string time)
        {
            var timerValues = time.Split(':'); 

            if(timerValues.Length == 3)
            {
                int.TryParse(timerValues[0], out int hours); //so we directly get 0 if parsing fails
                int.TryParse(timerValues[1], out int minutes);
                int sec;

                if (timerValues[2].Contains("."))
                {
                    int.TryParse(timerValues[2].Split('.')[0], out sec); //don't check for parsing exception since we would set 0 if false anyway
                }
                else
                {
                    int.TryParse(timerValues[2], out sec);
                }

                return new TimeSpan(hours, minutes, sec);
            }
            return TimeSpan.Zero;
            
        }
    }
}
