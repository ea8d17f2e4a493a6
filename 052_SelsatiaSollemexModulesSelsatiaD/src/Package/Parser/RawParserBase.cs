/*
 * Shared static helpers for the raw XML parsers. Each Receive method reads either a child
 * element's text or an attribute's text by plain name and returns null when that node is missing.
 * It then passes the text to a private converter, which also returns null for blank or unparseable
 * input instead of throwing. Derived parsers can therefore treat null as "not given" and read
 * optional values without try/catch.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Parser
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Xml.Linq;

    public abstract class RawParserBase
    {
        protected static XElement ReceiveSubElement(XContainer element, string name)
        {
            // A missing child yields a new, detached, empty element with that name, so callers can
            // keep reading from it and get null values instead of a null reference; changes made
            // to it never reach the source tree.
            return element.Element(name) ?? new XElement(name);
        }

        protected static string ReceiveStringElementValue(XElement element, string name)
        {
            return element.Element(name)?.Value;
        }

        protected static IEnumerable<string> ReceiveStringArrayElementValue(XElement element, string name, char delimeter = ';')
        {
            // Splits on the delimiter and drops empty pieces, so "a;;b;" gives a and b; a missing
            // element gives null, not an empty sequence.
            return element.Element(name)?.Value.Split(new[] { delimeter }, StringSplitOptions.RemoveEmptyEntries);
        }

        protected static bool? ReceiveBoolElementValue(XElement element, string name)
        {
            return ConvertStringToNullableBool(ReceiveStringElementValue(element, name));
        }

        protected static int? ReceiveIntegerElementValue(XElement element, string name)
        {
            return ConvertStringToNullableInt(ReceiveStringElementValue(element, name));
        }

        protected static uint? ReceiveUIntegerElementValue(XElement element, string name)
        {
            return ConvertStringToNullableUInt(ReceiveStringElementValue(element, name));
        }

        protected static double? ReceiveDoubleElementValue(XElement element, string name)
        {
            return ConvertStringToNullableDouble(ReceiveStringElementValue(element, name));
        }

        protected static DateTime? ReceiveDateTimeElementValue(XElement element, string name)
        {
            return ConvertStringToNullableDateTime(ReceiveStringElementValue(element, name));
        }

        protected static Version ReceiveVersionElementValue(XElement element, string name)
        {
            return ConvertStringToVersion(ReceiveStringElementValue(element, name));
        }

        protected static string ReceiveStringAttribute(XElement element, string name)
        {
            return element.Attribute(name)?.Value;
        }

        protected static IEnumerable<string> ReceiveStringArrayAttribute(XElement element, string name, char delimeter = ';')
        {
            return element.Attribute(name)?.Value.Split(new[] { delimeter }, StringSplitOptions.RemoveEmptyEntries);
        }

        protected static bool? ReceiveBoolAttribute(XElement element, string name)
        {
            return ConvertStringToNullableBool(ReceiveStringAttribute(element, name));
        }

        protected static int? ReceiveIntegerAttribute(XElement element, string name)
        {
            return ConvertStringToNullableInt(ReceiveStringAttribute(element, name));
        }

        protected static uint? ReceiveUIntegerAttribute(XElement element, string name)
        {
            return ConvertStringToNullableUInt(ReceiveStringAttribute(element, name));
        }

        protected static double? ReceiveDoubleAttribute(XElement element, string name)
        {
            return ConvertStringToNullableDouble(ReceiveStringAttribute(element, name));
        }

        protected static DateTime? ReceiveDateTimeAttribute(XElement element, string name)
        {
            return ConvertStringToNullableDateTime(ReceiveStringAttribute(element, name));
        }

        protected static Version ReceiveVersionAttribute(XElement element, string name)
        {
            return ConvertStringToVersion(ReceiveStringAttribute(element, name));
        }

        private static bool? ConvertStringToNullableBool(string value)
        {
            bool tmp;
            // bool.TryParse accepts only true or false, in any letter case and with surrounding
            // whitespace; text such as 1 or yes becomes null.
            return string.IsNullOrWhiteSpace(value) || !bool.TryParse(value, out tmp) ? null : (bool?)tmp;
        }

        private static int? ConvertStringToNullableInt(string value)
        {
            int tmp;
            // NumberStyles.Any with the invariant culture allows a sign and comma thousands
            // separators, so "1,234" gives 1234; a value outside the int range makes TryParse fail
            // and gives null.
            return string.IsNullOrWhiteSpace(value) || !int.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out tmp) ? null : (int?)tmp;
        }

        private static uint? ConvertStringToNullableUInt(string value)
        {
            uint tmp;
            // Same rules for uint; a negative value such as -5 cannot be held and yields null.
            return string.IsNullOrWhiteSpace(value) || !uint.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out tmp) ? null : (uint?)tmp;
        }

        private static double? ConvertStringToNullableDouble(string value)
        {
            double tmp;
            // The invariant culture fixes the decimal point, so "1.5" gives 1.5 whatever the
            // machine's culture is.
            return string.IsNullOrWhiteSpace(value) || !double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out tmp) ? null : (double?)tmp;
        }

        private static DateTime? ConvertStringToNullableDateTime(string value)
        {
            DateTime tmp;
            // No culture is passed, so the date text is read with the current thread culture.
            return string.IsNullOrWhiteSpace(value) || !DateTime.TryParse(value, out tmp) ? null : (DateTime?)tmp;
        }

        private static TimeSpan? ConvertStringToNullableTimeSpan(string value)
        {
            var timeSpanInMs = ConvertStringToNullableInt(value);
            // The text is taken as whole milliseconds, so "1500" gives 1.5 seconds; anything the
            // int converter rejects gives null.
            return !timeSpanInMs.HasValue ? null : (TimeSpan?)TimeSpan.FromMilliseconds(timeSpanInMs.Value);
        }

        private static Version ConvertStringToVersion(string value)
        {
            Version tmp;
            // Version.TryParse needs two to four numeric parts: "2.1" succeeds and "2" gives null.
            return string.IsNullOrWhiteSpace(value) || !Version.TryParse(value, out tmp) ? null : tmp;
        }
    }
}
