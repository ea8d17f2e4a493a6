using System.Text.RegularExpressions;
using Selsatia.Service.Configuration.Data;

namespace Selsatia.Service.Configuration.Knx
{
    internal class OneNameOneAddressCsvReader : CsvReader
    {
        // ReSharper disable once CodeAnnotationAnalyzer
        internal override string Header
        {
            // ReSharper disable once CodeAnnotationAnalyzer
            get
            {
                // Expects two quoted columns; for example, with ',' as separator: "Group
                // name","Address".
                return string.Format(
                    "\"Group name\"{0}\"Address\"",
                    this.Seperator);
            }
        }

        // ReSharper disable once CodeAnnotationAnalyzer
        internal override string RegexPattern
        {
            // ReSharper disable once CodeAnnotationAnalyzer
            get
            {
                // The name accepts only letters, digits and spaces; the address accepts digits,
                // '/' and '-'. For example, "Light 1","1/2/3" matches.
                return @"""(?<name>[a-zA-Z0-9 ]*)""{0}""(?<address>[0-9/-]*)""";
            }
        }

        /// <summary>
        /// Returns null unless the line matched exactly once and the address text parses.
        /// </summary>
        internal override GroupAddress CreateGroupAddress(MatchCollection matches)
        {
            // Use only lines with correct name and adress and without double quotes in name.
            if (matches.Count == 1 &&
                (matches[0].Groups["name"].Success && matches[0].Groups["address"].Success))
            {
                GroupAddressValue value;
                if (GroupAddressValue.TryParse(matches[0].Groups["address"].Value, out value))
                {
                    return new GroupAddress(matches[0].Groups["name"].Value, value.Address);
                }
            }

            return null;
        }
    }
}
