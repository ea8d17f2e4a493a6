/*
 * Holds a fixed set of association links and returns, lazily, the ones that list a given function
 * among their members. Because of yield, the filter runs again each time the result is enumerated.
 */
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.AssociationsModels;
using System.Collections.Generic;
using System.Linq;

namespace Selsatia.Sollemex.Modules.Visualization.Operations.Merger.Function
{
    class AssociationRetriever : IAssociationRetriever
    {
        private readonly IEnumerable<IAssociationLink> associations;

        public AssociationRetriever(IEnumerable<IAssociationLink> associations)
        {
            this.associations = associations;
        }

        public IEnumerable<IAssociationLink> GetAssociations(IFunctionModel functionModel)
        {
            foreach (var association in associations)
            {
                if (association.AssociationMembers.Any(linkedItem =>
                {
                    // Members whose IdObject is null fail through the null-conditional test
                    // instead of throwing.
                    return linkedItem.IdObject?.Equals(functionModel.Id) == true;
                }))
                {
                    yield return association;
                }
            }
        }
    }
}
