using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Interfaces;
using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Contracts.Operations
{
    /// <summary>
    /// A handler helping to duplicate entities with their cross (association) references.
    /// </summary>
    public interface IAssociationDuplicationHandler
    {
        /// <summary>
        /// Copies an entity with wanted cross (association) references.
        /// </summary>
        /// <param name="source">The original.</param>
        /// <param name="destination">The copy.</param>
        /// <param name="repository">The project repository.</param>
        /// <param name="whiteList">Optional a whitelist to copy only cross references in correspondece to the whitelist.</param>
        void Execute(IServiceObject source, IServiceObject destination, IRepository repository, params QualifiedName[] whiteList);

        /// <summary>
        /// Copies both directional cross (association) references of a service object.
        /// </summary>
        /// <param name="copy">The copy.</param>
        /// <param name="original">The original.</param>
        /// <param name="qualifiedName">The multiplicity.</param>
        /// <param name="repository">The project repository.</param>
        void CopyAssociations(IServiceObject copy, IServiceObject original, QualifiedName qualifiedName, IRepository repository);

        /// <summary>
        /// Copies sort associations.
        /// </summary>
        /// <param name="entityCopy">The copy.</param>
        /// <param name="copyTarget">The copies new target.</param>
        /// <param name="copyMe">The copies original.</param>
        /// <param name="locationChannelViews">The multiplicity of the sort association.</param>
        /// <param name="repository">The project repository.</param>
        /// <param name="predecessor">The copies predecessor.</param>
        void CopySortAssociation(IServiceObject entityCopy, IServiceObject copyTarget, IServiceObject copyMe, QualifiedName locationChannelViews, IRepository repository, ISmartIndex predecessor);
    }
}
