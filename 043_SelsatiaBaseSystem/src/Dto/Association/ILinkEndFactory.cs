/*
 * Contract for creating a link end from a uri, an id and a sort index.
 */
using Selsatia.BaseSystem.Url;

namespace Selsatia.BaseSystem.Dto.Association
{
    public interface ILinkEndFactory
    {
        LinkEnd Create(RestUri uri, string id, string sortIndex);
    }
}
