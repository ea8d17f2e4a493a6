/*
 * Turns a stored datapoint value string into display text for documentation, chosen by its value
 * type URN. A static table maps each known URN to a converter that hands the raw text to
 * TypeConversion.Convert with the invariant culture and formats the result for the current UI
 * culture. ConvertToLocalString picks the converter, returns the text unchanged for string or
 * missing types, and turns any failure into a logged null instead of an exception.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces.Reports;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Properties;
using log4net;
using Selsatia.Sollemex.Universal.Logging;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Reports
{
    /// <summary>
    /// Service for converting datapoint values to local strings.
    /// </summary>
    public class DatapointValueTypeService : IDatapointValueTypeService
    {
        /// <summary>
        /// Logger obtained through EnUsLogManager and used only to report conversion failures.
        /// </summary>
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(DatapointValueTypeService));

        /// <summary>
        /// Keys compare case-sensitively with the default comparer. Numeric and date converters
        /// parse culture-neutrally and display in CurrentUICulture, e.g. a Float "1.5" that
        /// converts to 1.5 shows as "1,5" under a German UI culture. Binary lower-cases first and
        /// returns the resource text for true or false. Time and TimeSpan use TimeSpan.ToString()
        /// with no culture, and String passes the text through.
        /// </summary>
        private static readonly Dictionary<string, Func<string, string>> ValueConverter = new Dictionary<string, Func<string, string>>
        {
            { "de.selsatia.schema.valuetypes.Byte", value => TypeConversion.Convert<byte>(value, CultureInfo.InvariantCulture).ToString(CultureInfo.CurrentUICulture) },
            { "de.selsatia.schema.valuetypes.Binary", value => TypeConversion.Convert<bool>(value.ToLower(), CultureInfo.InvariantCulture) ? Properties.Resources.ReportDatapointBoolValueTrue : Properties.Resources.ReportDatapointBoolValueFalse },
            { "de.selsatia.schema.valuetypes.Float", value => TypeConversion.Convert<double>(value, CultureInfo.InvariantCulture).ToString(CultureInfo.CurrentUICulture) },
            { "de.selsatia.schema.valuetypes.Integer", value => TypeConversion.Convert<int>(value, CultureInfo.InvariantCulture).ToString(CultureInfo.CurrentUICulture) },
            { "de.selsatia.schema.valuetypes.Int64", value => TypeConversion.Convert<long>(value, CultureInfo.InvariantCulture).ToString(CultureInfo.CurrentUICulture) },
            { "de.selsatia.schema.valuetypes.Word", value => TypeConversion.Convert<ushort>(value, CultureInfo.InvariantCulture).ToString(CultureInfo.CurrentUICulture) },
            { "de.selsatia.schema.valuetypes.DWord", value => TypeConversion.Convert<uint>(value, CultureInfo.InvariantCulture).ToString(CultureInfo.CurrentUICulture) },
            { "de.selsatia.schema.valuetypes.QWord", value => TypeConversion.Convert<ulong>(value, CultureInfo.InvariantCulture).ToString(CultureInfo.CurrentUICulture) },
            { "de.selsatia.schema.valuetypes.Date", value => TypeConversion.Convert<DateTime>(value, CultureInfo.InvariantCulture).ToString(CultureInfo.CurrentUICulture) },
            { "de.selsatia.schema.valuetypes.DateTime", value => TypeConversion.Convert<DateTime>(value, CultureInfo.InvariantCulture).ToString(CultureInfo.CurrentUICulture) },
            { "de.selsatia.schema.valuetypes.Time", value => TypeConversion.Convert<TimeSpan>(value, CultureInfo.InvariantCulture).ToString() },
            { "de.selsatia.schema.valuetypes.TimeSpan", value => TypeConversion.Convert<TimeSpan>(value, CultureInfo.InvariantCulture).ToString() },
            { "de.selsatia.schema.valuetypes.String", value => value }
        };

        /// <summary>
        /// Convert the datapoint value regarding to its value type to the corresponding string. An example: For a "false" value and a boolean valuetype, the method returns "Aus"(de)or "Off"(en).
        /// </summary>
        /// <param name="valueTypeUrn">The valueTypeUrn.</param>
        /// <param name="value">Value that should be converted to a local language string</param>
        /// <returns>a locale string for exporting in documentation, ...</returns>
        public string ConvertToLocalString(string valueTypeUrn, string value)
        {
            try
            {
                // A converter runs only for non-blank text and an exactly matching URN; blank text
                // with a known non-string type, such as Byte with "", falls through to the checks
                // below and ends as null.
                if (!string.IsNullOrWhiteSpace(value) && valueTypeUrn != null && ValueConverter.ContainsKey(valueTypeUrn))
                {
                    return ValueConverter[valueTypeUrn](value);
                }

                // Reached for blank values, unknown URNs or a string URN in different letter case;
                // a missing type or any casing of the string URN returns the value untouched,
                // which may itself be null, empty or whitespace.
                if (string.IsNullOrWhiteSpace(valueTypeUrn) || valueTypeUrn.Equals("de.selsatia.schema.valuetypes.String", StringComparison.OrdinalIgnoreCase))
                {
                    return ValueConverter["de.selsatia.schema.valuetypes.String"](value);
                }

                // An unknown value type has no display form and is reported as null.
                return null;
            }
            catch (Exception x)
            {
                // Any exception from parsing or resource lookup is logged with the value, the URN
                // and the exception text, then swallowed.
                Log.Error($"Value: {value} ({valueTypeUrn}) could not be converted and is ignored in documentation ({x}).");
                return null;
            }
        }
    }
}
