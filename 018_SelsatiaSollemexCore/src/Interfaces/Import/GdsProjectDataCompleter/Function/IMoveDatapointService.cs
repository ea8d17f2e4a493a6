/*
 * Copies datapoint configuration from a conflicting channel entry to a free channel entry.
 */
using Selsatia.Sollemex.Core.Contracts;
namespace Selsatia.Sollemex.Core.Interfaces.Import.GdsProjectDataCompleter.Function
{
    internal interface IMoveDatapointService
    {
        void CopyConfigurationToTarget(IXmlEntry conflictingChannel, IXmlEntry freeChannel);
    }
}
