/*
 * Common data of a change event from the service: the collection id and type, the URI, a timestamp
 * and an event id.
 */
using System;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Contracts
{
    public interface IServiceChangeEvent
    {
        string CollectionId { get; }

        string Uri { get; }

        DateTime EventTimeStamp { get; }

        string EventId { get; }

        QualifiedName CollectionType { get; }
    }
}
