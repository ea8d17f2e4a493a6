/*
 * Reads group addresses from CSV lines that have a quoted name and three quoted address parts. The
 * parts are joined into a main/middle/sub address, and a GroupAddress is returned only if that
 * string parses.
 */
using System;
using System.Text.RegularExpressions;
using Selsatia.Service.Configuration.Data;

namespace Selsatia.Service.Configuration.Knx
{
    internal class OneNameThreeAddressCsvReader : CsvReader
    {
        // ReSharper disable once CodeAnnotationAnalyzer
        internal override string Header
        {
            // ReSharper disable once CodeAnnotationAnalyzer
            get
            {
                return string.Format(
                    "\"Group name\"{0}\"Main\"{0}\"Middle\"{0}\"Sub\"",
                    this.Seperator);
            }
        }

        // ReSharper disable once CodeAnnotationAnalyzer
        internal override string RegexPattern
        {
            // ReSharper disable once CodeAnnotationAnalyzer
            get
            {
                // The braces are doubled so that the pattern survives string.Format, which puts
                // the separator at {0}. Main and middle allow one or two digits or spaces, and sub
                // allows one to three.
                return @"\x22(?<name>.*)\x22{0}\x22(?<main>[0-9\x20]{{1,2}})\x22{0}\x22(?<middle>[0-9\x20]{{1,2}})\x22{0}\x22(?<sub>[0-9\x20]{{1,3}})\x22";
            }
        }

        internal override GroupAddress CreateGroupAddress(MatchCollection matches)
        {
            // Use only lines with correct name and adress and without double quotes in name.
            if (matches.Count == 1 &&
                (matches[0].Groups["name"].Success && matches[0].Groups["main"].Success &&
                 matches[0].Groups["middle"].Success && matches[0].Groups["sub"].Success))
            {
                // Only use lines with a Subaddress != null
                if (!string.IsNullOrEmpty(matches[0].Groups["sub"].Value.Trim()))
                {
                    GroupAddressValue value;
                    // For example, the line "Light";"1";"2";"3" with separator ; gives the address
                    // 1/2/3. A sub field made only of spaces is rejected earlier and yields null.
                    string address = string.Format(
                        "{0}/{1}/{2}",
                        matches[0].Groups["main"].Value,
                        matches[0].Groups["middle"].Value,
                        matches[0].Groups["sub"].Value);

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
