using System;

namespace Selsatia.BaseSystem.DSL
{
    /// <summary>
    /// Parses a recursive token.
    /// </summary>
    /// <example>http://localhost:80/api/LtLightPoint/NeLightPoint:True;LbcLightPointBaseLightchannel:False, where link definition = &lt;recursive_uri&gt;:&lt;true/false&gt;</example>
    public class UrlRecursiveTokenParser : IUrlToken<Tuple<Uri, bool>>
    {
        /// <summary>
        /// Parses the specified token.
        /// </summary>
        /// <param name="token">The token to parse.</param>
        /// <returns>
        /// The <see cref="Tuple{Uri, Boolean}" /> from a recursive token.
        /// </returns>
        public Tuple<Uri, bool> Parse(string token)
        {
            // The split is at every ':', so the uri part must contain no colon.
            // "NeLightPoint:True" gives (NeLightPoint, true). A token without ':' throws
            // IndexOutOfRangeException. A flag other than true or false (any case) throws
            // FormatException.
            var recursiveTokenSegments = token.Split(new[] { ':' });
            return new Tuple<Uri, bool>(
                new Uri(recursiveTokenSegments[0], UriKind.RelativeOrAbsolute),
                Convert.ToBoolean(recursiveTokenSegments[1]));
        }
    }
}
