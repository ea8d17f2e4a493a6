/*
 * Registers service objects recursively by project, removes a registration, or registers a single
 * collection by URI.
 */
namespace Selsatia.Sollemex.ConfigurationServiceClient.Contracts
{
    public interface IServiceObjectRegistration
    {
        void RegisterProjectRecursive(IServiceObject serviceObject);

        void RemoveRegistration(IServiceObject id);

        void RegisterSingleCollection(string collectionUri);
    }
}
