using System.Xml.XPath;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Contracts
{
    /// <summary>
    ///     Simplify developer Access to the dataModel
    /// </summary>
    public interface IRestDataModel
    {
        /// <summary>
        /// GetUriPart and HasUriPart look up the uri part of model under qualifiedName.
        /// </summary>
        string GetUriPart(IServiceObject model, QualifiedName qualifiedName);
        
        /// <summary>
        /// if 'parent' has a child or an association of the 'child' item, returns true.
        /// </summary>
        bool EntityHasChildOrAssociation(IIdObject parent, IIdObject child);
        
        bool HasUriPart(IServiceObject model, QualifiedName qualifiedName);

        /// <summary>
        /// Uid of the association from model toward targetQualifiedName.
        /// </summary>
        string GetAssociationUid(IServiceObject model, QualifiedName targetQualifiedName);

        /// <summary>
        /// Entity collection tree for the given model uri.
        /// </summary>
        IEntityCollection GetEntityCollection(string modelUri);
    }
}
