/*
 * Wraps a MAC address string, stored upper-cased, with a static check against seven accepted
 * layouts and case-insensitive equality. The constructor only upper-cases the text and does not
 * validate it. Callers who need a well-formed value call IsValid first.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Selsatia.Sollemex.Universal.Model
{
    public class MacAddress
    {
        private readonly string macAddress;

        /// <summary>
        /// Creates a MacAddress
        /// </summary>
        /// <param name="macAddress">MacAddress in one of the following formats:
        /// 112233445566
        /// 11:22:33:44:55:66
        /// 11.22.33.44.55.66
        /// 11-22-33-44-55-66
        /// 1122:3344:5566
        /// 1122.3344.5566
        /// 1122-3344-5566
        /// </param>
        public MacAddress(string macAddress)
        {
            this.macAddress = macAddress?.ToUpper();
        }

        /// <summary>
        /// Each pattern is anchored with ^ and $, so the whole string must fit one layout; hex
        /// digits may be of either case.
        /// </summary>
        private static readonly IEnumerable<Regex> ValidExpressions = new[]
        {
            new Regex("^[0-9a-fA-F]{12}$"),
            new Regex("^([0-9a-fA-F]{2}:){5}[0-9a-fA-F]{2}$"),
            new Regex("^([0-9a-fA-F]{2}.){5}[0-9a-fA-F]{2}$"),
            new Regex("^([0-9a-fA-F]{2}-){5}[0-9a-fA-F]{2}$"),
            new Regex("^([0-9a-fA-F]{4}:){2}[0-9a-fA-F]{4}$"),
            new Regex("^([0-9a-fA-F]{4}.){2}[0-9a-fA-F]{4}$"),
            new Regex("^([0-9a-fA-F]{4}-){2}[0-9a-fA-F]{4}$"),
        };

        public static bool IsValid(string macAddress)
        {
            return ValidExpressions.Any(validExpression => validExpression.IsMatch(macAddress));
        }

        /// <summary>
        /// Compares text, not address bytes: after upper-casing, "aa:bb:cc:dd:ee:ff" equals
        /// "AA:BB:CC:DD:EE:FF" but not "AABBCCDDEEFF". A null stored value gives false.
        /// </summary>
        public bool Equals(string compareMacAddress)
        {
            return this.macAddress?.Equals(compareMacAddress?.ToUpper()) ?? false;
        }

        public override bool Equals(object obj)
        {
            return obj is MacAddress compare ? this.macAddress?.Equals(compare.ToString()) ?? false : false;
        }

        public override string ToString()
        {
            return this.macAddress;
        }

        /// <summary>
        /// Equal stored strings give equal hashes, matching Equals; a null value falls back to the
        /// object's identity hash.
        /// </summary>
        public override int GetHashCode()
        {
            return this.macAddress?.GetHashCode() ?? base.GetHashCode();
        }
    }
}
