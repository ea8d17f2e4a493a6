/*
 * Holds parameter models in a deferred-eventing observable collection and finds them by Id with a
 * linear, first-match search. UpdateValues reuses that lookup to copy each incoming item's
 * ValueString into the stored model with the same Id.
 */
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Universal.Extensions;

namespace Selsatia.Sollemex.Core.Ui.Parameter
{
    /// <summary>
    /// Represents a collection of parameter elements. Inherits from DeferredEventingObservableCollection
    /// </summary>
    public class ParameterModelCollection : DeferredEventingObservableCollection<IParameterModel>, IParameterModelCollection
    {
        public ParameterModelCollection(IEnumerable<IParameterModel> models = null)
        {
            if (models != null)
            {
                models.Foreach(Add);
            }
        }

        /// <summary>
        /// A null id or no match gives null.
        /// </summary>
        public IParameterModel this[string id] => id == null ? null : this.FirstOrDefault(m => m.Id == id);

        public void UpdateValues(IEnumerable<IParameterModel> itemsWithNewContent)
        {
            // Incoming items whose Id matches nothing are skipped by the null-conditional call.
            // With duplicate Ids, only the first stored model receives the value.
            foreach (IParameterModel item in itemsWithNewContent)
                this[item.Id]?.SetValue(item.ValueString);
        }
    }
}
