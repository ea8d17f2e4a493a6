/*
 * Takes an entity and returns one of the same IEntity-constrained type.
 */
using Selsatia.BaseSystem.Data;

namespace Selsatia.Service.Configuration.Service.Move.Manipulator
{
    public interface IEntityManipulator<TEntity> where TEntity : IEntity
    {
        TEntity Manipulate(TEntity entity);
    }
}
