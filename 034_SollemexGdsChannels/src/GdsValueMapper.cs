/*
 * Turns CLR values into invariant-culture strings for value types named by URN strings. A static
 * table maps each URN to a serializer that unboxes the value to one fixed CLR type and formats it.
 * Serialize looks up that table and falls back to ToString for unknown URNs. SerializeDate is a
 * shortcut for the date URN. SerializeTimerTimeSpan clamps and formats a timer duration
 * independently of the table.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Sollemex.GdsChannels
{
    /// <summary>
    ///   GdsValueMapper mapps clr-types to gds-type.
    /// </summary>
    public static class GdsValueMapper
    {
        /// <summary>
        /// The serializers
        /// </summary>
        private static readonly Dictionary<string, Func<object, string>>
            Serializers = new Dictionary<string, Func<object, string>>()
                              {
                { "de.selsatia.schema.valuetypes.Byte", (value) => ((byte)value).ToString(CultureInfo.InvariantCulture)},
                { "de.selsatia.schema.valuetypes.Binary", (value) => ((bool)value) ? "1" : "0"},
                { "de.selsatia.schema.valuetypes.Float", 
                    (value) => 
                        ((double)value).ToString("r", CultureInfo.InvariantCulture)},
                { "de.selsatia.schema.valuetypes.Integer", (value) => ((int)value).ToString(CultureInfo.InvariantCulture)},
                { "de.selsatia.schema.valuetypes.Int64", (value) => ((Int64)value).ToString(CultureInfo.InvariantCulture)},
                { "de.selsatia.schema.valuetypes.Word", (value) => ((UInt16)value).ToString(CultureInfo.InvariantCulture)},
                { "de.selsatia.schema.valuetypes.DWord", (value) => ((UInt32)value).ToString(CultureInfo.InvariantCulture)},
                { "de.selsatia.schema.valuetypes.QWord", (value) => ((UInt64)value).ToString(CultureInfo.InvariantCulture)},

                {
                    "de.selsatia.schema.valuetypes.Date", 
                    (value) => ((DateTime)value).ToString(@"yyyy-MM-dd", CultureInfo.InvariantCulture)},
                {   "de.selsatia.schema.valuetypes.DateTime", 
                    (value) => ((DateTime)value).ToString(@"yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)}, 
                {   
                    "de.selsatia.schema.valuetypes.Time", 
                    (value) => ((TimeSpan)value).ToString(@"hh\:mm\:ss", CultureInfo.InvariantCulture)}, 
                {
                    "de.selsatia.schema.valuetypes.TimeSpan", 
                    (value) => ((Int64)Math.Round(((TimeSpan)value).TotalSeconds)).ToString(CultureInfo.InvariantCulture)},

                { "de.selsatia.schema.valuetypes.String", (value) => value.ToString()}
           };

        /// <summary>
        /// The upper bound for timer durations, so the hours field never exceeds two digits.
        /// </summary>
        private static readonly TimeSpan MaxTimeSpan = new TimeSpan(99, 59, 59);

        /// <summary>
        /// Serializes the specified component's value type URN.
        /// </summary>
        /// <param name="valueTypeUrn">The component's value type URN.</param>
        /// <param name="value">The value.</param>
        public static string Serialize(string valueTypeUrn, object value)
        {
            // A null value returns null before the lookup. A null valueTypeUrn makes TryGetValue
            // throw ArgumentNullException.
            if (value == null)
                return null;

            Func<object, string> serializer;
            
            // Each serializer unboxes to one exact type, so an int passed with the Int64 URN
            // throws InvalidCastException. The Float entry uses "r" so the string parses back to
            // the same double. The Time entry drops whole days, so 1 day 2 hours gives "02:00:00".
            // The TimeSpan entry rounds total seconds half to even, so 90.5 seconds gives "90".
            return Serializers.TryGetValue(valueTypeUrn, out serializer)
                       ? serializer(value)
                       : value.ToString();
        }

        /// <summary>
        ///   Serializes a datetime-value type.
        /// </summary>
        /// <param name="value">The value.</param>
        public static string SerializeDate(object value)
        {
            // Produces year-month-day only, dropping the time of day. The value must be a boxed
            // DateTime or null.
            return Serialize("de.selsatia.schema.valuetypes.Date", value);
        }

        /// <summary>
        ///   Serializes the timer time span.
        /// </summary>
        /// <param name="timeSpan"> The time span. </param>
        public static string SerializeTimerTimeSpan(TimeSpan timeSpan)
        {
            // Negative durations are clamped to zero, giving "00:00:00".
            if (timeSpan < TimeSpan.Zero)
                timeSpan = TimeSpan.Zero;
            // Anything longer is clamped, so 120 hours gives "99:59:59".
            if (timeSpan > MaxTimeSpan)
                timeSpan = MaxTimeSpan;

            // TotalHours is floored because Hours only ranges 0 to 23. For example, 1 day 2:05:03
            // gives 26.08 total hours, written as "26:05:03". Milliseconds are dropped, so 59.9
            // seconds shows as 59.
            return string.Format(CultureInfo.InvariantCulture, "{0:00}:{1:00}:{2:00}",
                                 (int)Math.Floor(timeSpan.TotalHours),
                                 timeSpan.Minutes, timeSpan.Seconds);
        }
    }
}
