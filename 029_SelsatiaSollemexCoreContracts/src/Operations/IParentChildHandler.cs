using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Contracts.Operations
{
    /// <summary>
    /// A handler helping to duplicate entities with their parent (parenthood) references.
    /// </summary>
    public interface IParentChildHandler
    {
        /// <summary>
        /// Copies an entity with wanted parent (parenthood) references.
        /// </summary>
        /// <param name="source">The original.</param>
        /// <param name="destination">The copy.</param>
        /// <param name="decoratedRepository">The project repository.</param>
        /// <param name="whiteList">Optional a whitelist to copy only parent references in correspondece to the whitelist.</param>
        void Execute(IServiceObject source, IServiceObject destination, IRepository decoratedRepository, params QualifiedName[] whiteList);
    }
}
