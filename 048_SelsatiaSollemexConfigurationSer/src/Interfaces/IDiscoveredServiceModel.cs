/*
 * Contract exposing the URI of a discovered service.
 */
using System;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Interfaces
{
    public interface IDiscoveredServiceModel
    {
        Uri Uri { get; }
    }
}
