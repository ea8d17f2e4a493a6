/*
 * Contract for rewriting an association link from one entity id to another; the merger passes the
 * original function id and its copy's id and stores the returned link.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.AssociationsModels;
using Selsatia.Sollemex.Core.Contracts.Channel;
namespace Selsatia.Sollemex.Modules.Visualization.Operations.Merger.Function
{
    internal interface IAssociationLinkPatcher
    {
        IAssociationLink Execute(IAssociationLink associationLink, string oldEntityId, string newEntityId);
    }
}
