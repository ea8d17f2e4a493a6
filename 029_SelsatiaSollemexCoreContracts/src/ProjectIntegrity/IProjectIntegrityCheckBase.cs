/*
 * Integrity-check contract: an implementer reports whether it can validate a given service object.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Contracts.ProjectIntegrity
{
    public interface IProjectIntegrityCheckBase
    {
        bool CanValidate(IServiceObject objectToBeChecked);
    }
}
