/*
 * Declares a builder whose only member returns an association repository.
 */
using Selsatia.BaseSystem.Data.Association;

namespace Selsatia.Service.Configuration.Data.Builder
{
    public interface IAssociationRepositoryBuilder
    {
        IAssociationRepository Build();
    }
}
