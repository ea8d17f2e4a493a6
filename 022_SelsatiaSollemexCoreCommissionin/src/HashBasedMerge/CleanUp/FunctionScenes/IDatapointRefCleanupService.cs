/*
 * Declares a cleanup on one xml entry that reports a boolean outcome.
 */
using Selsatia.Sollemex.Core.Contracts;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.CleanUp.FunctionScenes
{
    internal interface IDatapointRefCleanupService
    {
        bool Execute(IXmlEntry xmlEntry);
    }
}
