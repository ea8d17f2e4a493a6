/*
 * Contract for converting an association into its link form.
 */
using Selsatia.BaseSystem.Data.Association;

namespace Selsatia.BaseSystem.Dto.Association
{
    public interface ILinkFactory
    {
        ILink Create(IAssociation association);
    }
}
