using System.Collections.Generic;

namespace Selsatia.Service.Configuration.Filter
{
    /// <summary>
    /// Default implementation of a IFilterChain.
    /// Filters in the chain are called in the order of adding.
    /// </summary>
    /// <typeparam name="T">The type of the object fo the filters</typeparam>
    public class FilterChain<T> : List<IFilter<T>>, IFilterChain<T>
    {
        /// <summary>
        /// Implementation of IFilter interface
        /// </summary>
        /// <remarks>
        /// If one filter returns null the resulting value is null.
        /// All following filters are ignored.
        /// </remarks>
        /// <param name="toFilter">The object to filter</param>
        /// <returns>The filtered object or <c>null</c> if one filter return null.</returns>
        public T Execute(T toFilter)
        {
            // Each filter gets the previous filter's output. Once a result equals default(T),
            // every later filter is skipped, so a null input runs no filter at all.
            T result = toFilter;

            foreach (IFilter<T> filter in this)
            {
                // For value types default(T) is a real value, for example 0 for int, and it also
                // stops the chain.
                if (!object.Equals(result, default(T)))
                {
                    result = filter.Execute(result);
                }
            }

            return result;
        }

        /// <summary>
        /// Add a new filter to the chain.
        /// </summary>
        /// <param name="newFilter">The new filter to add.</param>
        /// <returns>Returns the chained filter.</returns>
        public IFilterChain<T> AddFilter(IFilter<T> newFilter)
        {
            // Returns this so calls can be chained. The same filter may be added twice and then
            // runs twice.
            this.Add(newFilter);
            return this;
        }
    }
}
