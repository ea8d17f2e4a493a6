/*
 * Creates the step that updates the commissioning snapshot guid for a repository.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    internal interface IUpdateCommissioningSnapshotGuidFactory
    {
        IStep Create(IRepository repository);
    }
}
