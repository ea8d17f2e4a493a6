/*
 * Runs an IQuery against the given entity container, returning nothing.
 */
using Selsatia.BaseSystem.Data.Queryable;
using Selsatia.Service.Configuration.EntityContainer;

namespace Selsatia.Service.Configuration.Service.Export
{
    public interface IQueryExecuter
    {
        void Execute(IEntityContainer entityContainer, IQuery query);
    }
}
