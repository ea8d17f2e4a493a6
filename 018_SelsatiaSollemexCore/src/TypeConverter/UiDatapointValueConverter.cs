/*
 * Turns data point values into invariant-culture strings for the UI, choosing the format from the
 * data point's value type URN, and hands strings coming back from the UI through unchanged. When
 * the value's runtime type does not match its URN, or the URN is not one of the formatted ones,
 * the value falls back to Convert.ToString with the invariant culture. A null value stays null.
 */
namespace Selsatia.Sollemex.Core.TypeConverter
{
    using Selsatia.Sollemex.Core.Contracts.DataPoints;
    using Selsatia.Sollemex.Core.Contracts.TypeConverter;
    using System;
    using System.Globalization;

    public class UiDatapointValueConverter : IUiDatapointValueConverter
    {
        public string ConvertToString(object value, IDataPointModel dataPoint)
        {
            switch (dataPoint.ValueTypeUrn)
            {
                case "de.selsatia.schema.valuetypes.Float":
                    // Each case formats only when the runtime type matches its URN; otherwise
                    // break drops to the generic fallback below.
                    if (value is double)
                    {
                        var floatValue = (double)value;
                        return floatValue.ToString(CultureInfo.InvariantCulture);
                    }

                    break;
                case "de.selsatia.schema.valuetypes.DateTime":
                case "de.selsatia.schema.valuetypes.Date":
                    if (value is DateTime)
                    {
                        // Date values share the DateTime format, so a date-only value is still
                        // written with 00:00:00 as its time of day.
                        return ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                    }

                    break;
                case "de.selsatia.schema.valuetypes.TimeSpan":
                    if (value is TimeSpan)
                    {
                        // TimeSpan values go out as total seconds, fractions included: 1 minute
                        // 30.5 seconds gives 90.5.
                        return ((TimeSpan)value).TotalSeconds.ToString(CultureInfo.InvariantCulture);
                    }

                    break;
                case "de.selsatia.schema.valuetypes.Time":
                    if (value is TimeSpan)
                    {
                        var valueTimeSpan = (TimeSpan)value;
                        // Only the Hours, Minutes and Seconds components are written, so whole
                        // days are dropped: 1 day 2:03:04 gives 02:03:04.
                        return String.Format("{0:D2}:{1:D2}:{2:D2}", valueTimeSpan.Hours, valueTimeSpan.Minutes, valueTimeSpan.Seconds);
                    }

                    break;
                case "de.selsatia.schema.valuetypes.Binary":
                    if (value is Boolean)
                    {
                        // Booleans become 0 for false and 1 for true.
                        if (!(bool)value)
                        {
                            return "0";
                        }

                        return "1";
                    }
                    break;
            }

            if (value == null)
            {
                return null;
            }

            // Generic fallback for unformatted URNs and mismatched types; the invariant culture
            // keeps a period as the decimal separator.
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public object ConvertFromString(string value, IDataPointModel dataPointModel)
        {
            switch (dataPointModel.ValueTypeUrn)
            {
                case "de.selsatia.schema.valuetypes.DateTime":
                case "de.selsatia.schema.valuetypes.Date":
                case "de.selsatia.schema.valuetypes.Time":
                case "de.selsatia.schema.valuetypes.Binary":
                case "de.selsatia.schema.valuetypes.Float":
                case "de.selsatia.schema.valuetypes.TimeSpan":
                case "de.selsatia.schema.valuetypes.Integer":
                case "de.selsatia.schema.valuetypes.Int64":
                case "de.selsatia.schema.valuetypes.Word":
                case "de.selsatia.schema.valuetypes.DWord":
                case "de.selsatia.schema.valuetypes.QWord":
                case "de.selsatia.schema.valuetypes.String":
                    break;
            }

            return value;
        }
    }
}
