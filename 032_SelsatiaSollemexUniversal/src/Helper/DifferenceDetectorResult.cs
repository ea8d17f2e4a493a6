/*
 * Holds a sequence of differences exactly as passed in and returns that same reference on every
 * GetDifferences call, so a lazy query is re-evaluated on each enumeration.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Universal.Helper
{
    /// <inheritdoc cref="IDifferenceDetectorResult{T}" />
    public class DifferenceDetectorResult<T> : IDifferenceDetectorResult<T>
    {
        private readonly IEnumerable<T> differences;

        /// <inheritdoc cref="IDifferenceDetectorResult{T}"/>
        public DifferenceDetectorResult(IEnumerable<T> differences)
        {
            this.differences = differences;
        }

        /// <inheritdoc cref="IDifferenceDetectorResult{T}.GetDifferences"/>
        public IEnumerable<T> GetDifferences()
        {
            return differences;
        }
    }
}
