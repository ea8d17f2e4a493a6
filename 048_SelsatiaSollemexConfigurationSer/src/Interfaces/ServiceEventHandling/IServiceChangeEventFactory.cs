/*
 * Contract that turns one XML element into a sequence of service change events, which may hold
 * several events.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.ServiceEventHandling
{
    public interface IServiceChangeEventFactory
    {
        IEnumerable<IServiceChangeEvent> Create(XElement element);
    }
}
