using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Service.Configuration.Event.Args;
using Selsatia.Service.Configuration.Filter;

namespace Selsatia.Service.Configuration.Data.Undo.Converter
{
    /// <summary>
    /// Runs a change through the filter chain first; what the chain lets pass is converted by the
    /// wrapped converter.
    /// </summary>
    public class FilterChangeInfoConverter : IChangeInfoConverter
    {
        private readonly IChangeInfoConverter converter;
        private readonly IFilterChain<IChangeInfo> filterChain;

        public FilterChangeInfoConverter(IChangeInfoConverter converter, IFilterChain<IChangeInfo> filterChain)
        {
            this.converter = converter;
            this.filterChain = filterChain;
        }

        public IEnumerable<ResourceChangedEventArgs> Convert(IChangeInfo changeInfo, DateTime changedTime)
        {
            var filtered = filterChain.Execute(changeInfo);
            return filtered == null
                ? Enumerable.Empty<ResourceChangedEventArgs>()
                : converter.Convert(filtered, changedTime) ?? Enumerable.Empty<ResourceChangedEventArgs>();
        }
    }
}
