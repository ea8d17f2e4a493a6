/*
 * Copies the service object copyMe onto copyTarget, using the repository that the caller passes
 * in.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Contracts.Operations
{
    public interface IElementDuplicateOperation
    {
        void Execute(IServiceObject copyTarget, IServiceObject copyMe, IRepository repository);
    }
}
