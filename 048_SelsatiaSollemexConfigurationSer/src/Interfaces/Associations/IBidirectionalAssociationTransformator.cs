using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Associations
{
    /// <summary>
    /// Encapsulates the creation of a unidirectional ServiceObject
    /// from a bidirectional IAssociationLink.
    /// 
    /// A unidirectional ServiceObject contains information of one direction of
    /// a bidirectional relationsship only.
    /// </summary>
    public interface IBidirectionalAssociationTransformator
    {
        /// <summary>
        /// Creates a unidirectional IServiceObject from a bidirectional IAssociationLink.
        /// 
        /// A unidirectional ServiceObject contains information of one direction of
        /// a bidirectional relationsship only.
        /// </summary>
        /// <param name="associationLink">The complete bidirectional association link</param>
        /// <param name="sourceId">The id of the source of the unidirectional IServiceObject</param>
        IServiceObject GetUnidirectionalAssocationRepresentation(IAssociationLink associationLink,
            IIdObject sourceId);
    }
}
