using Selsatia.BaseSystem.Data;
using Selsatia.BaseSystem.Url;

namespace Selsatia.Service.Configuration.Data.Key
{
    /// <summary>
    ///     Creates EntityKey's from RestUris for database interaction
    /// </summary>
    public interface IEntityKeyFactory
    {
        /// <summary>
        ///     Creates an entity key from a url.
        /// </summary>
        EntityKey FromUrl(RestUri uri);

        /// <summary>
        /// Turns a key or raw id into the id string used in DTOs, such as the EntityId element of
        /// change events.
        /// </summary>
        string CreateDtoId(EntityKey entityKey);

        string CreateDtoId(string id);
    }
}
