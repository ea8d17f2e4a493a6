using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Interfaces;
using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Contracts.Operations
{
    /// <summary>
    /// An operation for parent child duplications.
    /// </summary>
    public interface IParentChildDuplicateOperation
    {
        /// <summary>
        /// Create a copy of a service object with its parents (parenthood) e.g. a channel within a channel host.
        /// </summary>
        /// <param name="copyTarget">The target parent.</param>
        /// <param name="copyMe">The object to duplicate.</param>
        /// <param name="repository">The project repository.</param>
        void Execute(IServiceObject copyTarget, IServiceObject copyMe, IRepository repository);
        /// <summary>
        /// Create a copy of a service object with its parents (parenthood) e.g. a channel within a channel host.
        /// </summary>
        /// <param name="copyTarget">The target parent.</param>
        /// <param name="copyMe">The object to duplicate.</param>
        /// <param name="repository">The project repository.</param>
        /// <param name="predecessor">The predecessors index.</param>
        /// <returns>The duplication result.</returns>
        IDuplicationResult Execute(IServiceObject copyTarget, IServiceObject copyMe, IRepository repository, ISmartIndex predecessor);
    }
}
