/*
 * Turns an XML element's text into typed values for derived parsers; a missing element or
 * unparsable text gives null instead of throwing.
 */
using System;
using System.Globalization;
using System.Xml.Linq;

namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Terminal.Parser
{
    public abstract class ParserBase
    {
        protected string ParseStringValue(XElement element)
        {
            return element?.Value;
        }

        protected double? ParseDoubleValue(XElement element)
        {
            // NumberStyles.Any with the invariant culture accepts thousands separators and
            // exponents, so "1,234.5" gives 1234.5 on any machine locale.
            return double.TryParse(element?.Value ?? string.Empty, NumberStyles.Any, CultureInfo.InvariantCulture, out var result) ? (double?)result : null;
        }

        protected int? ParseIntegerValue(XElement element)
        {
            return int.TryParse(element?.Value ?? string.Empty, NumberStyles.Integer, CultureInfo.InvariantCulture, out var result) ? (int?)result : null;
        }

        protected bool? ParseBoolValue(XElement element)
        {
            // Only "true" or "false", in any letter case, parse; "1" or "yes" give null.
            return bool.TryParse(element?.Value ?? string.Empty, out var result) ? (bool?)result : null;
        }

        protected DateTime? ParseDateTimeValue(XElement element)
        {
            // Unlike the numeric helpers, this reads dates with the current culture.
            return DateTime.TryParse(element?.Value ?? string.Empty, out var result) ? (DateTime?)result : null;
        }

        protected Version ParseVersionValue(XElement element)
        {
            return Version.TryParse(element?.Value ?? string.Empty, out var result) ? result : null;
        }
    }
}
