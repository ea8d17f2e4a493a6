/*
 * Holds parameter sets in an observable collection and adds lookup by key and replacement of the
 * whole content.
 */
using System.Linq;

using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing;
using Selsatia.Sollemex.Universal.Extensions;


namespace Selsatia.Sollemex.Core.Ui.Parameter.Models
{
    public class ParameterSetsModel : DeferredEventingObservableCollection<IParameterSetModel>, IParameterSetsModel
    {
        /// <summary>
        /// A null key yields null; otherwise the first set with an equal key wins, so with
        /// duplicate keys the later ones are never returned.
        /// </summary>
        public IParameterSetModel this[string key] => key == null ? null : this.FirstOrDefault(parameterSet => parameterSet.Key == key);


        public bool ContainsKey(string key)
        {
            return this[key] != null;
        }

        /// <summary>
        /// Clears first, then adds the given sets in order, so the old content is fully replaced.
        /// </summary>
        public void Update(params IParameterSetModel[] parameterSets)
        {
            Clear();

            parameterSets.ForEach(Add);
        }
    }
}
