/*
 * Contract for a service change event carrying its collection id, type and id object, a URI, a
 * timestamp and an event id.
 */
using System;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.ServiceEventHandling
{
    public interface IServiceChangeEvent
    {
        string CollectionId { get; }

        Uri Uri { get; }

        DateTime EventTimeStamp { get; }

        string EventId { get; }

        IIdObject ServiceCollectionId { get; }

        QualifiedName CollectionType { get; }
    }
}
