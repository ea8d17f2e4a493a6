using System.Collections.Generic;

namespace Selsatia.BaseSystem.DSL
{
    /// <summary>
    /// Defines a processor that will handle enumeration urls
    /// </summary>
    public interface IUrlEnumeration<out T>
    {
        /// <summary>
        /// Parses the specified line.
        /// </summary>
        /// <param name="line">The line.</param>
        IEnumerable<T> Parse(string line);
    }
}
