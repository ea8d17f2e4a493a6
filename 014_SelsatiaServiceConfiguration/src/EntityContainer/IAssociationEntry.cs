/*
 * An entity container entry that carries an association link.
 */
using Selsatia.BaseSystem.Dto.Association;

namespace Selsatia.Service.Configuration.EntityContainer
{
    public interface IAssociationEntry : IEntry
    {
        ILink Association { get; }
    }
}
