/*
 * Contract for importing an entity and returning the imported result.
 */
namespace Selsatia.BaseSystem.Data
{
    public interface IEntityImport<TEntity> where TEntity : IEntity
    {
        TEntity Import(TEntity entity);
    }
}
