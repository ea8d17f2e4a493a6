using System.IO;

namespace Selsatia.BaseSystem.Data.File
{
  /// <summary>
  /// File store over streams. Unlike IXmlEntityRepository.Insert, Insert returns no entity.
  /// </summary>
  public interface IFileRepository : IEntityRepository<IFileEntity, Stream>
    {
        void Insert(IFileEntity entity);

        /// <summary>
        /// Deletes the specified id.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <exception cref="System.ArgumentNullException">id; id is null.</exception>
        /// <exception cref="DataException">id doesn't exist in the table.</exception>
        void DeleteById(EntityKey id);

        /// <summary>
        /// Updates the specified entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <exception cref="System.ArgumentNullException">entity;entity can`t be null.</exception>
        /// <exception cref="DataException">entity.Id is not in the table.</exception>
        void Update(IFileEntity entity);
    }
}
