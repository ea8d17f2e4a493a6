/*
 * Base for the CSV line formats. Each subclass supplies a header text, a regex pattern with a {0}
 * placeholder for the separator, and a mapping from regex matches to a GroupAddress. The separator
 * is detected lazily from the lines a reader sees, and the regex is built on the first parse and
 * then cached. Both therefore stay fixed for the life of the instance once set.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Selsatia.Service.Configuration.Knx
{
    internal abstract class CsvReader
    {
        /// <summary>
        /// Only these three characters are ever detected as separators.
        /// </summary>
        private static readonly List<char> SupportedSeperators = new List<char> { ',', ';', '\t' };

        /// <summary>
        /// The value '\0' marks that no separator has been found yet.
        /// </summary>
        private char seperator = '\0';
        private Regex splittingRegex;

        internal abstract string Header { get; }
        internal abstract string RegexPattern { get; }

        protected char Seperator
        {
            get { return this.seperator; }
        }

        public virtual bool IsHeaderLine(string line)
        {
            OnDemandFindSeperator(line);

            // A header is also accepted with all double quotes removed, so quoted and unquoted
            // exports of the same header both match.
            return (line == this.Header) || (line == this.Header.Replace("\"", String.Empty));
        }

        public GroupAddress GetGroupAddress(string currentLine)
        {
            // An empty stream gives a null line, which holds no address.
            if (currentLine == null)
            {
                return null;
            }

            // Order matters here: the separator must be set before the regex is built, because it
            // is formatted into the pattern, and the cached regex is never rebuilt later.
            OnDemandFindSeperator(currentLine);
            OnDemandCreateRegex(this.RegexPattern);

            return this.CreateGroupAddress(this.splittingRegex.Matches(currentLine));
        }

        internal abstract GroupAddress CreateGroupAddress(MatchCollection matches);

        private void OnDemandFindSeperator(string lineContent)
        {
            if (this.Seperator == '\0' && lineContent != null)
            {
                FindSeperator(lineContent);
            }
        }

        private void OnDemandCreateRegex(string regexPattern)
        {
            if (this.splittingRegex == null)
            {
                this.splittingRegex = new Regex(String.Format(regexPattern, this.Seperator), RegexOptions.Singleline | RegexOptions.Compiled);
            }
        }

        /// <summary>
        /// Takes the first supported separator that lies outside double quotes, with each quote
        /// toggling the in-quotes state. For example, in "a,b";c the comma is inside quotes, so ';'
        /// is chosen. If none is found, the field stays '\0'.
        /// </summary>
        private void FindSeperator(string lineContent)
        {
            Boolean hasInQuotes = false;
            for (Int32 index = 0; index < lineContent.Length; index++)
            {
                Char current = lineContent[index];
                if (SupportedSeperators.Contains(current) && hasInQuotes == false)
                {
                    this.seperator = current;
                    break;
                }

                if (current == '\"')
                {
                    hasInQuotes = !hasInQuotes;
                }
            }
        }
    }
}
