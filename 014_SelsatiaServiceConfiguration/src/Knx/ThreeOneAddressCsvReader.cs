/*
 * Reads CSV lines that have three name columns and a quoted address. Each name column is either
 * quoted text or a single space. Only the sub column names the resulting group address, and the
 * main and middle columns are ignored.
 */
using System.Text.RegularExpressions;
using Selsatia.Service.Configuration.Data;

namespace Selsatia.Service.Configuration.Knx
{
    internal class ThreeOneAddressCsvReader : CsvReader
    {
        // ReSharper disable once CodeAnnotationAnalyzer
        internal override string Header
        {
            // ReSharper disable once CodeAnnotationAnalyzer
            get
            {
                return string.Format(
                    "\"Main\"{0}\"Middle\"{0}\"Sub\"{0}\"Address\"",
                    this.Seperator);
            }
        }

        // ReSharper disable once CodeAnnotationAnalyzer
        internal override string RegexPattern
        {
            // ReSharper disable once CodeAnnotationAnalyzer
            get
            {
                // The {0} placeholders take the separator. An unquoted space matches the space
                // branch of a column, which leaves that column's group unmatched.
                return @"((""(?<main>.*)"")| ){0}((""(?<middle>.*)"")| ){0}((""(?<sub>.*)"")| ){0}""(?<address>[0-9/-]*)""";
            }
        }

        internal override GroupAddress CreateGroupAddress(MatchCollection matches)
        {
            // Use only lines with correct name and adress and without double quotes in name.
            if (matches.Count == 1 &&
                (matches[0].Groups["address"].Success))
            {
                if (matches[0].Groups["sub"].Success)
                {
                    GroupAddressValue value;
                    string address = string.Format("{0}", matches[0].Groups["address"].Value);
                    if (GroupAddressValue.TryParse(address, out value))
                    {
                        // For example, "Building";"Floor";"Lamp";"1/2/3" gives a group address
                        // named Lamp. A line whose sub column is a bare space yields null.
                        return new GroupAddress(matches[0].Groups["sub"].Value, value.Address);
                    }
                }
            }

            return null;
        }
    }
}
