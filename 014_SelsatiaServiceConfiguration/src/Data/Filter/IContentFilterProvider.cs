/*
 * Declares getting the XML content filters for a given uid.
 */
using System.Collections.Generic;
using Selsatia.BaseSystem.Data.Filter;

namespace Selsatia.Service.Configuration.Data.Filter
{
    public interface IContentFilterProvider
    {
        IEnumerable<IXmlEntityContentFilter> Get(string uid);
    }
}
