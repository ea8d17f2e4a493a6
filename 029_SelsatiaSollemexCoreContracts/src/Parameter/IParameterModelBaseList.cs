/*
 * Observable list of parameter models with deferred eventing. An indexer looks entries up by a key
 * or id string, and a generic lookup by key returns the result as T.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing;

namespace Selsatia.Sollemex.Core.Contracts.Parameter
{
    public interface IParameterModelBaseList : IDeferredEventingObservableCollection<IParameterModel>
    {
        IParameterModel this[string keyOrId] { get; }
        T GetParameterModelByKey<T>(string key);
    }
}
