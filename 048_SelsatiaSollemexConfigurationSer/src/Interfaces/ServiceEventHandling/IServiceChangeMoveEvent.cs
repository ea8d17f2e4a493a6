/*
 * Extends the entity change event with the source and target entity URLs and collection ids of a
 * move.
 */
using System;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.ServiceEventHandling
{
    public interface IServiceChangeMoveEvent : IServiceChangeEntityEvent
    {
        Uri SourceEntityUrl { get; }
        Uri TargetEntityUrl { get; }
        string TargetCollectionId { get; }
        string SourceCollectionId { get; }
    }
}
