using System;
using System.Collections.Generic;
using System.Linq;

namespace Selsatia.BaseSystem.DSL
{
    /// <summary>
    /// Enumerates a string into several objects that are token seperated.
    /// </summary>
    /// <typeparam name="T">The type that the enumerator returns.</typeparam>
    public class UrlEnumeration<T> : IUrlEnumeration<T>
    {
        /// <summary>
        /// Only one of these two parsers is set by each constructor. Parse uses decorated when it
        /// is not null.
        /// </summary>
        private readonly Func<string, T> decoratedTokenParserFunc;

        private readonly IUrlToken<T> decorated;

        /// <summary>
        /// Initializes a new instance of the <see cref="UrlEnumeration{T}"/> class
        /// with a decorated token parse that is a function type.
        /// </summary>
        /// <param name="decoratedTokenParserFunc">The function token parser.</param>
        public UrlEnumeration(Func<string, T> decoratedTokenParserFunc)
        {
            this.decoratedTokenParserFunc = decoratedTokenParserFunc;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UrlEnumeration{T}"/> class
        /// with a decorated token parse that is a <see cref="IUrlToken{T}"/> type.
        /// </summary>
        /// <param name="decorated">The IUrlToken token parser.</param>
        public UrlEnumeration(IUrlToken<T> decorated)
        {
            this.decorated = decorated;
        }

        /// <summary>
        /// Parses a string.
        /// </summary>
        /// <param name="line">The line to parse.</param>
        /// <returns>The list of objects between the token segments in the specified string.</returns>
        public IEnumerable<T> Parse(string line)
        {
            // Empty entries are kept: "a;;b" gives three tokens, the middle one empty, and an
            // empty line gives one empty token. Each token reaches the parser.
            var tokens = line.Split(new char[] { ';' });

            // The decorated branch runs eagerly through ToList, so parse errors surface inside
            // Parse. The function branch is lazy, so errors surface during enumeration, and the
            // function runs again on every enumeration.
            return decorated != null
                       ? tokens.Select(token => decorated.Parse(token)).ToList()
                       : tokens.Select(token => decoratedTokenParserFunc(token));
        }
    }
}
