/*
 * Contract for registering project collections, parent URIs, a project recursively from a service
 * object, and single collections, and for removing a registration.
 */
using System;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Interfaces
{
    public interface IServiceObjectRegistration
    {
        void RegisterCollectionOfProject(Uri url);
        void RegisterParentUri(Uri sourceUri);
        void RegisterProjectRecursive(IServiceObject serviceObject);
        void RemoveRegistration(IServiceObject id);
        void RegisterSingleCollection(IIdObject collectionUri);
    }
}
