/*
 * Contract for listing the association links of a function; the merger rewrites each for the
 * function's copy.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using System.Collections.Generic;
namespace Selsatia.Sollemex.Modules.Visualization.Operations.Merger.Function
{
    internal interface IAssociationRetriever
    {
        IEnumerable<IAssociationLink> GetAssociations(IFunctionModel functionModel);
    }
}
