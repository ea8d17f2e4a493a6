/*
 * Turns one change notification, given as an XElement or a string, into a sequence of change
 * events, so one input can yield several.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Contracts
{
    public interface IServiceChangeEventFactory
    {
        IEnumerable<IServiceChangeEvent> Create(XElement element);

        IEnumerable<IServiceChangeEvent> Create(string element);
    }
}
