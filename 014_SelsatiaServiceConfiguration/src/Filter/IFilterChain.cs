/*
 * A filter that is also an editable list of filters; AddFilter returns the chain, so additions can
 * be written one after another.
 */
using System.Collections.Generic;

namespace Selsatia.Service.Configuration.Filter
{
    public interface IFilterChain<T> : IFilter<T>, IList<IFilter<T>>
    {
        IFilterChain<T> AddFilter(IFilter<T> newFilter);
    }
}
