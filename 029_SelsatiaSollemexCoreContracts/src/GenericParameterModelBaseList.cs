/*
 * Parameter collection with deferred change events that looks up entries by Id and copies values
 * in from another set of parameters.
 */
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Universal.Extensions;

namespace Selsatia.Sollemex.Core.Contracts
{
    public class GenericParameterModelBaseList : DeferredEventingObservableCollection<IGenericParameterModel>, IGenericParameterModelBaseList
    {
        public GenericParameterModelBaseList(IEnumerable<IGenericParameterModel> models=null)
        {
            // A null sequence leaves the list empty; otherwise each model is passed to Add in
            // order.
            models?.Foreach(Add);
        }

        /// <summary>
        /// A null id yields null, and with duplicate Ids the first entry wins.
        /// </summary>
        public IGenericParameterModel this[string id] => id == null
            ? null
            : this.FirstOrDefault(m => m.Id == id);

        public void UpdateValues(IEnumerable<IGenericParameterModel> itemsWithNewContent)
        {
            foreach (var isMatchingParameterModel in itemsWithNewContent)
            {
                // Incoming items whose Id has no match here are skipped; matches take the incoming
                // ValueString through SetValue.
                this[isMatchingParameterModel.Id]?.SetValue(isMatchingParameterModel.ValueString);
            }
        }
    }
}
