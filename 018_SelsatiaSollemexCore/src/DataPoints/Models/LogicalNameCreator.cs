/*
 * Builds a logical name from several text elements and makes it unique among existing names. Each
 * element is cleaned on its own: ASCII letters, digits and hyphens stay, spaces are dropped, and
 * any other character becomes its uppercase hex code. The cleaned elements are joined with
 * hyphens. A leading digit gets an "l-" prefix. If the result already exists, a numeric suffix is
 * added.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Selsatia.Sollemex.Core.DataPoints.Interfaces;

namespace Selsatia.Sollemex.Core.DataPoints.Models
{
    public class LogicalNameCreator : ILogicalNameCreator
    {
        /// <summary>
        /// Matches one character that is not an ASCII letter, an ASCII digit or a hyphen.
        /// </summary>
        private static readonly Regex IllegalLogicalNameChars = new Regex("[^A-Za-z0-9-]");

        public string Create(IEnumerable<string> existingNames, params string[] nameElements)
        {
            // Example: elements "Temp 1" and "a_b" clean to "Temp1" and "a5Fb", which join to
            // "Temp1-a5Fb"; a null element throws when its characters are enumerated.
            var finalName = nameElements.Select(ReplaceInvalidChars).Aggregate(string.Empty, AppendNameElement);
            // The name stays empty when every element reduces to an empty string.
            finalName = AviodToStartWithDigit(finalName);
            // The existing names are materialized once because the suffix loop may scan them many
            // times.
            finalName = PreventDuplicatedName(existingNames.ToList(), finalName);
            return finalName;
        }

        private static string ReplaceInvalidChars(string name)
        {
            var nameWithReplacedInvalidChars = string.Empty;
            foreach (var c in name)
            {
                if (IllegalLogicalNameChars.IsMatch(c.ToString(CultureInfo.InvariantCulture)))
                {
                    nameWithReplacedInvalidChars += ReplaceChar(c);
                }
                else
                {
                    nameWithReplacedInvalidChars += c;
                }
            }
            return nameWithReplacedInvalidChars;
        }

        private static string ReplaceChar(char c)
        {
            if (c == ' ')
            {
                return string.Empty;
            }
            // Other whitespace is not dropped: a tab becomes "9", and 'ä' becomes "E4".
            return ReplaceCharWithHexRepresentation(c);
        }

        private static string ReplaceCharWithHexRepresentation(char c)
        {
            // The code is unpadded uppercase hex of the UTF-16 value, so '_' (95) yields "5F".
            int value = c;
            return value.ToString("X");
        }

        private static string AppendNameElement(string finalName, string addedNameElement)
        {
            // Only leading empty results are skipped; an empty element after a non-empty one still
            // adds a hyphen, so "a", "", "b" gives "a--b".
            if (finalName == string.Empty)
            {
                return addedNameElement;
            }
            return string.Format("{0}-{1}", finalName, addedNameElement);
        }

        private static string PreventDuplicatedName(IList<string> existingNames, string newName)
        {
            // The comparison is ordinal and case-sensitive. Example: with "X" and "X-1" present,
            // the loop tries "X-1" and then returns "X-2".
            if (existingNames.Any(e => e.Equals(newName)))
            {
                var appendNumberToName = 1;
                string appendedFinalName;
                do
                {
                    appendedFinalName = string.Format("{0}-{1}", newName, appendNumberToName++);
                } while (existingNames.Any(e => e.Equals(appendedFinalName)));
                return appendedFinalName;
            }
            return newName;
        }

        private static string AviodToStartWithDigit(string name)
        {
            // Hex replacement can create a leading digit: "_x" becomes "5Fx" and then "l-5Fx".
            if (name.Length == 0 || !char.IsDigit(name[0]))
            {
                return name;
            }
            return string.Format("l-{0}", name);
        }
    }
}
