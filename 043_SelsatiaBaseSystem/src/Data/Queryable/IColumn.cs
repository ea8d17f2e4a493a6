/*
 * Contract for a query column identified by its name.
 */
namespace Selsatia.BaseSystem.Data.Queryable
{
    public interface IColumn
    {
        string Name { get; }
    }
}
