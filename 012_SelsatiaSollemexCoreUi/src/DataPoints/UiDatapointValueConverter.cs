/*
 * Turns a data point value into text according to the point's value type URN, using invariant
 * culture; reading text back returns the string unchanged.
 */
using System;
using System.Globalization;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.TypeConverter;

namespace Selsatia.Sollemex.Core.Ui.DataPoints
{
    public class UiDatapointValueConverter : IUiDatapointValueConverter
    {
        public string ConvertToString(object value, IDataPointModel dataPoint)
        {
            // Each case formats only when the value has the matching runtime type; otherwise it
            // breaks out to the generic conversion below, as do unknown URNs.
            switch (dataPoint.ValueTypeUrn) 
            {
                case "de.selsatia.schema.valuetypes.Float":
                    if (value is double) {
                        // Invariant culture always writes a dot as the decimal separator, e.g. 1.5
                        // gives "1.5".
                        return ((double)value).ToString(CultureInfo.InvariantCulture);
                    }
                    break;
                case "de.selsatia.schema.valuetypes.DateTime":
                case "de.selsatia.schema.valuetypes.Date":
                    if (value is DateTime) {
                        return ((DateTime)value).ToString(@"yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                    }
                    break;
                case "de.selsatia.schema.valuetypes.TimeSpan":
                    if (value is TimeSpan) {
                        // Written as total seconds: 1 minute 30.5 seconds gives "90.5".
                        return ((TimeSpan)value).TotalSeconds.ToString(CultureInfo.InvariantCulture);
                    }
                    break;
                case "de.selsatia.schema.valuetypes.Time":
                    if (value is TimeSpan) {
                        TimeSpan ts = (TimeSpan)value;
                        // Days and milliseconds are dropped: 1 day, 2 h, 3 min, 4 s gives
                        // "02:03:04".
                        return string.Format("{0:D2}:{1:D2}:{2:D2}", ts.Hours, ts.Minutes, ts.Seconds);
                    }
                    break;
                case "de.selsatia.schema.valuetypes.Binary":
                    if (value is bool) 
                    {
                        if ((bool)value == false)
                        return "0";
                        else return "1";
                    }
                    break;
            }
     
            // A null value yields null here instead of the empty string Convert.ToString would
            // give.
            if (value == null)
                return null;

            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public object ConvertFromString(string value, IDataPointModel dataPointModel)
        {
            return value;
        }
    }
}
