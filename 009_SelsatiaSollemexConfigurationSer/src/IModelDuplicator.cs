/*
 * Copies a service object under a new id and returns the copy typed as T.
 */
namespace Selsatia.Sollemex.ConfigurationServiceClient.Contracts
{
    public interface IModelDuplicator
    {
        T Execute<T>(IServiceObject model, IIdObject newId) where T : class, IServiceObject;
    }
}
