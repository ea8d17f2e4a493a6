/*
 * Builds a logical name from one or more name elements. In each element, spaces are dropped and
 * every other character outside ASCII letters, digits and hyphen becomes its uppercase hexadecimal
 * character code. The elements are then joined with hyphens, and "l-" is prefixed if the result
 * starts with a digit. Finally a numeric suffix keeps the name distinct from existingNames. Create
 * runs these static helpers in that order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

using Selsatia.Sollemex.Core.Interfaces.Validation;
namespace Selsatia.Sollemex.Core.Validation
{
    public class LogicalNameCreator : ILogicalNameCreator
    {
        private static readonly Regex IllegalLogicalNameChars = new Regex(@"[^A-Za-z0-9-]");

        public string Create(IEnumerable<string> existingNames, params string[] nameElements)
        {
            // Aggregate starts from the empty string, so an element that ends up empty behaves
            // differently by position: ["a", " ", "b"] gives "a--b", while [" ", "b"] gives "b".
            var finalName = nameElements.Select(ReplaceInvalidChars).Aggregate(string.Empty, AppendNameElement);
            // The digit check runs after hex replacement, so "@x" becomes "40x" ('@' is 0x40) and
            // then "l-40x".
            finalName = AviodToStartWithDigit(finalName);
            finalName = PreventDuplicatedName(existingNames.ToList(), finalName);

            return finalName;
        }

        private static string ReplaceInvalidChars(string name)
        {
            var potentionalName = string.Empty;
            // The test is made on each UTF-16 char, so a surrogate pair yields two separate hex
            // codes.
            foreach (var nameChar in name)
                if (IllegalLogicalNameChars.IsMatch(nameChar.ToString(CultureInfo.InvariantCulture)))
                    potentionalName += ReplaceChar(nameChar);
                else
                    potentionalName += nameChar;
            return potentionalName;
        }

        private static string ReplaceChar(char c)
        {
            switch (c)
            {
                case ' ':
                    return string.Empty;
                default:
                    return ReplaceCharWithHexRepresentation(c);
            }
        }

        private static string ReplaceCharWithHexRepresentation(char c)
        {
            int charCode = c;
            // "X" gives uppercase hex without padding or separator: '_' (95) becomes "5F", and
            // adjacent replaced chars run together.
            return charCode.ToString("X");
        }

        private static string AppendNameElement(string finalName, string addedNameElement)
        {
            if (finalName == string.Empty)
                return addedNameElement;

            return string.Format("{0}-{1}", finalName, addedNameElement);
        }

        private static string PreventDuplicatedName(IList<string> existingNames, string newName)
        {
            // string.Equals here is ordinal and case-sensitive, so "Abc" does not clash with
            // "abc"; a null entry in existingNames throws NullReferenceException.
            if (existingNames.Any(e => e.Equals(newName)))
            {
                int i = 1;
                string appendedFinalName;
                do
                {
                    // The suffix starts at 1 and counts up until it is unused: with "A" and "A-1"
                    // existing, "A" becomes "A-2".
                    appendedFinalName = string.Format("{0}-{1}", newName, i++);
                } while (existingNames.Any(e => e.Equals(appendedFinalName)));
                return appendedFinalName;
            }
            else
                return newName;
        }

        private static string AviodToStartWithDigit(string name)
        {
            // A null or empty name is returned unchanged.
            if (string.IsNullOrEmpty(name) || !Char.IsDigit(name[0]))
                return name;
            return string.Format("l-{0}", name);
        }
    }
}
