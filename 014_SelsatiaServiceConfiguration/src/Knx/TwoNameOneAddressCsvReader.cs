using System;
using System.Text.RegularExpressions;
using Selsatia.Service.Configuration.Data;

namespace Selsatia.Service.Configuration.Knx
{
    internal class TwoNameOneAddressCsvReader : CsvReader
    {
        // ReSharper disable once CodeAnnotationAnalyzer
        internal override string Header
        {
            // ReSharper disable once CodeAnnotationAnalyzer
            get
            {
                return string.Format(
                        "\"Main\"{0}\"Sub\"{0}\"Address\"",
                        this.Seperator);
            }
        }

        // ReSharper disable once CodeAnnotationAnalyzer
        internal override string RegexPattern
        {
            // ReSharper disable once CodeAnnotationAnalyzer
            get
            {
                // The address has two levels: 1–2 characters, a slash, then 1–4 characters, each a
                // digit or '-'. For example, "Sensor","1/200".
                return @"""(?<name>[a-zA-Z0-9 ]*)""{0}""(?<address>[0-9-]{{1,2}}/[0-9-]{{1,4}})""";
            }
        }

        /// <summary>
        /// Returns null unless the line matched exactly once and the address text parses.
        /// </summary>
        internal override GroupAddress CreateGroupAddress(MatchCollection matches)
        {
            // Throw away lines with double quote marks in name or address in this example, 
            // otherwise trim them in this function.
            // Use only lines with correct name and adress.
            if (matches.Count == 1 &&
                (matches[0].Groups["name"].Success && matches[0].Groups["address"].Success))
            {
                // Only use lines with a non-empty address
                if (!string.IsNullOrEmpty(matches[0].Groups["address"].Value.Trim()))
                {
                    GroupAddressValue value;
                    string address = string.Format(
                        "{0}",
                        matches[0].Groups["address"].Value);

                    if (GroupAddressValue.TryParse(address, out value))
                    {
                        return new GroupAddress(matches[0].Groups["name"].Value, value.Address);
                    }
                }
            }

            return null;
        }
    }
}
