/*
 * Contract called with an original association and the repository after the merger has created the
 * rewritten association.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.AssociationsModels;
using Selsatia.Sollemex.Core.Contracts.Channel;

namespace Selsatia.Sollemex.Modules.Visualization.Operations.Merger.Function
{
    internal interface IExistingFunctionsRemover
    {
        void Remove(IAssociationLink channelAssociation, IRepository repository);
    }
}
