/*
 * Query condition pairing a column name with a string value.
 */
namespace Selsatia.BaseSystem.Data.Queryable
{
    public interface ICondition
    {
        string ColumnName { get; }
        string Value { get; }
    }
}
