namespace Selsatia.BaseSystem.Data.Document
{
    /// <summary>
    /// XML document store whose content type is the document as a string.
    /// </summary>
    public interface IXmlEntityRepository : IEntityRepository<XmlEntity, string>
    {
        /// <summary>
        /// Inserts the specified entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <exception cref="System.ArgumentNullException">entity;entity is null.</exception>
        /// <exception cref="System.ArgumentException">A entity with the same primary key already exist;entity.</exception>
        XmlEntity Insert(XmlEntity entity);

        /// <summary>
        /// Updates the specified entity.
        /// </summary>
        /// <param name="xmlEntity">The entity to update.</param>
        /// <exception cref="System.ArgumentNullException">xmlEntity;xmlEntity can`t be null.</exception>
        /// <exception cref="DataException">xmlEntity.Id is not in the table.</exception>
        XmlEntity Update(XmlEntity xmlEntity);

        /// <summary>
        /// Updates the column: Content. Will also update: LastModified
        /// </summary>
        /// <param name="id"></param>
        /// <param name="newContent"></param>
        /// <exception cref="System.ArgumentNullException">Content is null;newContent</exception>
        /// <exception cref="DataException">id doesn't exist in the table.</exception>
        XmlEntity UpdateById(EntityKey id, string newContent);

        /// <summary>
        /// Deletes the specified entity.
        /// </summary>
        /// <param name="xmlEntity">The entity.</param>
        /// <exception cref="System.ArgumentNullException">xmlEntity;xmlEntity can`t be null.</exception>
        /// <exception cref="DataException">xmlEntity.Id is not in the table.</exception>
        void Delete(XmlEntity xmlEntity);

        /// <summary>
        /// Deletes the specified id.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <exception cref="System.ArgumentNullException">id; id is null.</exception>
        /// <exception cref="DataException">id doesn't exist in the table.</exception>
        void DeleteById(EntityKey id);

        /// <summary>
        /// Gets the parent id.
        /// </summary>
        /// <param name="entityKey">The entity key.</param>
        /// <exception cref="System.ArgumentNullException">id; id is null.</exception>
        /// <exception cref="DataException">id doesn't exist in the table.</exception>
        string GetParentId(EntityKey entityKey);
    }
}
