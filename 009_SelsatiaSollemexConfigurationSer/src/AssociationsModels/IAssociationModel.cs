using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Contracts.AssociationsModels
{
    /// <summary>
    /// An ordered model that also carries the id object of the association it belongs to.
    /// </summary>
    public interface IAssociationModel : IOrderedModel
    {
        /// <summary>
        /// Get or set the id object of the association.
        /// </summary>
        IIdObject AssociationId { get; set; }
    }

    /// <summary>
    /// An association model that wraps an entity of type <typeparamref name="TServiceObject"/>.
    /// </summary>
    public interface IAssociationModel<TServiceObject> : IAssociationModel
    {
    }
}
