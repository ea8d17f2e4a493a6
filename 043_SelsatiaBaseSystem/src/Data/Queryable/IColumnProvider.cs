namespace Selsatia.BaseSystem.Data.Queryable
{
    /// <summary>
    /// Holds the columns that IQueryBuilder.Where picks from.
    /// </summary>
    public interface IColumnProvider
    {
    }
}
