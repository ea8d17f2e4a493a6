/*
 * An observable, deferred-eventing collection of parameter sets, with lookup and existence checks
 * by set key and an Update method that takes any number of sets.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing;
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Core.Contracts.Parameter
{
    public interface IParameterSets : IDeferredEventingObservableCollection<IParameterSet>, IObservableCollection<IParameterSet>
    {
        IParameterSet this[string key] { get; }

        bool ContainsKey(string key);

        void Update(params IParameterSet[] parameterSets);
    }
}
