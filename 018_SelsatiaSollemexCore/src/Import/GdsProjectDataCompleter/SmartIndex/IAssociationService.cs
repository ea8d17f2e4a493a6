/*
 * Returns the association model between a source id and a target id. Despite the method name, the
 * result is a model, not a boolean.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.AssociationsModels;

namespace Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter.SmartIndex
{
    internal interface IAssociationService
    {
        IAssociationModel IsAssociatedWith(string sourceId, string targetId);
    }
}
