/*
 * Operations that enable or delete the security guard, each acting on a given repository.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Operations
{
    public interface ISecurityGuardOperations
    {
        void EnableSecurityGuard(IRepository repository);

        void DeleteSecurityGuard(IRepository repository);
    }
}
